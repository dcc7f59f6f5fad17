/*
 * Carries the profile JSON both ways between the API and the app. The wire names come from the
 * JsonProperty attributes, not from the property names, so renaming a property keeps the JSON the
 * same, while changing an attribute changes what is sent and read. The alternate phone, ISD code
 * and country code form a set like the primary ones.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    /// <summary>
    /// The signed-in user's profile with the alternate contact used for notifications.
    /// </summary>
    public class UserProfileModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("familyName")]
        public string FamilyName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("isdCode")]
        public string IsdCode { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("alternateEmail")]
        public string AlternateEmail { get; set; }

        [JsonProperty("alternatePhone")]
        public string AlternatePhone { get; set; }

        [JsonProperty("alternateIsdCode")]
        public string AlternateIsdCode { get; set; }

        [JsonProperty("alternateCountryCode")]
        public string AlternateCountryCode { get; set; }

        [JsonProperty("roleName")]
        public string RoleName { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }
    }
}
