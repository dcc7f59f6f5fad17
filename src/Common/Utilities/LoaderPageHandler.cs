/*
 * Shows and hides the UserDialogs loading overlay through one shared instance. The owner argument
 * is not used.
 */
using Acr.UserDialogs;

namespace BralaRa.Common.Utilities
{
    /// <summary>
    /// Shows and hides the loading indicator.
    /// </summary>
    public class LoaderPageHandler
    {
        public static LoaderPageHandler Instance { get; } = new LoaderPageHandler();

        public void StartLoader(string loaderText = "", object owner = null, string detailText = "")
        {
            // The detail text, when given, follows the main text after a space: "Loading" with
            // "plants" shows "Loading plants".
            UserDialogs.Instance.ShowLoading(string.IsNullOrEmpty(detailText) ? loaderText : loaderText + " " + detailText);
        }

        public void StopLoader()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
