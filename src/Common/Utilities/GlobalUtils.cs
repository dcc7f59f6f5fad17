/*
 * Translates keys through per-language JSON files, looked up in the current language on every call
 * and cached per path together with the stamp each was read with. FindToken tries the copied file
 * under the app's local directory first, then the embedded resource, and treats any read or parse
 * error as "not found". The three Translate methods differ only in what they return when neither
 * file has the key. The four message methods all show the same toast.
 */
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

        /// <summary>
        /// Keyed by full path. Each entry holds the stamp the file was read with and its parsed
        /// object, which is null for an absent or empty file.
        /// </summary>
        private readonly Dictionary<string, Tuple<DateTime, JObject>> _resources = new Dictionary<string, Tuple<DateTime, JObject>>();

        /// <summary>
        /// The text of a key in the current language: from the copied (or downloaded) file, else
        /// from the embedded file, else the key itself.
        /// </summary>
        public string TranslateKeyText(string key, string resourceId)
        {
            return FindToken(key, resourceId)?.ToString() ?? key;
        }

        /// <summary>
        /// When the key is missing, the title falls back to the key up to its last dot:
        /// "E101.Title" gives "E101". A key with no dot, or with its only dot first, is returned
        /// whole, and a null key gives null.
        /// </summary>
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
            // An array comes back as compact JSON text, and any other value is wrapped as a
            // one-element array of its text: "Clean probe" gives ["Clean probe"].
            return token.Type == JTokenType.Array ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(new[] { token.ToString() });
        }

        /// <summary>
        /// timer is in seconds.
        /// </summary>
        public void ShowSnackBarMessage(string message, int timer)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(timer));
        }

        public void ShowOnlineMessage(string message, int timer)
        {
            ShowSnackBarMessage(message, timer);
        }

        public void ShowOfflineMessage(string message, int timer)
        {
            ShowSnackBarMessage(message, timer);
        }

        public void ShowExceptionMessage(string message, int timer)
        {
            ShowSnackBarMessage(message, timer);
        }

        private JToken FindToken(string key, string resourceId)
        {
            try
            {
                if (key == null)
                {
                    return null;
                }
                // A key missing from the copied file (written by an older version) is looked up in
                // the embedded one.
                return Find(LoadResource(resourceId, true), key) ?? Find(LoadResource(resourceId, false), key);
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception);
                // A parse failure throws before the cache is written, so a malformed file is read
                // again on the next lookup.
                return null;
            }
        }

        private static JToken Find(JObject resource, string key)
        {
            // The whole key is tried as a property name first, so a key containing dots can match
            // directly. Only then is it read as a path, so "Group.Code" can reach a nested object.
            return resource?[key] ?? resource?.SelectToken(key, false);
        }

        private JObject LoadResource(string resourceId, bool local)
        {
            var language = string.IsNullOrEmpty(currentLanguage) ? "en_US" : currentLanguage;
            var relativePath = $"Resources/Languages/{language}/{resourceId}.json";
            var path = local ? App.GetLocalFileDirectory(relativePath) : relativePath;
            // A local file's last write time makes a rewritten file be parsed again. MinValue
            // marks an absent file, whose cached null lasts until the file appears. Embedded
            // resources never change, so MaxValue keeps their first read.
            var stamp = !local ? DateTime.MaxValue : File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            // The lock covers the whole read and parse, so one lookup at a time fills the shared
            // cache.
            lock (_resources)
            {
                if (_resources.TryGetValue(path, out var cached) && cached.Item1 == stamp)
                {
                    return cached.Item2;
                }
                string json = null;
                if (local && stamp != DateTime.MinValue)
                {
                    json = File.ReadAllText(path);
                }
                else if (!local)
                {
                    var assembly = typeof(GlobalUtils).GetTypeInfo().Assembly;
                    // The resource name is the assembly name plus the relative path with slashes
                    // turned into dots, for example
                    // AssemblyName.Resources.Languages.en_US.menumodule.json. A missing resource
                    // leaves json null.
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
                // A null result is cached as well, so an absent file is not looked for again until
                // its stamp changes.
                _resources[path] = Tuple.Create(stamp, resource);
                return resource;
            }
        }
    }
}
