using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BralaRa.Tests
{
    /// <summary>
    /// The app as a user runs it: the cloud-API stand-in in-process on a free 127.0.0.1 port and
    /// the app on the phone stand-in, driven with typed touches.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        private static readonly Lazy<string> ApiUrl = new Lazy<string>(() =>
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var url = $"http://127.0.0.1:{port}";
            ApiServer.Server.StartAsync(url).GetAwaiter().GetResult();
            return url + "/";
        });

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "bralara-tests", Guid.NewGuid().ToString("N"));

        public Phone Phone { get; private set; }
        public string Screen { get; private set; }
        public string DataFolder => _folder;

        private TestApp(string reminderNotificationJson)
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("BRALARA_API_URL", ApiUrl.Value);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            Launch(true, reminderNotificationJson);
        }

        private void Launch(bool reset, string reminderNotificationJson = null)
        {
            // A start is a fresh process: no base URL is left from an earlier start.
            BralaRa.Common.Core.AppURLs.BASEURL = null;
            Phone = new Phone(new PhoneOptions { ResetStorage = reset, StoragePath = Path.Combine(_folder, "secure-storage.json"), ReminderNotificationJson = reminderNotificationJson });
            Phone.Start();
            Screen = Phone.Screen();
        }

        /// <summary>Closes the app and starts it again with what it stored.</summary>
        public void Restart()
        {
            Phone.Dispose();
            Launch(false);
        }

        /// <summary>A first start: nothing stored, the login page.</summary>
        public static TestApp Start(string reminderNotificationJson = null) => new TestApp(reminderNotificationJson);

        /// <summary>A first start, then sign-in with the e-mail of a seed account.</summary>
        public static TestApp SignedIn(string email = "anna.berger@example.com")
        {
            var app = Start();
            app.SignIn(email);
            return app;
        }

        public void SignIn(string email)
        {
            Tap("LOGIN");
            Do($"type {Number("entry")} {email}");
            Tap("Continue");
        }

        public string Do(string command) => Screen = Phone.Do(command);

        /// <summary>Taps the first numbered element whose line holds the text.</summary>
        public string Tap(string text) => Do($"tap {Number(text)}");

        /// <summary>The number of the first numbered element whose line holds the text.</summary>
        public int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert.True(line != null, $"no element \"{text}\" on the screen:\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>Runs the touches with the device in German: months "Dez.", decimal comma.</summary>
        public static void InGerman(Action touches)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try { touches(); }
            finally { CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = culture; }
        }

        public void Dispose()
        {
            Phone.Dispose();
        }
    }
}
