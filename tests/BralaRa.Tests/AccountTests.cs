/*
 * Drives the app end to end through TestApp to check where sign-in leads for different seeded
 * accounts, what logging out and losing the network do, and what the first start writes to the
 * data folder. Screen is the app's current page as text, with the page's type shown in
 * parentheses. Restart starts the app again on the same data, so a test can check what is kept
 * between starts. Some tests read or write SecureStorage directly to seed or inspect the stored
 * values.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xamarin.Essentials;
using Xunit;

namespace BralaRa.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignInOpensTheDashboardAndTheNextStartGoesStraightThere()
        {
            // SignedIn with no address signs in the default account, whose first plant's name
            // appears on the dashboard.
            using var app = TestApp.SignedIn();
            Assert.Contains("(LiveDataPage)", app.Screen);
            Assert.Contains("Riverside Wastewater Plant", app.Screen);
            // The second start must reach the dashboard without a new sign-in, so the signed-in
            // state has to be stored, not just held in memory.
            app.Restart();
            Assert.Contains("(LiveDataPage)", app.Screen);
        }

        [Fact]
        public void AnAccountWithoutTheCustomerScopeIsNotAllowedAndLogsOutToLogin()
        {
            // This account lacks the customer scope, and the refusal page names the address so the
            // user sees which account was turned away.
            using var app = TestApp.SignedIn("lukas.meier@example.com");
            Assert.Contains("(CustomerNotAllowedPage)", app.Screen);
            Assert.Contains("lukas.meier@example.com", app.Screen);
            app.Tap("Log");
            Assert.Contains("(LoginPage)", app.Screen);
            // Landing on the login page again after Restart shows that logging out cleared the
            // stored sign-in, not only the page.
            app.Restart();
            Assert.Contains("(LoginPage)", app.Screen);
        }

        [Fact]
        public void AnInactiveCustomerGetsTheInactivePageAndLogsOutToLogin()
        {
            using var app = TestApp.SignedIn("sofia.rossi@example.com");
            Assert.Contains("(CustomerInactivePage)", app.Screen);
            app.Tap("Log");
            Assert.Contains("(LoginPage)", app.Screen);
        }

        [Fact]
        public void AnUnknownEmailLeavesTheUserOnTheLoginPage()
        {
            using var app = TestApp.SignedIn("nobody@example.com");
            Assert.Contains("(LoginPage)", app.Screen);
            // A failed sign-in must not add anything to Phone.Errors, so an unknown address stays
            // a plain return to login.
            Assert.Empty(app.Phone.Errors);
        }

        [Fact]
        public void LosingTheNetworkReturnsToLoginWithTheOfflineMessage()
        {
            using var app = TestApp.SignedIn();
            // Do sends a text command to the host; these two switch the network off and on while
            // the app runs.
            app.Do("network off");
            Assert.Contains("(LoginPage)", app.Screen);
            Assert.Contains("You are offline", app.Screen);
            app.Do("network on");
            Assert.Contains("back online", app.Screen);
        }

        [Fact]
        public void FirstStartCopiesTheLanguageFilesAndDownloadsTheModuleWhoseRevisionDiffers()
        {
            // Start, unlike SignedIn, does not sign in, yet the language files and the revision
            // list must already be in the data folder.
            using var app = TestApp.Start();
            var resources = Path.Combine(app.DataFolder, "Resources");
            Assert.True(File.Exists(Path.Combine(resources, "Languages", "en_US", "dashboardmodule.json")));
            var revisions = File.ReadAllText(Path.Combine(resources, "asset-revisions.json"));
            // Spaces are removed so the check holds whether the JSON is indented or compact; the
            // server's revision for logbookdata is 2.
            Assert.Contains("\"logbookdata\":\"2\"", revisions.Replace(" ", ""));

            // A later start records the revision of each module it downloaded, and of no other.
            var stored = JsonNode.Parse(revisions);
            stored["en_US"]["logbookdata"] = "1";
            stored["en_US"]["dashboardmodule"] = "0"; // the server has no such file: the download fails
            stored["fr_FR"]["menumodule"] = "0";
            // A stored revision that differs from the server's one makes the next start download
            // that module.
            File.WriteAllText(Path.Combine(resources, "asset-revisions.json"), stored.ToJsonString());
            app.Restart();
            stored = JsonNode.Parse(File.ReadAllText(Path.Combine(resources, "asset-revisions.json")));
            // Expected after the restart: logbookdata back at the server's "2" because it was
            // downloaded, dashboardmodule still "0" because its download failed, and fr_FR
            // menumodule still "0" because it was not downloaded at this start.
            Assert.Equal(("2", "0", "0"), ((string)stored["en_US"]["logbookdata"], (string)stored["en_US"]["dashboardmodule"], (string)stored["fr_FR"]["menumodule"]));

            // A chosen language stays chosen at the next start.
            SecureStorage.SetAsync("LanguageKey", "fr_FR").Wait();
            app.Restart();
            // The restart must keep the stored LanguageKey and not write a default over it.
            Assert.Equal("fr_FR", SecureStorage.GetAsync("LanguageKey").Result);
        }
    }
}
