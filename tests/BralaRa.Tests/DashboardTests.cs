/*
 * Checks the dashboard, the plant picker and the side menu of one seeded user through TestApp, and
 * the stored values they depend on: the chosen plant, the temperature unit and the sign-in values
 * in SecureStorage. A sensor is matched as one screen row of pipe-separated cells: icon, type and
 * name, main value, unit, sub value, temperature unit and a code. The polling timer is read from
 * the view model's static field.
 */
using BralaRa.ViewModels.Dashboard;
using Xamarin.Essentials;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// J5 live data, J6 select plant and J7 side menu of anna.berger@example.com (customer CUST-1001: plants
    /// "Riverside Wastewater Plant", the first, and "Hillside Water Works"), and the rules they rest on.
    /// </summary>
    public class DashboardTests
    {
        [Fact]
        public void LiveDataShowsTheFirstPlantsSensorsGroupedByControllerAndRefreshes()
        {
            using var app = TestApp.SignedIn();
            // [1] is the plant selector's number on screen, and it shows the customer's first
            // plant.
            Assert.Contains("[1] Riverside Wastewater Plant", app.Screen);
            Assert.Contains("-- Aeration Basin 1 --", app.Screen);
            Assert.Contains("-- Final Clarifier --", app.Screen);
            Assert.Contains("-- Inlet Pumping Station --", app.Screen);
            // Main value with exactly two decimals, then the sub value with its unit °F, which is
            // the unit stored at sign-in.
            Assert.Matches(@"\(icon_right_tick_green\.png\) \| pH - Aeration pH \| \d+\.\d\d \| pH \| [\d.]+ \| °F \| S01", app.Screen);

            // refresh with the list's number acts as a pull to refresh.
            app.Do($"refresh {app.Number("list (pull to refresh)")}");
            Assert.Contains("pH - Aeration pH", app.Screen);

            // The dashboard opened again from the menu polls alone: the replaced one's timer stops.
            var timer = LiveDataPageViewModel.liveValuesTimer;
            app.Do("menu");
            app.Tap("Dashboard");
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void PickingAnotherPlantShowsItsDashboard()
        {
            using var app = TestApp.SignedIn();
            app.Tap("Riverside Wastewater Plant");
            // Tapping the plant name on the dashboard opens the plant picker.
            Assert.Contains("Select Plant (SelectPlantPage)", app.Screen);
            Assert.Contains("Riverside Wastewater Plant | (icon_location_grey) | Uferstrasse 12, Weilach", app.Screen);
            // No loading placeholder may be left once the plants are listed.
            Assert.DoesNotContain("(loading", app.Screen);

            app.Tap("Hillside Water Works");
            Assert.Contains("LiveDataPage", app.Screen);
            Assert.Contains("[1] Hillside Water Works", app.Screen);
            Assert.Contains("-- Filter Hall --", app.Screen);
            // Only the chosen plant's groups are listed, and none of the first plant's remain.
            Assert.DoesNotContain("Aeration Basin 1", app.Screen);
        }

        [Fact]
        public void SideMenuShowsTheUserAndOpensEachItemAndLogsOut()
        {
            using var app = TestApp.SignedIn();
            app.Do("menu");
            // The menu header shows name, address and the granted scopes.
            Assert.Contains("Anna Berger | anna.berger@example.com | openid profile email XCPCUSER", app.Screen);
            // Each item is tapped from a freshly opened menu, and tapping the user's name opens
            // the profile.
            foreach (var (item, page) in new[] { ("All Alerts", "FacilityAlertsListPage"), ("All Logbook Messages", "LogbookCollectionViewPage"),
                         ("All Maintenance", "FacilityMaintenanceListPage"), ("Settings", "SettingTabbedPage"), ("Contact Us", "ContactUsMenuPage"),
                         ("Anna Berger", "CustomerProfilePage") })
            {
                app.Tap(item);
                Assert.Contains(page, app.Screen);
                app.Do("menu");
            }

            // Leaving the dashboard for Settings and coming back must rebuild it with the first
            // plant and its sensors.
            app.Tap("Settings");
            app.Do("menu");
            app.Tap("Dashboard");
            Assert.Contains("(LiveDataPage)", app.Screen);
            Assert.Contains("[1] Riverside Wastewater Plant", app.Screen);
            Assert.Contains("pH - Aeration pH", app.Screen);
            app.Do("menu");
            app.Tap("Log Out");
            Assert.Contains("LoginPage", app.Screen);
            // Log Out stores IsLoggedIn as the text "false" rather than removing it, and removes
            // the stored email.
            Assert.Equal("false", SecureStorage.GetAsync("IsLoggedIn").Result);
            Assert.Null(SecureStorage.GetAsync("email").Result);
        }

        [Fact]
        public void EachSensorStateHasItsIconAndPlaceholderText()
        {
            using var app = TestApp.SignedIn();
            // Each state has its own icon and text: a maintenance row still shows a number, while
            // the other states put OFL, ----, Cal or Error where values would be.
            Assert.Contains("(icon_alert_amber.png) | NH4-N - Ammonium | OFL |", app.Screen);
            Assert.Matches(@"\(icon_alert_maintenance\.png\) \| NO3-N - Nitrate \| \d", app.Screen);
            Assert.Contains("(icon_alert_red.png) | Cond - Effluent Conductivity | ---- | ---- | S02", app.Screen);
            Assert.Contains("(icon_alert_amber.png) | pH - Inlet pH | Cal | Cal | S01", app.Screen);
            Assert.Contains("(icon_alert_red.png) | ORP - Inlet Redox | Error | Error | S02", app.Screen);
        }

        [Fact]
        public void TheStoredPlantIsShownWhenItsNameAndIdMatch()
        {
            using var app = TestApp.Start();
            // When the stored name and id both match one of the customer's plants, that plant is
            // shown instead of the first.
            SecureStorage.SetAsync("PlantName", "Hillside Water Works").Wait();
            SecureStorage.SetAsync("Plantid", "PL-1001-B").Wait();
            app.SignIn("anna.berger@example.com");
            Assert.Contains("[1] Hillside Water Works", app.Screen);
        }

        [Fact]
        public void ACustomerWithoutPlantsGetsTheNoPlantMessage()
        {
            using var app = TestApp.SignedIn("jan.novak@example.com");
            // A customer without plants gets the placeholder in the plant selector and the no-data
            // image.
            Assert.Contains("[1] No plant available", app.Screen);
            Assert.Contains("(image_nodata_dorvoza)", app.Screen);
        }

        [Fact]
        public void TemperaturesFollowTheChosenUnit()
        {
            using var app = TestApp.SignedIn();
            // Sign-in leaves °F stored as the unit.
            Assert.Equal("°F", SecureStorage.GetAsync("TempUnitSelected").Result);
            // The unit is read again on refresh, so changing it needs no restart.
            SecureStorage.SetAsync("TempUnitSelected", "°C").Wait();
            app.Do($"refresh {app.Number("list (pull to refresh)")}");
            // In °C the aeration temperature shows as 1x.x, between 10.0 and 19.9, and no °F is
            // left on the page.
            Assert.Matches(@"pH - Aeration pH \| [\d.]+ \| pH \| 1\d\.\d \| °C", app.Screen);
            Assert.DoesNotContain("°F", app.Screen);
        }
    }
}
