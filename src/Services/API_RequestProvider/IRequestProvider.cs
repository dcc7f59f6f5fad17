/*
 * Async HTTP contract with typed GET, POST, PUT and PATCH calls, plus DELETE with or without the
 * raw response.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace BralaRa.Services.API_RequestProvider
{
    public interface IRequestProvider
    {
        /// <summary>
        /// GET is the only call that requires a token; the others default it to an empty string.
        /// </summary>
        Task<TResult> GetAsync<TResult>(string uri, string token);
        Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "");
        Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "");
        Task DeleteAsync(string uri, string token = "");
        Task<HttpResponseMessage> DeleteWithResponseAsync(string uri, string token = "");
        Task<TResult> PatchAsync<TResult>(string uri, object data, string token = "");
    }
}
