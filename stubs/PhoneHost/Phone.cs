// Part of the phone stand-in: the phone itself — starts the app, sends it its lifecycle, takes typed touches, shows the screen.
using System.Globalization;
using System.Reflection;
using Acr.UserDialogs;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Model;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XfApplication = Xamarin.Forms.Application;

namespace PhoneHost
{
    public sealed class PhoneOptions
    {
        /// <summary>Start with empty secure storage (deletes the storage file and its first-launch marker).</summary>
        public bool ResetStorage { get; set; }
        /// <summary>The secure storage file; null keeps the stand-in's default (local application data).</summary>
        public string StoragePath { get; set; }
        /// <summary>Launch from a tapped reminder notification carrying this Reminder JSON.</summary>
        public string ReminderNotificationJson { get; set; }
        /// <summary>Touches for <see cref="Phone.Run"/>, one a line.</summary>
        public TextReader Input { get; set; }
        /// <summary>Where <see cref="Phone.Run"/> writes the screens.</summary>
        public TextWriter Output { get; set; }
    }

    /// <summary>The phone: Xamarin.Forms platform, the app's lifecycle, the text screen and the typed touches.
    /// Use it from one thread: that thread is the phone's main thread while the phone pumps.</summary>
    public sealed class Phone : IDisposable
    {
        public const string Help = "commands: tap N | type N text | pick N item | toggle N | date N dd-MMM-yyyy | time N hh:mm tt | " +
                                   "answer BUTTON | menu | tab N | back | refresh N | more N | network on|off | quit";
        static readonly TimeSpan Idle = TimeSpan.FromMilliseconds(400), Cap = TimeSpan.FromSeconds(15);
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        readonly PhoneOptions options;
        readonly MainQueue queue = new MainQueue();
        readonly Screen screen = new Screen();
        readonly List<object> dialogs = new List<object>();   // AlertArguments / ActionSheetArguments, oldest first
        readonly List<string> notices = new List<string>();    // toasts, opened apps and crashes since the last input
        readonly object gate = new object();
        List<Page> shown = new List<Page>();
        string loading;
        readonly HashSet<Picker> watchedPickers = new HashSet<Picker>();

        public Phone(PhoneOptions options)
        {
            this.options = options ?? new PhoneOptions();
            queue.AfterWork = UpdateShownPages;
            queue.Busy = () => loading != null;
            queue.Crashed = exception => { Errors.Add(exception); Notice("! crash: " + exception.GetBaseException().Message); Console.Error.WriteLine(exception); };
        }

        /// <summary>The app, once started.</summary>
        public XfApplication App { get; private set; }

