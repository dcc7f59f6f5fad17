// Stand-in for Xamarin.Essentials SecureStorage: key/values kept in a JSON file instead of the device keystore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object Gate = new object();

        /// <summary>The file that holds the stored values (host hook: point it elsewhere or delete it to reset).</summary>
        public static string StoragePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BralaRa", "secure-storage.json");

        public static Task<string> GetAsync(string key)
        {
            CheckKey(key);
            lock (Gate)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            CheckKey(key);
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            CheckKey(key);
            lock (Gate)
            {
                var values = Load();
                if (!values.Remove(key)) return false;
                Save(values);
                return true;
            }
        }

        public static void RemoveAll()
        {
            lock (Gate) Save(new Dictionary<string, string>());
        }

        static void CheckKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
        }

        // The app may change JsonConvert.DefaultSettings; a plain serializer keeps the file format fixed.
        static Dictionary<string, string> Load()
        {
            var path = StoragePath;
            if (!File.Exists(path)) return new Dictionary<string, string>();
            using (var reader = new JsonTextReader(new StreamReader(path)))
                return JsonSerializer.Create().Deserialize<Dictionary<string, string>>(reader) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            var path = StoragePath;
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            using (var writer = new StreamWriter(path))
                JsonSerializer.Create(new JsonSerializerSettings { Formatting = Formatting.Indented }).Serialize(writer, values);
        }
    }
}
