using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BralaRa.Common.DependencyInjection;
using Newtonsoft.Json;

namespace BralaRa.Services.API_RequestProvider
{
    /// <summary>
    /// HTTP calls to the cloud API with Newtonsoft.Json bodies and an optional bearer token.
    /// A response with a non-success status throws <see cref="HttpRequestExceptionEx"/>;
    /// callers (APIController) turn failures into caller-safe values.
    /// </summary>
    public class RequestProvider : IRequestProvider
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            // Date-looking strings stay strings unless the target property is a date type
            // (XGateWay.UpdatedAt is a string).
            DateParseHandling = DateParseHandling.None,
            NullValueHandling = NullValueHandling.Include,
        };

        /// <summary>
        /// The signed-in user's access token from the sign-in service; empty when there is none
        /// (not signed in, or no sign-in service registered).
        /// </summary>
        public static async Task<string> GetAccessTokenAsync()
        {
            try
            {
                var auth = Xamarin.Forms.DependencyService.Get<IAuth0Service>();
                if (auth == null)
                    return string.Empty;
                return await auth.GetAccessTokenAsync().ConfigureAwait(false) ?? string.Empty;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                return string.Empty;
            }
        }

        public Task<TResult> GetAsync<TResult>(string uri, string token) =>
            SendAsync<TResult>(HttpMethod.Get, uri, null, token);

        public Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "") =>
            SendAsync<TResult>(HttpMethod.Post, uri, data, token);

        public Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "") =>
            SendAsync<TResult>(HttpMethod.Put, uri, data, token);

        /// <summary>Posts a body whose type differs from the result type (a model in, an envelope out).</summary>
        public Task<TResult> PostAsync<TBody, TResult>(string uri, TBody data, string token = "") =>
            SendAsync<TResult>(HttpMethod.Post, uri, data, token);

        /// <summary>Puts a body whose type differs from the result type (a model in, an envelope out).</summary>
        public Task<TResult> PutAsync<TBody, TResult>(string uri, TBody data, string token = "") =>
            SendAsync<TResult>(HttpMethod.Put, uri, data, token);

        public Task<TResult> PatchAsync<TResult>(string uri, object data, string token = "") =>
            SendAsync<TResult>(new HttpMethod("PATCH"), uri, data, token);

        public async Task DeleteAsync(string uri, string token = "")
        {
            using (var response = await DeleteWithResponseAsync(uri, token).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
            }
        }

        public async Task<HttpResponseMessage> DeleteWithResponseAsync(string uri, string token = "")
        {
            using (var request = CreateRequest(HttpMethod.Delete, uri, null, token))
            {
                return await Client.SendAsync(request).ConfigureAwait(false);
            }
        }

        /// <summary>Raw bytes of a GET, for files served as they are (language files).</summary>
        public async Task<byte[]> GetBytesAsync(string uri, string token = "")
        {
            using (var request = CreateRequest(HttpMethod.Get, uri, null, token))
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        private async Task<TResult> SendAsync<TResult>(HttpMethod method, string uri, object body, string token)
        {
            using (var request = CreateRequest(method, uri, body, token))
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return string.IsNullOrWhiteSpace(content)
                    ? default(TResult)
                    : JsonConvert.DeserializeObject<TResult>(content, Settings);
            }
        }

        private static HttpRequestMessage CreateRequest(HttpMethod method, string uri, object body, string token)
        {
            var request = new HttpRequestMessage(method, uri);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, Settings), Encoding.UTF8, "application/json");
            return request;
        }

        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return;
            var content = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            throw new HttpRequestExceptionEx(response.StatusCode, content);
        }
    }

    /// <summary>A non-success HTTP answer, with its status and body.</summary>
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public System.Net.HttpStatusCode HttpCode { get; }
        public string Content { get; }

        public HttpRequestExceptionEx(System.Net.HttpStatusCode code, string content)
            : base($"HTTP {(int)code} {code}")
        {
            HttpCode = code;
            Content = content;
        }
    }
}
