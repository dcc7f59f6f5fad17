/*
 * Gives XAML translated text by taking the key and resource id from the markup and passing them to
 * GlobalUtils.TranslateKeyText, so an unknown key shows as the key itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Common.Utilities
{
    /// <summary>
    /// XAML text from the language files: {i18n:Translate Text=KEY, ResourceId=id},
    /// {i18n:Translate KEY, ResourceId=id} or {i18n:Translate id:KEY}.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ResourceId { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            var key = Text;
            var resourceId = ResourceId;
            // The prefix form is read only when ResourceId is unset. It splits at the first colon,
            // so "menumodule:Menu.Title" gives resource "menumodule" and key "Menu.Title", and any
            // later colons stay in the key.
            if (string.IsNullOrEmpty(resourceId) && key != null && key.Contains(":"))
            {
                resourceId = key.Substring(0, key.IndexOf(':'));
                key = key.Substring(key.IndexOf(':') + 1);
            }
            return GlobalUtils.Instance.TranslateKeyText(key, resourceId);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
