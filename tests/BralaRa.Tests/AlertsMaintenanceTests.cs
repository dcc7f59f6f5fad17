/*
 * Walks the alert and maintenance screens of one sensor through TestApp and checks what they show,
 * where their links lead, and when Save becomes enabled. It also checks the converter that picks
 * an alert icon from a priority. The shared helper signs in and opens the sensor's sub menu, so
 * each screen test starts from the same page. The logging test stores an entry under a random
 * title, so that entry can be told apart from the others.
 */
using System;
using BralaRa.Common.Converters;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J14 sensor alerts and J15 maintenance of the sensor "Aeration pH" (one alert of priority 2 in the seed).
    /// The cloud API keeps what tests store for the whole run, so each test names its own entries.
    /// </summary>
    public class AlertsMaintenanceTests
    {
        /// <summary>
        /// Returns a live app that the caller owns and disposes with using.
        /// </summary>
        private static TestApp OpenSubMenu()
        {
            var app = TestApp.SignedIn();
            app.Tap("Aeration pH");
            app.Tap("Alerts And Suggested Maintenance");
            Assert.Contains("SensorSubMenuPage", app.Screen);
            return app;
        }

        [Fact]
        public void AlertOpensFromTheSensorAlertsAndLeadsToReminderAndMaintenance()
        {
            using var app = OpenSubMenu();
            app.Tap("Sensor Alerts");
            Assert.Contains("AlertsListPage", app.Screen);
            // The list row pairs the alert's title with the icon for its priority 2, which is the
            // amber one, as the converter test below shows.
            Assert.Contains("Lower limit undershot | (icon_alert_amber.png)", app.Screen);

            app.Tap("Lower limit undershot");
            Assert.Contains("AlertsDetailPage", app.Screen);
            Assert.Contains(" : Aeration Basin 1", app.Screen);
            Assert.Contains(" : S01 - PH-2100", app.Screen);

            app.Tap("icon_jumpto_reminder");
            Assert.Contains("AddNewReminderPage", app.Screen);
            // The reminder page opens with the alert's title already typed into its title entry.
            Assert.Contains("entry \"Enter the title\": Lower limit undershot", app.Screen);
            // Going back returns to the alert detail so that its second link can be tried.
            app.Do("back");
            app.Tap("icon_jumpto_logmaintenance");
            Assert.Contains("AddNewMaintenancePage", app.Screen);
        }

        [Fact]
        public void MaintenanceIsLoggedAndFoundInTheHistory()
        {
            using var app = OpenSubMenu();
            // Six hex characters of a new Guid give a title unlikely to match an entry stored
            // earlier in the run.
            var title = "Maintenance " + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.Tap("Log Maintenance");
            // Number gives the [n] that the screen shows next to the control with that label, and
            // pick, type, date and time address controls by that number.
            app.Do($"pick {app.Number("Select maintenance title")} Other");
            app.Do($"type {app.Number("Enter who performed")} Tobias Krause");
            // A picked "Other" and a name are not enough, because Other also needs a typed title.
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter the title")} {title}");
            app.Do($"type {app.Number("Enter the description")} Electrode replaced.");
            // Date and time are given in the same formats the detail page shows, so the last
            // assertion can match the whole line.
            app.Do($"date {app.Number("date:")} 01-Dec-2026");
            app.Do($"time {app.Number("time:")} 09:15 AM");
            app.Tap("button: Save");
            Assert.Contains("SensorSubMenuPage", app.Screen);

            app.Tap("View Maintenance History");
            Assert.Contains("AllMaintenanceListPage", app.Screen);
            app.Tap(title);
            Assert.Contains("MaintenanceDetailPage", app.Screen);
            // The detail line joins title, description, performer, and date with time, each with
            // its icon, in that order.
            Assert.Contains($"{title} | Electrode replaced. | (icon_user_grey_filled) | Tobias Krause | (icon_clock_grey_filled) | 01-Dec-2026 09:15 AM", app.Screen);
        }

        [Fact]
        public void SaveNeedsATitleAndWhoServicedAndOtherNeedsATypedTitle()
        {
            using var app = OpenSubMenu();
            app.Tap("Log Maintenance");
            // The sensor's suggestions, translated, then "Other".
            Assert.Contains("(items: Clean sensor | Calibrate sensor | Refill electrolyte | Compare with lab value | Other)", app.Screen);
            // A name alone leaves Save disabled while no title is picked.
            app.Do($"type {app.Number("Enter who performed")} Anna Berger");
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"pick {app.Number("Select maintenance title")} Calibrate sensor");
            // Picking a suggested title hides the free-text field and, together with the name,
            // enables Save.
            Assert.DoesNotContain("Other title", app.Screen);
            Assert.DoesNotContain("Save (disabled)", app.Screen);
            // type with no text empties the field, and Save goes back to disabled.
            app.Do($"type {app.Number("Enter who performed")}"); // emptied
            Assert.Contains("button: Save (disabled)", app.Screen);
            app.Do($"type {app.Number("Enter who performed")} Anna Berger");
            app.Do($"pick {app.Number("Select maintenance title")} Other");
            // Choosing Other brings back the empty typed-title field, so Save is disabled again
            // even though a name is entered.
            Assert.Contains("Other title", app.Screen);
            Assert.Contains("button: Save (disabled)", app.Screen);
        }

        [Fact]
        public void PriorityTwoShowsTheAmberIconAndEveryOtherPriorityTheRedOne()
        {
            var converter = new PriorityToAlertTypeConverter();
            // The priority arrives as a string. Only "2" maps to amber, while "1" and null both
            // give red, so a missing priority shows as red.
            Assert.Equal("icon_alert_amber.png", converter.Convert("2", typeof(string), null, null));
            Assert.Equal("icon_alert_red.png", converter.Convert("1", typeof(string), null, null));
            Assert.Equal("icon_alert_red.png", converter.Convert(null, typeof(string), null, null));
        }
    }
}
