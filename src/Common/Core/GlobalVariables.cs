using System.Collections.Generic;

namespace BralaRa.Common.Core
{
    /// <summary>
    /// App-wide values: the environments, the current language, the notification launch flag and
    /// the ids of the language resource files.
    /// </summary>
    public static class GlobalVariables
    {
        public enum Environments
        {
            PROD
        }

        public static string currentLanguage = "en_US";

        /// <summary>
        /// Set by the platform when the app is launched from a tapped reminder notification.
        /// </summary>
        public static bool IsNotify;

        /// <summary>
        /// Base names of the language resource files, Resources/Languages/{language}/{id}.json.
        /// </summary>
        public static class LanguageResourceIds
        {
            public const string MENUMODULE = "menumodule";
            public const string LOGBOOKDATA = "logbookdata";
            public const string LOGBOOKCODES = "logbookcodes";
            public const string SENSORSUBMODULE = "sensorsubmodule";
            public const string DASHBOARDMODULE = "dashboardmodule";
            public const string SENSORMODULE = "sensormodule";
            public const string SUGGESTEDMAINTENANCEMODULE = "suggestedmaintenancemodule";
        }

        public static IEnumerable<string> ListOfLanguages()
        {
            return new[] { "en_US" };
        }

        public static IEnumerable<string> ListOfLanguageResourcesIds()
        {
            return new[]
            {
                LanguageResourceIds.MENUMODULE, LanguageResourceIds.LOGBOOKDATA, LanguageResourceIds.LOGBOOKCODES,
                LanguageResourceIds.SENSORSUBMODULE, LanguageResourceIds.DASHBOARDMODULE, LanguageResourceIds.SENSORMODULE,
                LanguageResourceIds.SUGGESTEDMAINTENANCEMODULE
            };
        }
    }
}