        /// <summary>What the main thread threw (unhandled exceptions that would crash the app on a phone).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Sets up the platform and the phone's services, creates the app and sends it start.</summary>
        public void Start()
        {
            if (options.StoragePath != null) SecureStorage.StoragePath = options.StoragePath;
            if (options.ResetStorage)
                foreach (var file in new[] { SecureStorage.StoragePath, SecureStorage.StoragePath + ".launched" })
                    if (File.Exists(file)) File.Delete(file);
            // Every thread is fixed to the en-US culture here, whatever the host's own culture is,
            // where a phone uses the locale the user chose on the device.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture =
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            // The device starts online whatever state it was left in; afterwards only the typed
            // "network on|off" command changes it, where a phone reports its real connection.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            HttpWatch.Start();
            new PhonePlatform(queue, text => Notice("opened: " + text)).Install();
            DependencyService.Register<BralaRa.Common.DependencyInjection.IAuth0Service, SignInStandIn>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, args) => Dialog(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, args) => Dialog(args));
            UserDialogs.Shown += OnDialogShown;
            PhoneActions.Opened += OnOpened;
            Run(() =>
            {
                FirebaseStandIn.EnsureToken();
                if (!string.IsNullOrWhiteSpace(options.ReminderNotificationJson))
                {
                    StorageContainer.Instance.reminderNotificationObject = JsonConvert.DeserializeObject<Reminder>(options.ReminderNotificationJson);
                    GlobalVariables.IsNotify = true;
                }
                App = new BralaRa.App(new PhoneInitializer());
                App.SendStart();
            });
            if (App == null) throw new InvalidOperationException("The app did not start.", Errors.LastOrDefault());
        }

        public void Sleep() => Run(() => App.SendSleep());

        public void Resume() => Run(() => App.SendResume());

        /// <summary>Reads touches from Input and writes the screen to Output after each, until "quit" or the end of the input.</summary>
        public void Run()
        {
            var output = options.Output ?? Console.Out;
            output.WriteLine(Screen());
            // Input is read again on every pass, so changing Input between lines switches the
            // reader, and a null Input falls back to the console each time.
            for (string line; (line = (options.Input ?? Console.In).ReadLine()) != null;)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                output.WriteLine("> " + line.Trim());
                output.WriteLine(Do(line));
            }
        }

        /// <summary>Runs one typed touch, lets the phone work until it is idle and returns the screen.</summary>
        public string Do(string command)
        {
            if (App == null) return "? the phone has not been started";
            lock (gate) notices.Clear();
            screen.Draw(App);   // numbers refer to what is on the screen now
            var parts = (command ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            string problem = null;
            Run(() => problem = Touch(verb, parts, (command ?? "").Trim()));
            return (problem != null ? "? " + problem + Environment.NewLine : "") + Screen();
        }

        /// <summary>The screen as it is now.</summary>
        public string Screen()
        {
            var lines = screen.Draw(App);
            lock (gate)
            {
                foreach (var dialog in dialogs)
                    lines.AddRange(dialog is AlertArguments alert
                        ? new[] { $"-- alert: {alert.Title} --", alert.Message, "buttons: " + string.Join(" | ", AlertButtons(alert)) }
                        : new[] { $"-- choose: {((ActionSheetArguments)dialog).Title} --", "buttons: " + string.Join(" | ", SheetButtons((ActionSheetArguments)dialog)) });
                if (loading != null) lines.Add($"(loading: {loading})");
                lines.AddRange(notices);
            }
            return string.Join(Environment.NewLine, lines.Where(l => l != null));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            UserDialogs.Shown -= OnDialogShown;
            PhoneActions.Opened -= OnOpened;
            // The app's process ends with the phone: what it subscribed to the device's network state goes with it.
            typeof(Connectivity).GetField(nameof(Connectivity.ConnectivityChanged), BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        }

        /// <summary>Runs the action on the main thread, then pumps until idle.</summary>
        void Run(Action action)
        {
            queue.Post(_ => action(), null);
            queue.Pump(Idle, Cap);
        }

        void Notice(string text) { lock (gate) notices.Add(text); }

        void Dialog(object args) { lock (gate) dialogs.Add(args); }

        void OnOpened(string text) => Notice("opened: " + text);

        void OnDialogShown(string kind, string text)
        {
            lock (gate)
                switch (kind)
                {
                    case "loading": loading = text ?? ""; break;
                    case "hide": loading = null; break;
                    default: notices.Add($"({kind}: {text})"); break;
                }
        }

        static IEnumerable<string> AlertButtons(AlertArguments alert) => new[] { alert.Accept, alert.Cancel }.Where(b => b != null);

        static IEnumerable<string> SheetButtons(ActionSheetArguments sheet) =>
            new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Cancel).Where(b => b != null);

        /// <summary>As the platform does when it shows pages: marks them rendered (IsPlatformEnabled, which lets their alerts
        /// through) and sends Appearing/Disappearing as the shown pages change.</summary>
        void UpdateShownPages()
        {
            if (App?.MainPage == null || XfApplication.Current != App) return;
            foreach (var root in Enumerable.Prepend(App.MainPage.Navigation.ModalStack, App.MainPage))
                for (var page = root; page != null; page = PhoneHost.Screen.Inner(page))
                {
                    page.IsPlatformEnabled = true;
                    if (page is FlyoutPage f && f.Flyout != null) f.Flyout.IsPlatformEnabled = true;
                }
            var now = new List<Page>();
            for (var page = PhoneHost.Screen.Top(App); page != null; page = PhoneHost.Screen.Inner(page))
            {
                now.Add(page);
                if (page is FlyoutPage flyout && flyout.IsPresented) now.Add(flyout.Flyout);
            }
            var left = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            shown = now;
            foreach (var page in left) page.SendDisappearing();
            foreach (var page in now) page.SendAppearing();
            foreach (var page in now) WatchPickers(page);
        }

        /// <summary>A picker that the app focuses opens its list, as on a phone, even when the picker itself is hidden.</summary>
        void WatchPickers(Element element)
        {
            if (element is Picker picker && watchedPickers.Add(picker))
                picker.FocusChangeRequested += (_, e) =>
                {
                    if (!e.Focus) return;
                    e.Result = true;
                    var sheet = new ActionSheetArguments(picker.Title ?? "", "Cancel", null, picker.Items.ToList());
                    Dialog(sheet);
                    sheet.Result.Task.ContinueWith(t => queue.Post(_ =>
                    {
                        var index = picker.Items.IndexOf(t.Result);
                        if (index >= 0) picker.SelectedIndex = index;
                    }, null));
                };
            foreach (var child in ((IElementController)element).LogicalChildren) WatchPickers(child);
        }

        Touchable Target(string[] parts, int at = 1)
        {
            if (parts.Length <= at || !int.TryParse(parts[at], out var number) || number < 1 || number > screen.Targets.Count)
                throw new ArgumentException($"no element {(parts.Length > at ? parts[at] : "")} on the screen");
            return screen.Targets[number - 1];
        }

        /// <summary>Carries out one touch; returns a problem to report, or null.</summary>
        string Touch(string verb, string[] parts, string command)
        {
            try
            {
                lock (gate)
                    if (dialogs.Count > 0 && verb != "answer" && verb != "back" && verb != "network")
                        return "an alert is open: answer BUTTON, or back";
                switch (verb)
                {
                    case "tap": return Tap(Target(parts));
                    case "type": return Type(Target(parts).Element, parts.Length > 2 ? parts[2].TrimStart() : "");
                    case "pick": return Pick(Target(parts).Element, parts.Length > 2 ? parts[2].Trim() : "");
                    case "toggle": return Toggle(Target(parts).Element);
                    case "date": return SetDate(Target(parts).Element, parts.Length > 2 ? parts[2].Trim() : "");
                    case "time": return SetTime(Target(parts).Element, parts.Length > 2 ? parts[2].Trim() : "");
                    case "answer": return Answer(command.Substring(verb.Length).Trim());
                    case "menu": return Menu();
                    case "tab": return Tab(parts);
                    case "back": return Back();
                    case "refresh": return Refresh(Target(parts).Element);
                    case "more": return More(Target(parts).Element);
                    case "network" when parts.Length == 2 && (parts[1] == "on" || parts[1] == "off"):
                        Connectivity.SetNetworkAccess(parts[1] == "on" ? NetworkAccess.Internet : NetworkAccess.None);
                        return null;
                    case "quit": return null;
                    default: return Help;
                }
            }
            catch (ArgumentException exception) { return exception.Message; }
        }

        string Tap(Touchable target)
        {
            switch (target.Element)
            {
                case Button button:
                    if (!button.IsEnabled) return "the button is disabled";
                    button.SendPressed(); button.SendReleased(); button.SendClicked();
                    return null;
                case ImageButton button:
                    if (!button.IsEnabled) return "the button is disabled";
                    button.SendPressed(); button.SendReleased(); button.SendClicked();
                    return null;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped((View)target.Owner);
                    return null;
                case Cell cell when target.Owner is ListView list:
                    if (!cell.IsEnabled) return "the item is disabled";
                    list.NotifyRowTapped(target.Group, target.Index, cell);
                    return null;
                case var _ when target.Owner is SelectableItemsView items:
                    if (items.SelectionMode == SelectionMode.Single) items.SelectedItem = target.Item;
                    else if (items.SelectionMode == SelectionMode.Multiple && !items.SelectedItems.Remove(target.Item)) items.SelectedItems.Add(target.Item);
                    return null;
                case Switch or CheckBox or RadioButton:
                    return Toggle(target.Element);
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    if (!view.IsEnabled) return "that is disabled";
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    return null;
                case Entry or Editor or SearchBar: return "type into it: type N text";
                case Picker: return "pick from it: pick N item";
                case DatePicker: return "set it: date N dd-MMM-yyyy";
                case TimePicker: return "set it: time N hh:mm tt";
                default: return "nothing happens when that is tapped";
            }
        }

        /// <summary>Focuses the control, changes it as the user would, and unfocuses it (Focused/Unfocused as on a phone).</summary>
        static string Edit(VisualElement element, Action change)
        {
            if (!element.IsEnabled) return "that is disabled";
            var controller = (IVisualElementController)element;
            // The control is focused only for the length of the change and then unfocused at once,
            // where on a phone it stays focused until the user moves to something else, so Focused
            // and Unfocused always come as a pair around one change.
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            try { change(); }
            finally { controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false); }
            return null;
        }

        static string Type(object element, string text) => element switch
        {
            InputView { IsReadOnly: true } => "that field is read-only",
            Entry entry => Edit(entry, () =>
            {
                // The whole text is set in one assignment and Completed is always raised, where a
                // phone raises TextChanged for each keystroke and raises Completed only when the
                // user presses the return key; text longer than MaxLength is cut to its first
                // MaxLength characters, for example 12 characters into a MaxLength of 10 keeps 10.
                entry.Text = entry.MaxLength >= 0 && text.Length > entry.MaxLength ? text.Substring(0, entry.MaxLength) : text;
                entry.SendCompleted();
            }),
            Editor editor => Edit(editor, () => { editor.Text = text; editor.SendCompleted(); }),
            SearchBar search => Edit(search, () => { search.Text = text; search.OnSearchButtonPressed(); }),
            _ => "that is no text field",
        };

        static string Pick(object element, string item)
        {
            if (!(element is Picker picker)) return "that is no picker";
            // Items match without regard to case and with surrounding spaces trimmed, so "pick 2
            // daily" selects an item shown as " Daily ".
            var index = picker.Items.ToList().FindIndex(i => string.Equals(i?.Trim(), item, StringComparison.OrdinalIgnoreCase));
            if (index < 0) return $"no item \"{item}\" (items: {string.Join(" | ", picker.Items)})";
            return Edit(picker, () => picker.SelectedIndex = index);
        }

        static string Toggle(object element) => element switch
        {
            Switch toggle => Edit(toggle, () => toggle.IsToggled = !toggle.IsToggled),
            CheckBox check => Edit(check, () => check.IsChecked = !check.IsChecked),
            RadioButton radio => Edit(radio, () => radio.IsChecked = true),
            _ => "that is no switch",
        };

        static string SetDate(object element, string text)
        {
            if (!(element is DatePicker picker)) return "that is no date picker";
            if (!DateTime.TryParseExact(text, "dd-MMM-yyyy", Invariant, DateTimeStyles.None, out var date)) return "give the date as dd-MMM-yyyy";
            return Edit(picker, () => picker.Date = date);
        }

        static string SetTime(object element, string text)
        {
            if (!(element is TimePicker picker)) return "that is no time picker";
            // The time is accepted either as 12-hour with AM/PM or as 24-hour, and only its time
            // of day is kept, so "7:05 PM" and "19:05" both give 19:05.
            if (!DateTime.TryParseExact(text, new[] { "hh:mm tt", "h:mm tt", "HH:mm" }, Invariant, DateTimeStyles.None, out var time)) return "give the time as hh:mm tt";
            return Edit(picker, () => picker.Time = time.TimeOfDay);
        }

        string Answer(string button)
        {
            object dialog;
            lock (gate) dialog = dialogs.LastOrDefault();
            if (dialog == null) return "no alert is open";
            var buttons = dialog is AlertArguments alert ? AlertButtons(alert) : SheetButtons((ActionSheetArguments)dialog);
            var chosen = buttons.FirstOrDefault(b => string.Equals(b.Trim(), button, StringComparison.OrdinalIgnoreCase));
            if (chosen == null) return $"no button \"{button}\" (buttons: {string.Join(" | ", buttons)})";
            Close(dialog, chosen);
            return null;
        }

        void Close(object dialog, string button)
        {
            lock (gate) dialogs.Remove(dialog);
            if (dialog is AlertArguments alert) alert.SetResult(button != null && button == alert.Accept);
            else ((ActionSheetArguments)dialog).SetResult(button);
        }

        IEnumerable<Page> ShownChain()
        {
            for (var page = PhoneHost.Screen.Top(App); page != null; page = PhoneHost.Screen.Inner(page)) yield return page;
        }

        string Menu()
        {
            var flyout = ShownChain().OfType<FlyoutPage>().FirstOrDefault();
            if (flyout == null) return "there is no menu here";
            flyout.IsPresented = !flyout.IsPresented;
            return null;
        }

        string Tab(string[] parts)
        {
            var tabbed = ShownChain().OfType<TabbedPage>().LastOrDefault();
            if (tabbed == null) return "there are no tabs here";
            if (parts.Length < 2 || !int.TryParse(parts[1], out var number) || number < 1 || number > tabbed.Children.Count)
                return $"give a tab from 1 to {tabbed.Children.Count}";
            tabbed.CurrentPage = tabbed.Children[number - 1];
            return null;
        }

        /// <summary>The platform's back key: closes an open alert, then the menu, else asks the page and goes back a page.</summary>
        string Back()
        {
            object dialog;
            lock (gate) dialog = dialogs.LastOrDefault();
            if (dialog != null)
            {
                Close(dialog, dialog is ActionSheetArguments sheet ? sheet.Cancel : null);
                return null;
            }
            var chain = ShownChain().ToList();
            if (chain.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented) is FlyoutPage flyout) { flyout.IsPresented = false; return null; }
            if (chain.Count == 0) return null;
            var leaf = chain[^1];
            if (leaf is SignInPage signIn) { signIn.Cancel(); return null; }
            if (!(leaf.Parent is XfApplication) && leaf.SendBackButtonPressed()) return null;
            var navigation = chain.OfType<NavigationPage>().LastOrDefault();
            if (navigation?.Navigation.NavigationStack.Count > 1 || App.MainPage.Navigation.ModalStack.Count > 0)
                _ = Prism.Navigation.Xaml.Navigation.GetNavigationService(leaf).GoBackAsync();
            return null;
        }

        static string Refresh(object element)
        {
            switch (element)
            {
                case ListView list:
                    if (!list.IsPullToRefreshEnabled || !list.RefreshAllowed) return "that list does not refresh";
                    list.SendRefreshing();
                    return null;
                case RefreshView refresh:
                    if (!refresh.IsEnabled) return "that does not refresh";
                    refresh.IsRefreshing = true;
                    return null;
                case View view when view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any(s => s.Direction.HasFlag(SwipeDirection.Down)):
                    foreach (var swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>().ToList()) swipe.SendSwiped(view, SwipeDirection.Down);
                    return null;
                default: return "that does not refresh";
            }
        }

        static string More(object element)
        {
            switch (element)
            {
                case ListView list:
                    ITemplatedItemsList<Cell> templated = list.TemplatedItems;
                    var group = list.IsGroupingEnabled && templated.Count > 0 ? templated.GetGroup(templated.Count - 1) : null;
                    var count = group?.Count ?? (list.IsGroupingEnabled ? 0 : templated.Count);
                    if (count == 0) return "the list is empty";
                    // Only the last cell gets ItemAppearing (the last cell of the last group when
                    // grouped), where a scrolling ListView raises ItemAppearing for each cell as
                    // it comes into view.
                    list.SendCellAppearing((group ?? templated)[count - 1]);
                    return null;
                case ItemsView items:
                    if (items.RemainingItemsThreshold < 0) return "that list loads no more";
                    items.SendRemainingItemsThresholdReached();
                    return null;
                default: return "that is no list";
            }
        }
    }
}
