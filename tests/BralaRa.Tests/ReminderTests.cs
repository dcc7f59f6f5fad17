/*
 * Drives one sensor's reminder screens through TestApp touches and checks each step against the
 * screen text, and in the notification and German-culture tests also against the reminders the
 * cloud API returns. OpenSubMenu and NewName give each test the sensor's sub menu and a fresh
 * title. ServerReminders reads the server side directly, so a test can see that a switch, save or
 * delete reached it. Because the API's data is shared across the run, tests find their own
 * reminder by title or id, and they compare counts only before and after within one test.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Model;
using BralaRa.ViewModels.SensorDetails.Reminders;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J16 reminders of the sensor "Aeration pH" and J1's start from a tapped reminder notification.
    /// The cloud API keeps what tests store for the whole run, so each test names its own reminders.
    /// </summary>
    public class ReminderTests
    {
        /// <summary>
        /// Signs in with the default seed account and taps down to the alerts and maintenance sub
        /// menu. The assertion fails the test right here if a tap landed elsewhere, before any
        /// reminder step runs.
        /// </summary>
        private static TestApp OpenSubMenu()
        {
            var app = TestApp.SignedIn();
            app.Tap("Aeration pH");
            app.Tap("Alerts And Suggested Maintenance");
            Assert.Contains("SensorSubMenuPage", app.Screen);
            return app;
        }

        /// <summary>
        /// Takes the first six hex digits of a hyphen-free GUID, giving titles such as "Reminder
        /// 3f9a0c". A title then matches only the reminder this test made, even while earlier
        /// tests' reminders stay on the server.
        /// </summary>
        private static string NewName() => "Reminder " + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>The reminders of a sensor as the cloud API holds them (what a notification carries).</summary>
        private static Reminder[] ServerReminders(string iotId)
        {
            // Each call makes a new client and sends a fixed bearer token for the seed account.
            // The request blocks on .Result, so a failed call surfaces as an exception in the
            // test.
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Bearer tk-anna-7c41d2e09b");
            // TestApp sets BRALARA_API_URL with a trailing slash, so the route is appended
            // directly.
            var json = http.GetStringAsync(Environment.GetEnvironmentVariable("BRALARA_API_URL") + $"api/sensors/{iotId}/reminders").Result;
            // The JSON is read into the response envelope, and only its Data list is kept, as an
            // array for First, Single and Contains.
            return JsonConvert.DeserializeObject<ReminderResponse>(json).Data.ToArray();
        }

        [Fact]
        public void ReminderIsSetUpListedSwitchedEditedAndDeleted()
        {
            using var app = OpenSubMenu();
            var name = NewName();
            app.Tap("Set Up Reminders");
            app.Do($"type {app.Number("Enter the title")} {name}");
            app.Do($"pick {app.Number("Select interval")} Bi-weekly");
            app.Tap("button: Save");
            Assert.Contains("SensorSubMenuPage", app.Screen);

            app.Tap("View Customized Reminders");
            Assert.Contains("RemindersListPage", app.Screen);
            // Counts the list's rows by their switches before the edit, so the same count can be
            // compared afterwards.
            var count = Regex.Matches(app.Screen, "switch:").Count;
            // Carriage returns are removed so the pattern can span lines. It expects the title,
            // then a line with the switch on, at most one line in between, then a line with the
            // interval.
            Assert.Matches($@"{name}\n.*switch: on\n(.*\n)?.*Bi-weekly", app.Screen.Replace("\r", ""));
            // Taps the element numbered right after the title. The next assertion shows this is
            // the row's switch, by finding it off.
            app.Do($"tap {app.Number(name) + 1}");
            Assert.Matches($@"{name}\n.*switch: off", app.Screen.Replace("\r", ""));

            app.Tap(name);
            Assert.Contains("RemindersDetailPage", app.Screen);
            // A reminder that is off shows no edit icon on its detail page. Switching it on below
            // makes the icon available for the edit step.
            Assert.DoesNotContain("icon_edit_blue_filled", app.Screen);
            app.Tap("switch: off");
            Assert.Contains("switch: on", app.Screen);

            app.Tap("icon_edit_blue_filled");
            Assert.Contains("Edit Reminder", app.Screen);
            // The picker still shows the interval chosen at set-up.
            Assert.Contains(": Bi-weekly (items:", app.Screen);
            app.Do($"type {app.Number("Enter the title")} {name} edited");
            app.Tap("button: Save");
            Assert.Contains("RemindersDetailPage", app.Screen);
            Assert.Contains($"{name} edited", app.Screen);

            app.Do("back");
            Assert.Contains($"{name} edited", app.Screen);
            // An unchanged number of switches means the edit replaced the row rather than adding
            // one.
            Assert.Equal(count, Regex.Matches(app.Screen, "switch:").Count);

            // Tap matches the first line containing the text, so the original title still finds
            // the row now titled "... edited".
            app.Tap(name);
            app.Tap("button: Delete");
            app.Do("answer Yes");
            Assert.Contains("RemindersListPage", app.Screen);
            Assert.DoesNotContain(name, app.Screen);
        }

        [Fact]
        public void StartFromANotificationSwitchesTheReminderReportsTheNewStateAndDeletesAfterConfirmation()
        {
            using var app = TestApp.SignedIn();
            // Takes the first active reminder the server holds for sensor 3100102, so the bell
            // below has an on state to turn off.
            var reminder = ServerReminders("3100102").First(r => r.IsActive);
            // What the platform head does for a tapped notification before the app starts.
            StorageContainer.Instance.reminderNotificationObject = reminder;
            GlobalVariables.IsNotify = true;
            // Restart starts again with storage kept (Launch with reset false). That start opens
            // the notification page instead of the dashboard.
            app.Restart();
            Assert.Contains("ReminderNotificationPage", app.Screen);
            Assert.Contains(reminder.Title, app.Screen);

            app.Tap("bell_white");
            // The bell turns the active reminder off and announces it. After Ok the button offers
            // Enable, and the server copy is checked to be inactive too.
            Assert.Contains("Reminder is Off", app.Screen);
            app.Do("answer Ok");
            Assert.Contains("Enable", app.Screen);
            Assert.False(ServerReminders("3100102").Single(r => r.ReminderId == reminder.ReminderId).IsActive);

            // Cancel on the delete confirmation leaves the page and the reminder in place. Only
            // Yes deletes it and moves to the live data page, after which the server no longer
            // lists the id.
            app.Tap("icon_delete_blue");
            app.Do("answer Cancel");
            Assert.Contains("ReminderNotificationPage", app.Screen);
            app.Tap("icon_delete_blue");
            app.Do("answer Yes");
            Assert.Contains("LiveDataPage", app.Screen);
            Assert.DoesNotContain(ServerReminders("3100102"), r => r.ReminderId == reminder.ReminderId);
        }

        [Fact]
        public void SaveIsEnabledOnlyWithATitleAndAnInterval()
        {
            using var app = OpenSubMenu();
            app.Tap("Set Up Reminders");
            // Save stays disabled with only an interval picked. It becomes enabled once a title is
            // also typed, even a single character.
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"pick {app.Number("Select interval")} Daily");
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter the title")} x");
            Assert.DoesNotContain("button: Save (disabled)", app.Screen);
            // Walks from the flyout's detail navigation stack to the page on top, and checks that
            // its view model's save command agrees with the enabled button. A different page
            // arrangement makes these casts throw.
            var page = ((NavigationPage)((FlyoutPage)app.Phone.App.MainPage).Detail).CurrentPage;
            Assert.True(((AddNewReminderPageViewModel)page.BindingContext).SaveReminderCommand.CanExecute(null));
        }

        [Fact]
        public void AReminderWithTheDefaultStartIsSavedOnAGermanPhone()
        {
            using var app = OpenSubMenu();
            var name = NewName();
            // InGerman restores the earlier culture in a finally, so an assertion failing inside
            // does not leave later tests in de-DE.
            TestApp.InGerman(() =>
            {
                app.Tap("Set Up Reminders");
                app.Do($"type {app.Number("Enter the title")} {name}");
                app.Do($"pick {app.Number("Select interval")} Daily");
                app.Tap("button: Save");
                Assert.Contains("SensorSubMenuPage", app.Screen);
                // The reminder saved with the default start must reach the server under sensor
                // 3100101, found there by its unique title.
                Assert.Contains(ServerReminders("3100101"), r => r.Title == name);
            });
        }

        [Fact]
        public void ARefusedSwitchKeepsTheStateAndSaysSo()
        {
            // Not signed in: the cloud API refuses the change.
            using var app = TestApp.Start("{\"reminderId\":1,\"title\":\"Lost reminder\",\"isActive\":true}");
            // Start passes the JSON as the reminder notification, so the first screen is that
            // reminder's page, with no sign-in.
            Assert.Contains("Lost reminder", app.Screen);
            app.Tap("bell_white");
            Assert.Contains("Something went wrong", app.Screen);
            app.Do("answer OK");
            // After the refusal the button still offers Disable, so the reminder is still shown as
            // active.
            Assert.Contains("Disable", app.Screen);
            Assert.DoesNotContain("Enable", app.Screen);
        }
    }
}
