// Part of the phone stand-in: the sign-in provider — a sign-in page on the phone that looks the e-mail up on the ApiServer.
using BralaRa.Common.DependencyInjection;
using BralaRa.Model;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PhoneHost
{
    /// <summary>IAuth0Service as the platform registers it. Sign-in asks for the account's e-mail on a sign-in page and looks it up
    /// through the ApiServer's GET phone/accounts?email= (BRALARA_API_URL); the answer is stored as the provider stores it.</summary>
    public sealed class SignInStandIn : IAuth0Service
    {
        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly string[] Keys = { "sub", "email", "name", "given_name", "family_name", "scope", "email_verified", "updated_at", "access_token", "expires_at", "customer_id" };

        /// <summary>The account for the e-mail typed on the sign-in page; null (which the app takes as a cancelled sign-in) for Cancel,
        /// an empty or unknown e-mail. (An error AuthenticationResult cannot be made: its LoginResult constructor needs a token response.)</summary>
        public async Task<AuthenticationResult> LoginAsync()
        {
            var navigation = Application.Current.MainPage.Navigation;
            var page = new SignInPage();
            await navigation.PushModalAsync(page);
            var email = await page.Answer;
            if (navigation.ModalStack.LastOrDefault() == page) await navigation.PopModalAsync();
            if (string.IsNullOrWhiteSpace(email)) return null;
            var account = await LookUp(email.Trim());
            if (account == null) return null;
            var result = new AuthenticationResult
            {
                AccessToken = (string)account["accessToken"],
                Scope = (string)account["scope"],
                XCloudCustomerId = (string)account["customerId"],
                UserEmail = (string)account["email"],
                UserName = (string)account["name"],
                AccessTokenExpiration = DateTime.Now.AddDays(1),
            };
            await Store(new Dictionary<string, string>
            {
                ["sub"] = "auth0|" + (string)account["userId"], ["email"] = result.UserEmail, ["name"] = result.UserName,
                ["given_name"] = (string)account["givenName"], ["family_name"] = (string)account["familyName"], ["scope"] = result.Scope,
                ["email_verified"] = "true", ["updated_at"] = DateTime.UtcNow.ToString("o"), ["customer_id"] = result.XCloudCustomerId,
            });
            await SaveCredentialsAsync(result);
            return result;
        }

        static async Task<JObject> LookUp(string email)
        {
            var baseUrl = Environment.GetEnvironmentVariable("BRALARA_API_URL");
            if (string.IsNullOrEmpty(baseUrl)) return null;
            try
            {
                using var response = await Http.GetAsync(baseUrl + "phone/accounts?email=" + Uri.EscapeDataString(email));
                return response.IsSuccessStatusCode ? JObject.Parse(await response.Content.ReadAsStringAsync()) : null;
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException || exception is JsonException)
            {
                return null;
            }
        }

        static async Task Store(Dictionary<string, string> values)
        {
            foreach (var pair in values.Where(p => p.Value != null)) await SecureStorage.SetAsync(pair.Key, pair.Value);
        }

        public Task<bool> LogoutAsync()
        {
            SecureStorage.Remove("access_token");
            return Task.FromResult(true);
        }

        public Task<RefreshTokenResult> RefreshAccessTokenAsync() =>
            Task.FromResult(new RefreshTokenResult { Error = "The sign-in stand-in has no refresh tokens: sign in again." });

        public Task<string> GetAccessTokenAsync() => SecureStorage.GetAsync("access_token");

        public async Task<string> GetCredentialsDataAsync()
        {
            var credentials = await GetCredentialsAsync();
            return credentials == null ? null : JsonConvert.SerializeObject(credentials);
        }

        public async Task<AuthenticationResult> GetCredentialsAsync()
        {
            var token = await SecureStorage.GetAsync("access_token");
            if (token == null) return null;
            return new AuthenticationResult
            {
                AccessToken = token,
                Scope = await SecureStorage.GetAsync("scope"),
                XCloudCustomerId = await SecureStorage.GetAsync("customer_id"),
                UserEmail = await SecureStorage.GetAsync("email"),
                UserName = await SecureStorage.GetAsync("name"),
                AccessTokenExpiration = DateTime.TryParse(await SecureStorage.GetAsync("expires_at"), null,
                    System.Globalization.DateTimeStyles.RoundtripKind, out var expires) ? expires : DateTime.MinValue,
            };
        }

        public Task SaveCredentialsAsync(AuthenticationResult credentials) => Store(new Dictionary<string, string>
        {
            ["access_token"] = credentials.AccessToken, ["scope"] = credentials.Scope, ["email"] = credentials.UserEmail,
            ["name"] = credentials.UserName, ["customer_id"] = credentials.XCloudCustomerId, ["expires_at"] = credentials.AccessTokenExpiration.ToString("o"),
        });

        public bool ClearCredentials()
        {
            foreach (var key in Keys) SecureStorage.Remove(key);
            return true;
        }

        public Task ExpireAccessTokenAsync() => SecureStorage.SetAsync("expires_at", DateTime.Now.ToString("o"));
    }

    /// <summary>The sign-in provider's page: the account's e-mail, Continue or Cancel.</summary>
    sealed class SignInPage : ContentPage
    {
        readonly TaskCompletionSource<string> answer = new TaskCompletionSource<string>();

        public SignInPage()
        {
            Title = "Sign in";
            var email = new Entry { Placeholder = "E-mail", Keyboard = Keyboard.Email };
            var next = new Button { Text = "Continue" };
            var cancel = new Button { Text = "Cancel" };
            next.Clicked += (_, _) => answer.TrySetResult(email.Text ?? "");
            cancel.Clicked += (_, _) => Cancel();
            Content = new StackLayout { Children = { new Label { Text = "Sign in with your account's e-mail." }, email, next, cancel } };
        }

        /// <summary>The e-mail on Continue; null on Cancel.</summary>
        public Task<string> Answer => answer.Task;

        public void Cancel() => answer.TrySetResult(null);

        protected override bool OnBackButtonPressed()
        {
            Cancel();
            return true;
        }
    }
}
