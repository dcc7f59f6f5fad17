using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BralaRa.Services.Database
{
    /// <summary>
    /// Keeps the local database key in secure storage, creating it on first use.
    /// </summary>
    public class DatabaseProvider : IDatabaseProvider
    {
        public async Task<string> GetSecureStorageKey()
        {
            var key = await SecureStorage.GetAsync("DatabaseKey");
            if (string.IsNullOrEmpty(key))
            {
                key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                await SecureStorage.SetAsync("DatabaseKey", key);
            }
            return key;
        }
    }
}
