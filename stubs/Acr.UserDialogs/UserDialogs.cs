// Stand-in for Acr.UserDialogs: loading indicator and toasts are reported to the host through UserDialogs.Shown.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        void Toast(string message, TimeSpan? dismissTimer = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();

        /// <summary>Host hook: (kind, text) with kind "loading", "hide" or "toast".</summary>
        public static event Action<string, string> Shown;

        internal static void Raise(string kind, string text) => Shown?.Invoke(kind, text);
    }

    public class UserDialogsImpl : IUserDialogs
    {
        /// <summary>The text of the loading indicator; null while none is shown.</summary>
        public string LoadingText { get; private set; }

        public void ShowLoading(string title = null)
        {
            LoadingText = title ?? string.Empty;
            UserDialogs.Raise("loading", LoadingText);
        }

        public void HideLoading()
        {
            var text = LoadingText;
            LoadingText = null;
            UserDialogs.Raise("hide", text);
        }

        public void Toast(string message, TimeSpan? dismissTimer = null) => UserDialogs.Raise("toast", message);
    }
}
