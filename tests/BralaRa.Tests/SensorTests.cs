/*
 * Opens the "Aeration pH" sensor from the signed-in dashboard and walks its menu pages, asserting
 * on the rendered screen text. It checks the overview card, the settings values, the logbook list
 * and detail, the sub menu items, and the toast for features not yet available. OpenSensor is the
 * shared entry point and fails early if the sensor menu did not open; LogbookDates counts logbook
 * entries by their timestamps. One test rewrites English translation files in the test's data
 * folder to show that reworded menu titles still open their pages. The paging test traces the seed
 * logbook week by week.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J8 sensor overview, J11 sensor settings, J12 sensor logbook and J13 alerts &amp; maintenance menu of the
    /// sensor "Aeration pH" (PH-2100, S/N PH21-220415, controller "Aeration Basin 1"), and the rules they rest on.
    /// Its seed logbook: LB002-03 every 7 days from 0.6 days ago and LB001-01 every 14 days from 2.3 days ago,
    /// none between 13.5 and 22.5 days ago (two empty weeks).
    /// </summary>
    public class SensorTests
    {
        private static TestApp OpenSensor()
        {
            var app = TestApp.SignedIn();
            app.Tap("Aeration pH");
            Assert.Contains("SensorMenuPage", app.Screen);
            return app;
        }

        /// <summary>
        /// Matches each timestamp made of a two-digit day, a three-letter month, a four-digit year
        /// and a 12-hour time with AM or PM. Every logbook entry shows one, so the array length is
        /// the number of entries on screen.
        /// </summary>
        private static string[] LogbookDates(TestApp app) =>
            Regex.Matches(app.Screen, @"\d\d-\w{3}-\d{4} \d\d:\d\d [AP]M").Select(m => m.Value).ToArray();

        [Fact]
        public void SensorOverviewShowsTheCardAndItsMenu()
        {
            using var app = OpenSensor();
            Assert.Contains("Aeration pH, Riverside Wastewater Plant", app.Screen);
            // The live pH and temperature values and the maintenance date change between runs, so
            // they are matched by pattern rather than by value.
            Assert.Matches(@"pH \| S01 \| Sensor S/N: PH21-220415 \| Aeration Basin 1 +\| [\d.]+ pH \| [\d.]+ °F \| Last maintenance: \d\d-\w{3}-\d{4}", app.Screen);

            app.Tap("FAQs");
            Assert.Contains("SensorMenuPage", app.Screen);
            // FAQs leaves the app on the sensor menu and only shows a toast.
            Assert.Contains("(toast: This feature is not available yet.)", app.Screen);
        }

        [Fact]
        public void SensorSettingsShowTheSensorAndItsRanges()
        {
            using var app = OpenSensor();
            app.Tap("View Sensor Settings");
            Assert.Contains("SensorSettingsPage", app.Screen);
            // Carriage returns are removed so that label and value pairs can be checked in order
            // as one block.
            Assert.Contains("Sensor name\nAeration pH\nModel\nPH-2100\nSerial number\nPH21-220415\nSoftware version\n2.14\nMeasuring mode\npH", app.Screen.Replace("\r", ""));
            Assert.Contains("Measuring range\n0 ... 14\nUnit of measure\npH\nSub value\nMeasuring range\n-5 ... 60\nUnit of measure\n°C", app.Screen.Replace("\r", ""));
        }

        [Fact]
        public void SensorLogbookOpensAnEntryAndJumpsToThePlantLogbook()
        {
            using var app = OpenSensor();
            app.Tap("View Logbook Messages");
            Assert.Contains("LogBookListPage", app.Screen);
            // The first page holds the first week only: the entries from 0.6 and 2.3 days ago.
            Assert.Equal(2, LogbookDates(app).Length);

            app.Tap("Sensor cleaned");
            Assert.Contains("LogBookDetailPage", app.Screen);
            Assert.Contains("Sensor cleaned", app.Screen);
            app.Do("back");
            // The logbook icon leads from this sensor's list to the plant-wide list.
            app.Tap("icon_system_logbook");
            Assert.Contains("LogbookCollectionViewPage", app.Screen);
            Assert.Contains("All Logbook Messages", app.Screen);
        }

        [Fact]
        public void AlertsAndMaintenanceMenuShowsTheCardAndItsItems()
        {
            using var app = OpenSensor();
            app.Tap("Alerts And Suggested Maintenance");
            Assert.Contains("SensorSubMenuPage", app.Screen);
            Assert.Matches(@"Sensor S/N: PH21-220415 \| Aeration Basin 1 .*\| Last maintenance: ", app.Screen);
            foreach (var item in new[] { "Sensor Alerts", "Log Maintenance", "View Maintenance History", "Set Up Reminders",
                         "View Customized Reminders", "Manage Threshold", "Threshold Alarm" })
                Assert.Contains(item, app.Screen);

            app.Tap("Suggested Maintenance");
            Assert.Contains("(toast: This feature is not available yet.)", app.Screen);
        }

        [Fact]
        public void EachSensorMenuTitleOpensItsPage()
        {
            using var app = OpenSensor();
            // Each pair is a menu title and the page it must open. Going back after each pair
            // checks that the sensor menu shows again before the next tap.
            foreach (var (item, page) in new[] { ("View Recorded Values", "HistoricalDataPage"), ("Alerts And Suggested Maintenance", "SensorSubMenuPage"),
                         ("View Logbook Messages", "LogBookListPage"), ("View Sensor Settings", "SensorSettingsPage"), ("Lab Values", "LabValueListPage") })
            {
                app.Tap(item);
                Assert.Contains($"({page})", app.Screen);
                app.Do("back");
                Assert.Contains("(SensorMenuPage)", app.Screen);
            }
            app.Tap("Share Sensor Data");
            Assert.Contains("(toast: This feature is not available yet.)", app.Screen);
        }

        [Fact]
        public void ARewordedMenuTitleStillOpensItsPage()
        {
            using var app = TestApp.SignedIn();
            var file = Path.Combine(app.DataFolder, "Resources", "Languages", "en_US", "sensormodule.json");
            // The English label is changed in the app's data folder before the sensor is opened.
            // The menu then shows "Lab Measurements", and that title must still lead to the lab
            // values page.
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"Lab Values\"", "\"Lab Measurements\""));
            app.Tap("Aeration pH");
            app.Tap("Lab Measurements");
            Assert.Contains("(LabValueListPage)", app.Screen);

            file = Path.Combine(app.DataFolder, "Resources", "Languages", "en_US", "sensorsubmodule.json");
            // This file is changed while the sensor menu is open. Going back and opening the sub
            // menu again shows the new title.
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"Set Up Reminders\"", "\"New Reminder\""));
            app.Do("back");
            app.Tap("Alerts And Suggested Maintenance");
            app.Tap("New Reminder");
            Assert.Contains("(AddNewReminderPage)", app.Screen);
        }

        [Fact]
        public void LogbookPagesWeeklySkipsEmptyWeeksAndStopsAt60Days()
        {
            using var app = OpenSensor();
            app.Tap("View Logbook Messages");
            var counts = new System.Collections.Generic.List<int> { LogbookDates(app).Length };
            // One initial count plus eight scrolls gives nine counts. From the seed, LB002-03
            // falls at 0.6, 7.6, 28.6, 35.6, 42.6, 49.6 and 56.6 days, and LB001-01 at 2.3, 30.3,
            // 44.3 and 58.3; the slots at 14.6, 16.3 and 21.6 lie in the empty gap. Week 1 gives
            // 2, and week 2 adds 7.6 for 3. Weeks 3-4 are empty, so the same scroll reaches week 5
            // and adds 28.6 and 30.3 for 5. Then come 35.6 for 6, 42.6 and 44.3 for 8, and 49.6
            // for 9; 56.6 and 58.3 fall outside the 56-day window.
            for (var i = 0; i < 8; i++)
            {
                app.Do($"more {app.Number("list")}");
                counts.Add(LogbookDates(app).Length);
            }
            // Weeks 1-2, then weeks 3-4 are empty and skipped in the same scroll, then weeks 5-8; nothing
            // beyond the window that starts 56 days back, and no "not available" alert.
            Assert.Equal(new[] { 2, 3, 5, 6, 8, 9, 9, 9, 9 }, counts);
            // Reaching the end of the window puts no alert on the screen.
            Assert.DoesNotContain("-- alert:", app.Screen);
        }

        [Fact]
        public void LogbookTitlesAndDescriptionsComeFromTheCodesFirstFiveCharacters()
        {
            using var app = OpenSensor();
            app.Tap("View Logbook Messages");
            // Carriage returns are removed because each description spans two lines.
            var screen = app.Screen.Replace("\r", "");
            // LB002-03 and LB001-01
            Assert.Contains("Sensor cleaned | The sensor was cleaned.\nMeasured values were held during cleaning.\n |", screen);
            Assert.Contains("Calibration completed | The sensor was calibrated successfully.\nThe new calibration values are now in use.\n |", screen);
        }
    }
}
