/*
 * Customer details to send; the lowercase property names become the JSON field names unchanged.
 */
namespace BralaRa.Model
{
    public class Customer
    {
        public string name { get; set; }
        public string email { get; set; }
        public string country { get; set; }
        public string state { get; set; }
        public string address { get; set; }
        public string zipCode { get; set; }
        public string countryCode { get; set; }
        public string phoneNumber { get; set; }
        /// <summary>
        /// Carries the gateway serial number together with the customer fields.
        /// </summary>
        public string xgwSerialNumber { get; set; }
    }
}
