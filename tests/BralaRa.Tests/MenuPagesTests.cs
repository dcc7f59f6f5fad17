using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>J19-J21 and J24: the plant pages of the side menu, and the rules they rest on.</summary>
    public class MenuPagesTests
    {
        private static TestApp OpenFromMenu(string item)
        {
            var app = TestApp.SignedIn();
            app.Do("menu");
            app.Tap(item);
            return app;
        }

        private static DateTime[] Dates(string screen) =>
            Regex.Matches(screen, @"\d{2}-[A-Za-z]{3}-\d{4} \d{2}:\d{2} [AP]M")
                .Select(m => DateTime.ParseExact(m.Value, "dd-MMM-yyyy hh:mm tt", CultureInfo.CurrentCulture)).ToArray();

        [Fact]
        public void PlantAlertsRefreshAndOpenTheTappedAlert()
        {
            using var app = OpenFromMenu("All Alerts");
            Assert.Contains("Riverside Wastewater Plant", app.Screen);
            app.Do($"refresh {app.Number("list")}");
            app.Tap("S03 - NH-480");
            Assert.Contains("(FacilityAlertDetailPage)", app.Screen);
            Assert.Contains("Upper limit exceeded", app.Screen);
        }

        [Fact]
        public void PlantLogbookOpensTheTappedEntry()
        {
            using var app = OpenFromMenu("All Logbook Messages");
            app.Tap("SYS - LB006-01");
            Assert.Contains("(FacilityLogBookMessageDetailPage)", app.Screen);
            Assert.Contains("Power restored", app.Screen);
        }

        [Fact]
        public void PlantMaintenanceOpensTheTappedLog()
        {
            using var app = OpenFromMenu("All Maintenance");
            Assert.Contains("Aeration Basin 1, Dissolved Oxygen - OX-310", app.Screen);
            app.Tap("Sensor cap replaced");
            Assert.Contains("(FacilityMaintenanceDetailPage)", app.Screen);
            Assert.Contains("Sensor cap replaced after 14 months in service.", app.Screen);
        }

        [Fact]
        public void ContactUsOpensTheDialerMailAndBrowser()
        {
            using var app = OpenFromMenu("Contact Us");
            foreach (var (shown, opened) in new[] { ("+442079460100", "Dialer"), ("+12025550100", "Dialer"), ("support@example.com", "Email"), ("https://www.example.com", "Browser") })
            {
                app.Tap(shown);
                Assert.Contains($"opened: {opened}: {shown}", app.Screen);
            }
        }

        /// <summary>
        /// The first window is the last 7 days; each scroll goes a week back, skipping the seed's empty
        /// week (13.5-22.5 days ago); loading stops after the window that starts 56 days back, though the
        /// server holds entries up to 60 days old; refresh starts again at the last 7 days.
        /// </summary>
        [Fact]
        public void PlantLogbookPagesWeeklySkipsEmptyWeeksStopsAt60DaysAndRefreshResets()
        {
            using var app = OpenFromMenu("All Logbook Messages");
            var now = DateTime.Now;
            Assert.All(Dates(app.Screen), d => Assert.InRange(d, now.AddDays(-7).AddMinutes(-1), now));
            int rows;
            do
            {
                rows = Dates(app.Screen).Length;
                app.Do($"more {app.Number("list")}");
            } while (Dates(app.Screen).Length > rows);
            Assert.InRange(Dates(app.Screen).Min(), now.AddDays(-56).AddMinutes(-1), now.AddDays(-49));
            app.Do($"refresh {app.Number("pull to refresh")}");
            Assert.All(Dates(app.Screen), d => Assert.InRange(d, now.AddDays(-7).AddMinutes(-1), now.AddMinutes(1)));
        }

        /// <summary>An alert's title and description lines (joined, no trailing newline) are those of
        /// the logbook code made of its error code's first five characters (LB003-02 and LB006-01).</summary>
        [Fact]
        public void AlertTitleAndDescriptionComeFromTheLogbookCodeOfTheFirstFiveCharacters()
        {
            using var app = OpenFromMenu("All Alerts");
            var codes = JObject.Parse(File.ReadAllText(Path.Combine(app.DataFolder, "Resources", "Languages", "en_US", "logbookcodes.json")));
            foreach (var code in new[] { "LB003", "LB006" })
            {
                var description = string.Join("\n", codes[code + ".description"].Values<string>());
                Assert.Contains($"{codes[code + ".title"]} | {description} | (icon_clock", app.Screen);
            }
        }
    }
}
