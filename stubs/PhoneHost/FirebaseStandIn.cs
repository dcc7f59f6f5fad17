// Part of the phone stand-in: Firebase messaging on the phone — the device token and the subscription state.
using BralaRa.Common.DependencyInjection;
using Xamarin.Essentials;

namespace PhoneHost
{
    public sealed class FirebaseStandIn : IFirebaseInitialization
    {
        /// <summary>Whether the device is subscribed to messages (the last Subscribe/UnScubscribe).</summary>
        public static bool Subscribed { get; private set; }

        /// <summary>At start, as the messaging service does: the device gets a token, kept in "fcmToken".</summary>
        public static void EnsureToken()
        {
            if (SecureStorage.GetAsync("fcmToken").Result == null)
                SecureStorage.SetAsync("fcmToken", "phone-" + Guid.NewGuid().ToString("N")).Wait();
        }

        public Task Subscribe()
        {
            Subscribed = true;
            return Task.CompletedTask;
        }

        /// <summary>The messaging service then hands the device a new token a moment later, as it does once the old one is dropped.</summary>
        public Task UnScubscribe()
        {
            Subscribed = false;
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(1), () => { EnsureToken(); return false; });
            return Task.CompletedTask;
        }
    }
}
