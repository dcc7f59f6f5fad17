/*
 * Drives the side-menu settings and profile pages with signed-in seed accounts. It checks which
 * inputs enable Save, which alert a refused save shows, and that saved values reappear after going
 * back or restarting. OpenSettings and OpenEditProfile bring a test to its page, while Entries and
 * SaveEnabled read entry numbers and the Save button's state from the screen text.
 * ReplaceJansProfile writes a profile straight to the cloud API. The test using it puts the
 * earlier profile back in a finally, because the API keeps data for the whole run.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>J22 settings and J23 profile from the side menu, and the rules they rest on.</summary>
    public class SettingsProfileTests
    {
        private static TestApp OpenSettings(string email)
        {
            var app = TestApp.SignedIn(email);
            app.Do("menu");
            app.Tap("Settings");
            return app;
        }

        private static TestApp OpenEditProfile(string email)
        {
            var app = TestApp.SignedIn(email);
            app.Do("menu");
            // The profile page opens from the side-menu line that shows the account's e-mail, and
            // the edit icon then opens the form.
            app.Tap(email);
            app.Tap("icon_edit_blue_filled");
            return app;
        }

        /// <summary>
        /// Collects the numbers of all entry elements in screen order. On the edit form, as the
        /// tests use them, index 0 is the first name, 1 the last name and 2 the phone.
        /// </summary>
        private static int[] Entries(TestApp app) =>
            Regex.Matches(app.Screen, @"^\s*\[(\d+)\] entry ", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>
        /// Save counts as enabled whenever the disabled marker is absent from the screen.
        /// </summary>
        private static bool SaveEnabled(TestApp app) => !app.Screen.Contains("button: Save (disabled)");

        [Fact]
        public void SettingsSaveTheAlternateEmailShowTheVersionAndCelsiusReachesTheDashboard()
        {
            using var app = OpenSettings("anna.berger@example.com");
            // The entry with empty text is the alternate e-mail field, which is blank when the
            // test starts.
            app.Do($"type {app.Number("entry \"\":")} plant.alerts@example.org");
            app.Tap("Save");
            // Tabs 2, 3 and 4 hold the temperature unit, the app version and the network name
            // checked below.
            app.Do("tab 2");
            app.Tap("Celsius");
            app.Do("tab 3");
            Assert.Matches(@"App version\n\d+(\.\d+)+ \(\d+\)", app.Screen);
            app.Do("tab 4");
            Assert.Contains("IQSN_Network1", app.Screen);
            // After a restart with stored data, the dashboard shows °C and no °F, and the settings
            // page still holds the saved alternate e-mail.
            app.Restart();
            Assert.Contains("| °C |", app.Screen);
            Assert.DoesNotContain("°F", app.Screen);
            app.Do("menu");
            app.Tap("Settings");
            Assert.Contains("plant.alerts@example.org", app.Screen);
        }

        [Fact]
        public void ProfileShowsTheUserAndTheSavedEdit()
        {
            using var app = TestApp.SignedIn("jan.novak@example.com");
            app.Do("menu");
            app.Tap("jan.novak@example.com");
            Assert.Contains("Name | Jan Novak", app.Screen);
            app.Tap("icon_edit_blue_filled");
            // Entry 0 gets a new first name and entry 2 a new number. The profile page then shows
            // the full name, and the number after the account's ISD code.
            var entries = Entries(app);
            app.Do($"type {entries[0]} Jana");
            app.Do($"type {entries[2]} 6649876543");
            app.Tap("Save");
            Assert.Contains("Profile updated successfully.", app.Screen);
            app.Do("answer OK");
            app.Do("back");
            Assert.Contains("Name | Jana Novak", app.Screen);
            Assert.Contains("Phone | +43 6649876543", app.Screen);
        }

        /// <summary>Replaces Jan's profile on the cloud API, as another client would; returns the one it replaced.</summary>
        private static JObject ReplaceJansProfile(Func<JObject, JObject> change)
        {
            using var http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("BRALARA_API_URL")) };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "tk-jan-92d7f3a6e8");
            const string route = "api/customers/CUST-3003/users/5f8d0c1a2b3c4d5e6f708195/profile";
            // Reads the current profile from the "data" field and hands a deep clone to change.
            // This way change cannot alter the object returned as the old profile.
            var old = (JObject)JObject.Parse(http.GetStringAsync(route).Result)["data"];
            var profile = change((JObject)old.DeepClone());
            // EnsureSuccessStatusCode throws on a non-success status, which fails the test before
            // the app is touched.
            http.PutAsync(route, new StringContent(profile.ToString(), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            return old;
        }

        /// <summary>A profile whose country (set elsewhere) is not in the app's list saves, keeping its country.</summary>
        [Fact]
        public void EditProfileSavesAProfileWhoseCountryIsNotListed()
        {
            using var app = TestApp.SignedIn("jan.novak@example.com");
            // Sets country LI with ISD code +423. Saving without edits must keep them, which shows
            // as the +423 prefix on the profile page.
            var saved = ReplaceJansProfile(p => { p["countryCode"] = "LI"; p["isdCode"] = "+423"; return p; });
            try
            {
                app.Do("menu");
                app.Tap("jan.novak@example.com");
                app.Tap("icon_edit_blue_filled");
                app.Tap("Save");
                Assert.Contains("Profile updated successfully.", app.Screen);
                app.Do("answer OK");
                app.Do("back");
                Assert.Contains("Phone | +423 ", app.Screen);
            }
            finally
            {
                // Writes the earlier profile back even when an assertion failed, since other tests
                // sign in with the same account.
                ReplaceJansProfile(_ => saved);
            }
        }

        /// <summary>An alternate e-mail must match the e-mail pattern and a phone be 7-15 digits; either
        /// may be empty, and Save needs both to pass, whichever was edited last.</summary>
        [Fact]
        public void AlternateEmailAndPhoneMustBothBeValidOrEmptyToSave()
        {
            using var app = OpenSettings("jan.novak@example.com");
            // Both entry numbers are read once, and the typed steps below reuse them.
            int email = app.Number("entry \"\":"), phone = app.Number("Enter phone number");
            foreach (var (entry, text, valid) in new[]
            {
                (email, "a@b.c", false), (phone, "1234567", false), (email, "a@b.co", true), (email, "A.B+c@x-y.Org", true),
                (email, "a b@c.com", false), (email, "a@b.co1", false), (email, "", true),
                (phone, "123456", false), (phone, "+15551234567", false), (phone, "123456789012345", true), (phone, "", true)
            })
            {
                app.Do($"type {entry} {text}");
                Assert.True(valid == SaveEnabled(app), $"\"{text}\" should {(valid ? "" : "not ")}enable Save:\n{app.Screen}");
            }
        }

        /// <summary>Edit profile: Save needs a first name and a phone of 7-15 digits; the last name is not required.</summary>
        [Fact]
        public void EditProfileNeedsAFirstNameAndAValidPhone()
        {
            using var app = OpenEditProfile("jan.novak@example.com");
            var e = Entries(app);
            // Order matters here too. Clearing the last name keeps Save on, and clearing the first
            // name turns it off. Once the first name is back, the phone decides: six digits or a
            // leading plus fail, ten digits pass.
            foreach (var (entry, text, valid) in new[]
            {
                (e[1], "", true), (e[0], "", false), (e[0], "Jan", true), (e[2], "664123", false), (e[2], "+436641234567", false), (e[2], "6641234567", true)
            })
            {
                app.Do($"type {entry} {text}");
                Assert.True(valid == SaveEnabled(app), $"\"{text}\" should {(valid ? "" : "not ")}enable Save:\n{app.Screen}");
            }
        }

        /// <summary>An alternate contact equal to the primary one (e-mail ignoring case; country, ISD code
        /// and number) is refused with the alert for the e-mail, the phone, or both.</summary>
        [Fact]
        public void AlternateContactEqualToThePrimaryIsRefusedWithItsAlert()
        {
            using var app = OpenSettings("anna.berger@example.com");
            int email = app.Number("entry \"\":"), phone = app.Number("Enter phone number");
            // The account's primary phone uses DE with +49, so the numbers below are compared with
            // that country and ISD code.
            Assert.Contains("DE (+49)", app.Screen);
            // The first row repeats both primary values, with the e-mail differing only in case,
            // and gets the general alert. The second changes only the e-mail and gets the phone
            // alert. The third changes only the number and gets the e-mail alert.
            foreach (var (mail, number, alert) in new[]
            {
                ("Anna.Berger@example.com", "15123456789", "Update failed"),
                ("anna.b@example.org", "15123456789", "Phone number update failed"),
                ("ANNA.BERGER@EXAMPLE.COM", "8811234567", "Email update failed")
            })
            {
                app.Do($"type {email} {mail}");
                app.Do($"type {phone} {number}");
                app.Tap("Save");
                Assert.Contains($"-- alert: {alert} --", app.Screen);
                // The alert is dismissed before the next row types.
                app.Do("answer OK");
            }
        }
    }
}
