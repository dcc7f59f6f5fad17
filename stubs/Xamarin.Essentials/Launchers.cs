// Stand-in for Xamarin.Essentials PhoneDialer, Email, Browser and Map: they report what the phone would open.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Host hook: texts such as "Dialer: 123"; written to the console when nobody listens.</summary>
    public static class PhoneActions
    {
        public static event Action<string> Opened;

        internal static Task Report(string text)
        {
            var opened = Opened;
            if (opened == null) Console.WriteLine(text);
            else opened(text);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
        public FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            // Nothing is dialled: Xamarin.Essentials opens the phone's dialer, but this stub only
            // reports the number.
            PhoneActions.Report("Dialer: " + number);
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>
        /// The stub only reports the recipients. Xamarin.Essentials opens the mail composer with
        /// the subject and body as well.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message) =>
            PhoneActions.Report("Email: " + string.Join(", ", message?.To ?? new List<string>()));
    }

    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            return PhoneActions.Report("Browser: " + (uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.ToString()));
        }
    }

    public class Placemark
    {
        public string Thoroughfare { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Placemark placemark)
        {
            if (placemark == null) throw new ArgumentNullException(nameof(placemark));
            var fields = new[] { placemark.Thoroughfare }.Where(f => !string.IsNullOrWhiteSpace(f));
            return PhoneActions.Report("Map: " + string.Join(", ", fields));
        }
    }
}
