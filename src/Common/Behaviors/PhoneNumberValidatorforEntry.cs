/*
 * Performs the same 7-to-15-digit phone check as the LabelEntryView version, but attaches directly
 * to a plain Entry, with no grid lookup. Attaching subscribes to TextChanged and detaching
 * unsubscribes. On each non-empty change the read-only IsValid property is recomputed and the text
 * is coloured red or default; clearing the field sets IsValid to false and leaves the colour
 * unchanged.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace BralaRa.Common.Behaviors
{
    public class PhoneNumberValidatorforEntry : Behavior<Entry>
    {
        /// <summary>
        /// Digits only, 7 to 15 of them: "12345678" matches, while "123-4567" fails on the hyphen.
        /// </summary>
        private const string phoneNumberRegex = @"^[0-9]{7,15}$";

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool),
            typeof(PhoneNumberValidatorBehavior), false);

        public PhoneNumberValidatorforEntry()
        {

        }
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            // The handler is attached to the Entry the behavior is added to, so the same Entry
            // must later be passed to OnDetachingFrom.
            entry.TextChanged += HandleTextChanged;
            base.OnAttachedTo(entry);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty field is not valid; its text colour is left as it was.
            if (!String.IsNullOrEmpty(e.NewTextValue))
            {
                var entry = (Entry)sender;
                IsValid = IsValidPhoneNumber(entry.Text);
                // Turns red while the text fails the check and returns to Default once it passes.
                entry.TextColor = IsValid ? Color.Default : Color.Red;
            }
            else
            {
                IsValid = false;
            }
        }

        bool IsValidPhoneNumber(string strIn)
        {
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Return true if strIn is in valid phone number format.
            try
            {
                // Bounded to 250 ms; a timeout yields false.
                return Regex.IsMatch(strIn, phoneNumberRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            // Without this unsubscription the Entry would keep calling this behavior after it is
            // removed.
            entry.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(entry);
        }
    }
}
