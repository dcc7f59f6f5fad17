/*
 * Drives the recorded-values and compare screens of one sensor through TestApp and reads the
 * Screen text with regular expressions to check chart series, table rows and the date pickers.
 * Helpers write dates as dd-MMM-yyyy in the invariant culture, set the start and end pickers by
 * their fixed numbers before tapping refresh, and work out the chart's interval from the first and
 * last points of the first series. Some tests switch to German or change the stored temperature
 * unit to check that values are parsed and converted as set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J9 recorded values and J10 compare of the sensor "Aeration pH" (main pH, sub temperature in °C on the
    /// cloud API), and the rules they rest on: date limits, interval per range, °C/°F, one table page a day.
    /// </summary>
    public class RecordedValuesTests
    {
        /// <summary>
        /// Day(0) is today and Day(1) is yesterday; the invariant culture keeps the month
        /// abbreviations in English, as the screen shows them.
        /// </summary>
        private static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);

        private static TestApp OpenRecordedValues(TestApp app = null)
        {
            // Reuses a given app, for instance one that was restarted or runs in German, and
            // otherwise signs in; either way the caller disposes it.
            app ??= TestApp.SignedIn();
            app.Tap("Aeration pH");
            app.Tap("View Recorded Values");
            Assert.Contains("HistoricalDataPage", app.Screen);
            return app;
        }

        /// <summary>The date pickers' numbers: [2] start, [3] end (the refresh frame is [1]).</summary>
        private static void SetDates(TestApp app, int startDaysAgo, int endDaysAgo = 0)
        {
            app.Do($"date 2 {Day(startDaysAgo)}");
            app.Do($"date 3 {Day(endDaysAgo)}");
            // The refresh icon reloads the chart and the table for the dates just set.
            app.Tap("icon_refresh_blue");
        }

        /// <summary>Minutes between neighbouring points of the chart's first series.</summary>
        private static double Spacing(string screen)
        {
            // Captures the point count and the timestamps of the first and last points; the lazy
            // .*? stops at the first "last (", which belongs to the first series.
            var m = Regex.Match(screen, @": (\d+) points, first \(([^,]+),.*?last \(([^,]+),");
            Assert.True(m.Success, screen);
            DateTime At(int g) => DateTime.ParseExact(m.Groups[g].Value, "dd-MMM-yyyy HH:mm", CultureInfo.InvariantCulture);
            // The span is divided by the number of gaps. For example, 97 points from 00:00 to
            // 00:00 the next day give 1440 / 96 = 15 minutes.
            return (At(3) - At(2)).TotalMinutes / (int.Parse(m.Groups[1].Value) - 1);
        }

        /// <summary>The sub value of the table's first row.</summary>
        private static double FirstSubValue(string screen) =>
            double.Parse(Regex.Match(screen, $@"{Day(1)} 00:00:00 \| [^|]+ \| ([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

        /// <summary>The distinct days of the table's rows.</summary>
        private static string[] RowDays(string screen) =>
            Regex.Matches(screen, @"\d\d-\w{3}-\d{4} \d\d:\d\d:\d\d").Select(r => r.Value.Substring(0, 11)).Distinct().ToArray();

        /// <summary>Regex match on the screen; a failure shows the whole screen.</summary>
        private static void Shows(TestApp app, string pattern) => Assert.True(Regex.IsMatch(app.Screen, pattern), app.Screen);

        [Fact]
        public void J9_RecordedValuesShowChartAndTableOfYesterdayToToday()
        {
            using var app = OpenRecordedValues();
            Assert.Contains("View Recorded Values", app.Screen);
            // By default the start picker shows yesterday and the end picker shows today.
            Assert.Contains($"[2] date: {Day(1)}", app.Screen);
            Assert.Contains($"[3] date: {Day(0)}", app.Screen);
            // \s+ allows any spacing between the parameter name and its unit in the series label.
            Shows(app, $@"series ""pH\s+\( pH \)"": \d+ points, first \({Day(1)} 00:00");
            app.Tap("Continuous");
            Assert.Contains("(icon_selected_circle_blue.png) | Continuous", app.Screen);

            app.Tap("icon_listview_blue");
            Assert.Contains($"Records for {Day(1)}", app.Screen);
            Assert.Contains($"{Day(1)} 00:00:00 | ", app.Screen);
            // Tap returns the host's reply; in table view Add parameter is disabled.
            Assert.StartsWith("? that is disabled", app.Tap("Add parameter"));
        }

        [Fact]
        public void J10_CompareWithAnotherParameterPlotsBothAndMergesTheTable()
        {
            using var app = OpenRecordedValues();
            app.Tap("Add parameter");
            Assert.Contains("CompareParameterHistoricalDataPage", app.Screen);
            // The picker lists all 14 other parameters, through the last one, and no error toast.
            Assert.Equal(14, Regex.Match(app.Screen, @"\(items: (.*)\)").Groups[1].Value.Split(" | ").Length);
            // Checking the last item's text as well means that a list cut short fails even if the
            // count happened to match.
            Assert.Contains("| SEN-A302, RX-120, Temp)", app.Screen);
            Assert.DoesNotContain("Index was out of range", app.Screen);
            app.Tap("icon_refresh_blue");
            // Refreshing before a sensor is picked gives a prompt instead of a chart.
            Assert.Contains("Please select a Sensor to compare", app.Screen);

            app.Do($"pick {app.Number("picker")} SEN-A102, OX-310, O2");
            app.Tap("icon_refresh_blue");
            Shows(app, @"series ""pH\s+\( pH \)"": \d+ points");
            Shows(app, @"series ""O2\s+\( mg/L \)"": \d+ points");

            app.Tap("icon_listview_blue");
            // Both sensors' first readings (row 0 of each day) are in the merged table.
            Shows(app, $@"{Day(1)} 00:00:00 \| [\d.]+ \| \r?\n");
            Shows(app, $@"{Day(1)} 00:00:00 \|  \| [\d.]+");
        }

        [Fact]
        public void TheRangeChoosesTheChartInterval_AndThePickersKeepTheRangeWithinTheLimits()
        {
            using var app = OpenRecordedValues();
            Assert.Equal(15, Spacing(app.Screen));      // 1 day: DAY
            foreach (var (days, minutes) in new[] { (3, 60), (10, 120), (30, 360) })   // WEEK, FORTNIGHT, MONTH
            {
                SetDates(app, days);
                Assert.Equal(minutes, Spacing(app.Screen));
            }

            app.Do($"date 2 {Day(0)}");                 // start: yesterday at the latest
            Assert.Contains($"[2] date: {Day(1)}", app.Screen);
            app.Do($"date 2 {Day(10)}");                // end: a day after the start at the earliest
            app.Do($"date 3 {Day(20)}");
            // Start 10 days ago and end asked for 20 days ago: the end moves to one day after the
            // start, which is 9 days ago.
            Assert.Contains($"[3] date: {Day(9)}", app.Screen);
            app.Do($"date 2 {Day(90)}");                // end: two months after the start at the latest
            app.Do($"date 3 {Day(0)}");
            // Start 90 days ago and end asked for today: the end is clamped to start plus two
            // calendar months, so the limit is 59 to 62 days, not a fixed count.
            Assert.Contains($"[3] date: {DateTime.Today.AddDays(-90).AddMonths(2).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture)}", app.Screen);
        }

        [Fact]
        public void TableShowsOneDayAPageAndStopsAtTheRangeEnds()
        {
            using var app = OpenRecordedValues();
            // The range from two days ago to today gives three table pages.
            SetDates(app, 2);
            app.Tap("icon_listview_blue");
            // Pages forward from the start day, and each page must hold rows of its own day only.
            foreach (var day in new[] { 2, 1, 0 })
            {
                Assert.Contains($"Records for {Day(day)}", app.Screen);
                Assert.Equal(new[] { Day(day) }, RowDays(app.Screen));
                if (day > 0) app.Tap("icon_arrow_next");
            }
            // Next is disabled on the range's last day, while previous still works.
            Assert.StartsWith("? that is disabled", app.Tap("icon_arrow_next"));
            app.Tap("icon_arrow_previous");
            Assert.Contains($"Records for {Day(1)}", app.Screen);
        }

        /// <summary>"Effluent Conductivity" was installed 20 days ago: its first page starts at the installation.</summary>
        [Fact]
        public void ASensorInstalledInsideTheRangePagesWholeDaysToTheRangeEnd()
        {
            using var app = TestApp.SignedIn();
            app.Tap("Effluent Conductivity");
            app.Tap("View Recorded Values");
            // The range starts before the installation, so the first page's day is read from the
            // screen rather than assumed.
            SetDates(app, 22, 18);
            app.Tap("icon_listview_blue");
            var day = DateTime.ParseExact(Regex.Match(app.Screen, @"Records for (\S+)").Groups[1].Value, "dd-MMM-yyyy", CultureInfo.InvariantCulture);
            // Steps one day at a time up to the range end, checking that each page holds only its
            // own day.
            while (day < DateTime.Today.AddDays(-18))
            {
                day = day.AddDays(1);
                app.Tap("icon_arrow_next");
                var shown = day.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                Assert.Contains($"Records for {shown}", app.Screen);
                Assert.Equal(new[] { shown }, RowDays(app.Screen));
            }
            Assert.StartsWith("? that is disabled", app.Tap("icon_arrow_next"));
        }

        [Fact]
        public void ComparingWithASensorNotYetInstalledShowsNothingOfTheEarlierComparison()
        {
            using var app = OpenRecordedValues();
            app.Tap("Add parameter");
            // A temperature comparison first, so that leftovers of it (°F, values in the second
            // column) would show up in the later empty comparison.
            app.Do($"pick {app.Number("picker")} SEN-A102, OX-310, Temp");
            app.Tap("icon_refresh_blue");
            app.Do($"pick {app.Number("picker")} SEN-A202, CD-825, Cond");
            // The range ends before the second sensor was created, so the app warns, and after Ok
            // its series is empty and unnamed.
            SetDates(app, 30, 25);
            Assert.Contains("sensor was created on", app.Screen);
            app.Do("answer Ok");
            Shows(app, @"series """": 0 points");
            app.Tap("icon_listview_blue");
            Assert.Contains($"{Day(30)} 00:00:00 | ", app.Screen);
            Assert.DoesNotContain("°F", app.Screen);
            // The table keeps the main sensor's rows but has no second-column values.
            Assert.DoesNotMatch(@"\|  \| [\d.]+", app.Screen);
        }

        [Fact]
        public void TemperatureShowsInTheUnitChosenInSettings()
        {
            using var app = OpenRecordedValues();
            app.Tap("icon_listview_blue");
            Assert.Contains("( Temp °F )", app.Screen);
            var fahrenheit = FirstSubValue(app.Screen);

            app.Do("menu");
            app.Tap("Settings");
            app.Do("tab 2");
            app.Tap("Celsius");
            // After the restart the unit must come from storage, since the page is opened again
            // from scratch.
            app.Restart();
            OpenRecordedValues(app);
            app.Tap("icon_listview_blue");
            Assert.Contains("( Temp °C )", app.Screen);
            // The °C reading converted back with F = C × 9 / 5 + 32 must match the °F reading to
            // one decimal place; for example, 20.0 °C gives 68.0 °F.
            Assert.Equal(fahrenheit, FirstSubValue(app.Screen) * 9 / 5 + 32, 1);
        }

        [Fact]
        public void InGermanTheChartAndTableLoadAndPage()
        {
            using var app = TestApp.SignedIn();
            // InGerman runs these steps in German, where a comma is the decimal separator, and the
            // chart and the paging must still work.
            TestApp.InGerman(() =>
            {
                OpenRecordedValues(app);
                Shows(app, @"series ""pH\s+\( pH \)"": \d+ points");
                app.Tap("icon_listview_blue");
                app.Tap("icon_arrow_next");
                // Formatted in the current German culture rather than with Day, so the header is
                // expected with the German month abbreviation.
                Assert.Contains($"Records for {DateTime.Today:dd-MMM-yyyy}", app.Screen);
            });
        }

        [Fact]
        public void InGermanTheCompareChartPlotsDotDecimalReadingsAsTheyAre()
        {
            using var app = TestApp.SignedIn();
            TestApp.InGerman(() =>
            {
                OpenRecordedValues(app);
                // \d\.\d+ requires a single digit, a dot and decimals as the first point's value,
                // so a reading like 7.12 must be plotted at its own size.
                Shows(app, @"series ""pH\s+\( pH \)"": \d+ points, first \([^,]+, \d\.\d+\)");
                app.Tap("Add parameter");
                app.Do($"pick {app.Number("picker")} SEN-A102, OX-310, O2");
                app.Tap("icon_refresh_blue");
                Shows(app, @"series ""pH\s+\( pH \)"": \d+ points, first \([^,]+, \d\.\d+\)");
                Shows(app, @"series ""O2\s+\( mg/L \)"": \d+ points, first \([^,]+, \d\.\d+\)");
            });
        }

        /// <summary>With no unit stored, as the settings page does, °F counts.</summary>
        [Fact]
        public void ATemperatureUnitNeverStoredCountsAsFahrenheit()
        {
            using var app = TestApp.SignedIn();
            // Removing the stored unit reproduces an app where no unit was ever chosen.
            Xamarin.Essentials.SecureStorage.Remove("TempUnitSelected");
            OpenRecordedValues(app);
            app.Tap("icon_listview_blue");
            Assert.Contains("( Temp °F )", app.Screen);
            // Back to chart view first, since Add parameter is disabled in the table.
            app.Tap("icon_graph_dark_blue");
            app.Tap("Add parameter");
            app.Do($"pick {app.Number("picker")} SEN-A102, OX-310, Temp");
            app.Tap("icon_refresh_blue");
            // A °F value from 60 to 69.9, which is about 15.6 to 21.1 °C, shows that the
            // temperature was converted rather than plotted in °C.
            Shows(app, @"series ""Temp\s+\( °F \)"": \d+ points, first \([^,]+, 6\d\.");
        }

        /// <summary>"Effluent Turbidity" has a main value only.</summary>
        [Fact]
        public void ComparingWithASensorWithoutASubValuePlotsAndListsItsMainValue()
        {
            using var app = OpenRecordedValues();
            app.Tap("Add parameter");
            app.Do($"pick {app.Number("picker")} SEN-A201, TU-700, Turbidity");
            app.Tap("icon_refresh_blue");
            // [1-9]\d* rejects a series with 0 points.
            Shows(app, @"series ""Turbidity\s+\( FNU \)"": [1-9]\d* points");
            app.Tap("icon_listview_blue");
            // The compared sensor's main value fills the second column of its own rows.
            Shows(app, $@"{Day(1)} 00:00:00 \|  \| [\d.]+");
        }
    }
}
