// Part of the phone stand-in: what a phone's Xamarin.Forms platform provides (services, device info, system resources, ticker).
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>Device.PlatformServices of an Android phone whose main thread is the host's <see cref="MainQueue"/>.</summary>
    sealed class PhonePlatform : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly MainQueue queue;
        readonly Action<string> opened;

        public PhonePlatform(MainQueue queue, Action<string> opened) { this.queue = queue; this.opened = opened; }

        /// <summary>Sets up Xamarin.Forms as a platform's Forms.Init does.</summary>
        public void Install()
        {
            Device.PlatformServices = this;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
        }

        public bool IsInvokeRequired => !queue.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub, whereas an Android head reports Dark when the device is in
        /// night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => queue.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => queue.StartTimer(interval, callback);
        public Ticker CreateTicker() => new PhoneTicker(queue);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws here, where an Android head returns the application's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The phone stand-in keeps no isolated storage.");
        public void OpenUriAction(Uri uri) => opened("Browser: " + uri);
        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 40 here whatever the view and constraints, where an Android
        /// head measures the view's native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16,
            _ => 14,
        };
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's system resources: the Device.Styles keys, as plain label styles.</summary>
    sealed class PhoneResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.BodyStyleKey, Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                         Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    /// <summary>Animations: a text screen has none to show, so the system reports them off and they end at once.</summary>
    sealed class PhoneTicker : Ticker
    {
        readonly MainQueue queue;
        bool enabled;

        public PhoneTicker(MainQueue queue) => this.queue = queue;

        /// <summary>
        /// Fixed false here, where Android's ticker follows the device's animation and power-saving
        /// settings.
        /// </summary>
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            enabled = true;
            queue.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (enabled) SendSignals(-1); return enabled; });
        }

        protected override void DisableTimer() => enabled = false;
    }
}
