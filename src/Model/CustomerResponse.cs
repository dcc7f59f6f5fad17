/*
 * Json.NET shapes for a reply carrying a single customer record. CustomerResponse wraps status,
 * message and error code around one CustomerDetail, whose fields mirror the Customer request
 * fields plus the server-assigned ids and an active flag.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class CustomerResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public CustomerDetail Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class CustomerDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
    }

}
