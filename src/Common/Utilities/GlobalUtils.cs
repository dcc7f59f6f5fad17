using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using static BralaRa.Common.Core.GlobalVariables;

namespace BralaRa.Common.Utilities
{
    /// <summary>
    /// Translation from the language resource files and the short messages shown to the user.
    /// </summary>
    public class GlobalUtils
    {
        public static GlobalUtils Instance { get; } = new GlobalUtils();

        private readonly Dictionary<string, Tuple<DateTime, JObject>> _resources = new Dictionary<string, Tuple<DateTime, JObject>>();

        /// <summary>
        /// The text of a key in the current language: from the copied (or downloaded) file, else
        /// from the embedded file, else the key itself.
        /// </summary>
        public string TranslateKeyText(string key, string resourceId)
        {
            return FindToken(key, resourceId)?.ToString() ?? key;
        }

        public string TranslateKeyTitleForLogbook(string key, string resourceId)
        {
            var token = FindToken(key, resourceId);
            if (token != null)
            {
                return token.ToString();
            }
            var dot = key?.LastIndexOf('.') ?? -1;
            return dot > 0 ? key.Substring(0, dot) : key;
        }

        /// <summary>
        /// The description lines of a logbook code as JSON array text, or null when the code is unknown.
        /// </summary>
        public string TranslateKeyDescriptionForLogbook(string key, string resourceId)
        {
            var token = FindToken(key, resourceId);
            if (token == null)
            {
                return null;
            }
            return token.Type == JTokenType.Array ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(new[] { token.ToString() });
        }

        public void ShowSnackBarMessage(string message, int timer)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(timer));
        }

        public void ShowOnlineMessage(string message, int timer)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(timer));
        }

        public void ShowOfflineMessage(string message, int timer)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(timer));
        }

        public void ShowExceptionMessage(string message, int timer)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(timer));
        }

        private JToken FindToken(string key, string resourceId)
        {
            try
            {
                if (key == null)
                {
                    return null;
                }
                var resource = LoadResource(resourceId);
                return resource?[key] ?? resource?.SelectToken(key, false);
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception);
                return null;
            }
        }

        private JObject LoadResource(string resourceId)
        {
            var language = string.IsNullOrEmpty(currentLanguage) ? "en_US" : currentLanguage;
            var relativePath = $"Resources/Languages/{language}/{resourceId}.json";
            var localPath = App.GetLocalFileDirectory(relativePath);
            var stamp = File.Exists(localPath) ? File.GetLastWriteTimeUtc(localPath) : DateTime.MinValue;
            lock (_resources)
            {
                if (_resources.TryGetValue(localPath, out var cached) && cached.Item1 == stamp)
                {
                    return cached.Item2;
                }
                string json = null;
                if (stamp != DateTime.MinValue)
                {
                    json = File.ReadAllText(localPath);
                }
                else
                {
                    var assembly = typeof(GlobalUtils).GetTypeInfo().Assembly;
                    using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + relativePath.Replace('/', '.')))
                    {
                        if (stream != null)
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                json = reader.ReadToEnd();
                            }
                        }
                    }
                }
                var resource = string.IsNullOrEmpty(json) ? null : JObject.Parse(json);
                _resources[localPath] = Tuple.Create(stamp, resource);
                return resource;
            }
        }
    }
}
