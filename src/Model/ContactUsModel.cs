/*
 * Plain text fields for contact details shown to the user.
 */
namespace BralaRa.Model
{
    public class ContactUsModel
    {
        public string PhoneNumber { get; set; }
        public string USAPhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string WebUrl { get; set; }
        public string Address { get; set; }
    }
}
