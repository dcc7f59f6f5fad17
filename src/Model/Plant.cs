/*
 * Models the plant-list response, whose data is an array of Plant records read by Newtonsoft.Json
 * through the key names in each JsonProperty attribute. Each Plant nests arrays of
 * AssignedGateway, AssignedUser and InstalledEquipment, plus a flat array of gateway ids. These
 * are plain .NET arrays, so they raise no change notifications. An array whose key is missing
 * stays null rather than empty.
 */
using System;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class PlantListResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Stays null, not empty, when the response omits data, so iterating it then throws.
        /// </summary>
        [JsonProperty("data")]
        public Plant[] Data { get; set; }

        /// <summary>
        /// As an object, it accepts null, a string, a number or a JSON object without a type error.
        /// </summary>
        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class Plant
    {
        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("alert")]
        public bool Alert { get; set; }

        [JsonProperty("assignedGateways")]
        public AssignedGateway[] AssignedGateways { get; set; }

        [JsonProperty("assignedUsers")]
        public AssignedUser[] AssignedUsers { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// A value type: an absent key leaves DateTimeOffset's default, and a JSON null makes
        /// Newtonsoft throw; a date string carrying an offset keeps that offset.
        /// </summary>
        [JsonProperty("createdOn")]
        public DateTimeOffset CreatedOn { get; set; }

        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Numeric ids, while AssignedGateway.Id is a string, so any comparison between them needs
        /// a conversion.
        /// </summary>
        [JsonProperty("gatewayIds")]
        public long[] GatewayIds { get; set; }

        [JsonProperty("installedEquipments")]
        public InstalledEquipment[] InstalledEquipments { get; set; }

        /// <summary>
        /// Coordinates stay as text and need parsing before any numeric use.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("plantId")]
        public string PlantId { get; set; }

        [JsonProperty("plantName")]
        public string PlantName { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }
    }

    public class AssignedGateway
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("updatedBy")]
        public string? UpdatedBy { get; set; }

        [JsonProperty("xgwSerialNumber")]
        public string XgwSerialNumber { get; set; }
    }

    public class AssignedUser
    {
        [JsonProperty("email")]
        public string? Email { get; set; }

        /// <summary>
        /// These keys are snake_case, unlike the camelCase keys elsewhere, so the attributes are
        /// what bind them to the PascalCase properties.
        /// </summary>
        [JsonProperty("family_name")]
        public string FamilyName { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("userProfileId")]
        public string UserProfileId { get; set; }
    }

    public class InstalledEquipment
    {
        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("equipmentId")]
        public string EquipmentId { get; set; }

        [JsonProperty("equipmentName")]
        public string EquipmentName { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("installationId")]
        public string InstallationId { get; set; }

        /// <summary>
        /// Nullable here, as is ParentEquipmentId; the other equipment strings are annotated
        /// non-null, though Newtonsoft does not enforce that.
        /// </summary>
        [JsonProperty("iotId")]
        public string? IotId { get; set; }

        [JsonProperty("modelNumber")]
        public string ModelNumber { get; set; }

        [JsonProperty("parentEquipmentId")]
        public string? ParentEquipmentId { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("templateDescription")]
        public string TemplateDescription { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
