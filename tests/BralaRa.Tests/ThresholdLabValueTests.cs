/*
 * Drives the signed-in app on the Aeration pH sensor to add, edit and delete threshold alarms and
 * lab values, and checks when their Save buttons turn on. Every step taps a label or sends a text
 * command through TestApp, then asserts on the text of app.Screen. Because of that, the tests
 * depend on the exact labels and list formats the pages show. OpenSensorMenu starts each test, and
 * OpenAddAlarmForm must follow it before any alarm form step.
 */
using System;
using BralaRa.ViewModels.SensorDetails.LabValue;
using Xamarin.Forms;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J17 threshold alarms and J18 lab values of the sensor "Aeration pH" (main pH, sub temperature).
    /// The cloud API keeps what tests store for the whole run, so each test names its own entries.
    /// </summary>
    public class ThresholdLabValueTests
    {
        /// <summary>
        /// Each test gets a new signed-in app from here and disposes of it through its using
        /// declaration; the assert fails early if tapping the sensor does not open its menu page.
        /// </summary>
        private static TestApp OpenSensorMenu()
        {
            var app = TestApp.SignedIn();
            app.Tap("Aeration pH");
            Assert.Contains("SensorMenuPage", app.Screen);
            return app;
        }

        /// <summary>
        /// Reaches the Set Alarm form from the sensor menu by way of the alerts page and the
        /// threshold list, where the existing pH too high entry shows the list has loaded.
        /// </summary>
        private static void OpenAddAlarmForm(TestApp app)
        {
            app.Tap("Alerts And Suggested Maintenance");
            app.Tap("Manage Threshold");
            Assert.Contains("pH too high", app.Screen);
            app.Tap("icon_jumpto_logmaintenance");
            Assert.Contains("Set Alarm", app.Screen);
        }

        [Fact]
        public void ThresholdAlarmIsAddedEditedAndDeleted_AndTheAlarmTabsShow()
        {
            using var app = OpenSensorMenu();
            OpenAddAlarmForm(app);
            // Guid format N has no hyphens, so this gives Alarm plus six hex characters; the later
            // Contains and DoesNotContain checks only mean something because no other entry
            // carries that text.
            var name = "Alarm " + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.Do($"type {app.Number("Enter limit value")} 6.2");
            app.Do($"type {app.Number("Enter hysteresis")} 0.1");
            app.Do($"type {app.Number("Enter the description")} {name}");
            app.Tap("button: Save");
            Assert.Contains("ThresholdAlarmsListPage", app.Screen);
            // No limit choice was tapped, so the alarm is saved as a lower limit, which is the
            // form's starting choice.
            Assert.Contains($"{name} | Measured variable: pH | Lower limit: 6.2 pH | Hysteresis: 0.1 pH", app.Screen);

            app.Tap(name);
            app.Tap("icon_edit_blue_filled");
            Assert.Contains("Edit Alarm", app.Screen);
            // Switching to Upper on the edit form turns the same alarm into an upper limit, and
            // the detail page then shows the new limit.
            app.Tap("Upper");
            app.Do($"type {app.Number("Enter limit value")} 8.8");
            app.Tap("button: Save");
            Assert.Contains("ThresholdAlarmsDetailPage", app.Screen);
            Assert.Contains("Upper limit: 8.8 pH", app.Screen);

            app.Tap("button: Delete");
            app.Do("answer Yes");
            Assert.Contains("ThresholdAlarmsListPage", app.Screen);
            Assert.DoesNotContain(name, app.Screen);

            // The alarm tabs show the preset alarms A02 and A01, not the one just deleted.
            app.Do("back");
            app.Tap("Threshold Alarm");
            Assert.Contains("[tab 1] Active Alarms", app.Screen);
            Assert.Contains("Alarm A02", app.Screen);
            app.Do("tab 2");
            Assert.Contains("Alarm A01", app.Screen);
        }

        [Fact]
        public void LabValueIsStoredAndDeleted()
        {
            using var app = OpenSensorMenu();
            app.Tap("Lab Values");
            Assert.Contains("Grab sample, lab pH meter.", app.Screen);
            app.Tap("icon_jumpto_logmaintenance");
            var note = "Lab " + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.Do($"type {app.Number("Enter Recorded Value")} 6.95");
            app.Do($"type {app.Number("Enter the Actual Value")} 7.01");
            app.Do($"type {app.Number("Enter the description")} {note}");
            app.Tap("button: Save");
            Assert.Contains("LabValueListPage", app.Screen);
            Assert.Contains($"Recorded value: 6.95 pH | Actual value: 7.01 pH | {note}", app.Screen);

            app.Tap(note);
            Assert.Contains("LabValueDetailPage", app.Screen);
            app.Tap("button: Delete");
            app.Do("answer Yes");
            Assert.Contains("LabValueListPage", app.Screen);
            Assert.DoesNotContain(note, app.Screen);
        }

        [Fact]
        public void AlarmSaveNeedsANumericLimitValue_AndTheLimitChoiceTitlesTheEntry()
        {
            using var app = OpenSensorMenu();
            OpenAddAlarmForm(app);
            Assert.Contains("Lower limit value", app.Screen);
            Assert.Contains("button: Save (disabled)", app.Screen);

            // Save stays off for non-numeric text, turns on once the limit parses as a number, and
            // turns off again when hysteresis holds text that is not a number.
            app.Do($"type {app.Number("Enter limit value")} abc");
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter limit value")} 7.5");
            Assert.DoesNotContain("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter hysteresis")} x");
            Assert.Contains("button: Save (disabled)", app.Screen);

            app.Tap("Upper");
            Assert.Contains("Upper limit value", app.Screen);
            Assert.DoesNotContain("Lower limit value", app.Screen);
            // Sub value switches the entry to the temperature reading, which is shown in
            // Fahrenheit.
            app.Tap("Sub value");
            Assert.Contains("°F", app.Screen);
        }

        [Fact]
        public void LabValueSaveNeedsBothValues()
        {
            using var app = OpenSensorMenu();
            app.Tap("Lab Values");
            app.Tap("icon_jumpto_logmaintenance");
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter Recorded Value")} 6.9");
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter the Actual Value")} 7.0");
            Assert.DoesNotContain("button: Save (disabled)", app.Screen);
            // Beyond the rendered button text, this reads the view model behind the page to check
            // the command itself; the casts assume the main page is a FlyoutPage whose detail is a
            // NavigationPage, and they throw otherwise.
            var page = ((NavigationPage)((FlyoutPage)app.Phone.App.MainPage).Detail).CurrentPage;
            Assert.True(((AddNewLabValuePageViewModel)page.BindingContext).SaveLabValueCommand.CanExecute(null));
            // Sent with no text, the command leaves Recorded Value without a number, and Save must
            // turn off again.
            app.Do($"type {app.Number("Enter Recorded Value")}");
            Assert.Contains("button: Save (disabled)", app.Screen);
        }

        [Fact]
        public void LabValueKeepsTheChosenTimeOnAGermanPhone()
        {
            using var app = OpenSensorMenu();
            app.Tap("Lab Values");
            // Only the form steps run inside InGerman; the lab list was opened before it.
            TestApp.InGerman(() =>
            {
                app.Tap("icon_jumpto_logmaintenance");
                var note = "Lab " + Guid.NewGuid().ToString("N").Substring(0, 6);
                app.Do($"type {app.Number("Enter Recorded Value")} 7");
                app.Do($"type {app.Number("Enter the Actual Value")} 8");
                app.Do($"type {app.Number("Enter the description")} {note}");
                app.Do($"time {app.Number("time:")} 09:15 AM");
                app.Tap("button: Save");
                // The note holds only letters, digits and a space, so it needs no regex escaping;
                // the pattern skips the date and requires the saved time to read exactly as it was
                // chosen.
                Assert.Matches($@"{note} \| .* 09:15 AM", app.Screen);
            });
        }
    }
}
