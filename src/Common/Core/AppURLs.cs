using System;

namespace BralaRa.Common.Core
{
    /// <summary>
    /// Base URL of the cloud API for the selected environment. The environment variable
    /// BRALARA_API_URL, when set, is used instead.
    /// </summary>
    public class AppURLs
    {
        public static string BASEURL { get; set; }

        public string SetBaseUrl(GlobalVariables.Environments environment)
        {
            var configured = Environment.GetEnvironmentVariable("BRALARA_API_URL");
            if (!string.IsNullOrEmpty(configured))
            {
                return configured.EndsWith("/") ? configured : configured + "/";
            }
            switch (environment)
            {
                case GlobalVariables.Environments.PROD:
                    return "https://api.bralara.invalid/";
                default:
                    throw new ArgumentOutOfRangeException(nameof(environment));
            }
        }
    }
}
