/*
 * Checks that the text in a LabelEntryView's inner Entry is a plain run of digits of phone-number
 * length. The result is published through a read-only bindable IsValid property, and failing text
 * is coloured red. Attaching hooks the Entry's TextChanged event and detaching unhooks it; every
 * non-empty change recomputes IsValid and the colour, and an empty field just sets IsValid to
 * false.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using BralaRa.Views.ExtendedViews;

namespace BralaRa.Common.Behaviors
{
    public class PhoneNumberValidatorBehavior : Behavior<LabelEntryView>
    {
        /// <summary>
        /// Accepts seven to fifteen ASCII digits and nothing else: "5551234" passes, while "+44 20
        /// 7946" or any 16-digit string fails. IgnoreCase has no effect on digits.
        /// </summary>
        private const string phoneNumberRegex = @"^[0-9]{7,15}$";

        /// <summary>
        /// The key stays private, so IsValid can be set only from inside this behavior and starts
        /// as false.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool),
            typeof(PhoneNumberValidatorBehavior), false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(LabelEntryView bindable)
        {
            var grid = bindable.Content as Grid;
            // The view's Content must be a Grid with the Entry at child index 2, or a null cast
            // makes the subscription throw.
            Entry entry = grid.Children[2] as Entry;
            entry.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty field is not valid; its text colour is left as it was.
            if (!String.IsNullOrEmpty(e.NewTextValue))
            {
                var entry = (Entry)sender;
                IsValid = IsValidPhoneNumber(entry.Text);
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
                // A match that exceeds 250 ms is treated as invalid rather than raising
                // RegexMatchTimeoutException.
                return Regex.IsMatch(strIn, phoneNumberRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        protected override void OnDetachingFrom(LabelEntryView bindable)
        {
            var grid = bindable.Content as Grid;
            // Looks up the same child as OnAttachedTo so the exact subscribed Entry loses the
            // handler.
            Entry entry = grid.Children[2] as Entry;
            entry.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
