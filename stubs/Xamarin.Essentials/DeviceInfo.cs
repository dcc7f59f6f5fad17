// Stand-in for Xamarin.Essentials DeviceInfo, DevicePlatform and VersionTracking: an Android phone running version 1.0.0 (1).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => name ?? "Unknown";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// This stub always reports Android, unlike Xamarin.Essentials, which reports the platform
        /// of the device it runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class VersionTracking
    {
        static readonly object Gate = new object();
        static string checkedMarker;
        static bool firstLaunch;

        /// <summary>True for the whole run in which the app first meets this storage (marker "&lt;StoragePath&gt;.launched").</summary>
        public static bool IsFirstLaunchEver
        {
            get
            {
                lock (Gate)
                {
                    var marker = SecureStorage.StoragePath + ".launched";
                    if (marker != checkedMarker)
                    {
                        firstLaunch = !File.Exists(marker);
                        if (firstLaunch)
                        {
                            var folder = Path.GetDirectoryName(marker);
                            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                            File.WriteAllText(marker, CurrentVersion + " (" + CurrentBuild + ")");
                        }
                        checkedMarker = marker;
                    }
                    return firstLaunch;
                }
            }
        }

        /// <summary>
        /// These values are fixed in the stub. Xamarin.Essentials reads the version and build from
        /// the installed app package.
        /// </summary>
        public static string CurrentVersion => "1.0.0";
        public static string CurrentBuild => "1";
    }
}
