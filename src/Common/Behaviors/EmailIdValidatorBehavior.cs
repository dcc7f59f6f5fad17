/*
 * Checks that the text typed into a LabelEntryView's inner Entry looks like an email address. The
 * result is exposed through a read-only bindable IsValid property, and non-matching text is turned
 * red. Attaching subscribes to the Entry's TextChanged event and detaching unsubscribes. Each
 * non-empty change runs the pattern check and then updates both IsValid and the text colour.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using BralaRa.Views.ExtendedViews;

namespace BralaRa.Common.Behaviors
{
    public class EmailIdValidatorBehavior : Behavior<LabelEntryView>
    {
        private const string emailIdRegex = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";

        /// <summary>
        /// Only this class holds the key, so only it can set IsValid; bindings see false until the
        /// first text change.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool),
            typeof(EmailIdValidatorBehavior), false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(LabelEntryView bindable)
        {
            var grid = bindable.Content as Grid;
            // Requires Content to be a Grid whose child at index 2 is the Entry; otherwise grid or
            // entry is null and the next line throws NullReferenceException.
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
                IsValid = IsValidUserId(entry.Text);
                // Red marks a mismatch, and Default restores the normal colour once the text
                // matches again.
                entry.TextColor = IsValid ? Color.Default : Color.Red;
            }
            else
            {
                IsValid = false;
            }
        }

        bool IsValidUserId(string strIn)
        {
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Return true if strIn is in valid userId format.
            try
            {
                // The 250 ms limit bounds match time, and a timeout counts as invalid instead of
                // propagating.
                return Regex.IsMatch(strIn,emailIdRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        protected override void OnDetachingFrom(LabelEntryView bindable)
        {
            var grid = bindable.Content as Grid;
            // Finds the Entry the same way as OnAttachedTo, so the handler is removed from the
            // instance it was added to.
            Entry entry = grid.Children[2] as Entry;
            entry.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
