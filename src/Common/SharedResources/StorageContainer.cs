using BralaRa.Model;
using System;

namespace BralaRa.Common.SharedResources
{
    /// <summary>
    /// What the pages hand on to each other: the selected plant and sensor, the tapped item and
    /// the reminder of a tapped notification.
    /// </summary>
    public class StorageContainer
    {
        public static StorageContainer Instance { get; } = new StorageContainer();

        public object tempValue;
        public LiveDashboardUIBindingModel newliveValue;
        public string selectedPlantName;
        public string selectedSensorName;
        public string selectedSensorSerialNumber;
        public string selectedSensorModelName;
        public DateTimeOffset selectedPlantCreatedOn;
        public Plant SelectedPlant;
        public UserProfileModel UserProfile;
        public object reminderNotificationObject;
    }
}
