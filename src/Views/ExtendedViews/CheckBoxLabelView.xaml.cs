/*
 * A check box with a caption. Its inner layout binds to this view's Title and IsChecked, while the
 * view itself keeps the page's binding context, so a caption tap that flips IsChecked is pushed
 * out through the view's default TwoWay binding.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A check box with its caption; tapping the caption toggles the box as well.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxLabelView : ContentView
    {
        public CheckBoxLabelView()
        {
            InitializeComponent();
            // Only the inner layout reads this view. A binding the page sets on the view, such as
            // IsChecked="{Binding ...}", still resolves against the page.
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(CheckBoxLabelView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBoxLabelView), false, BindingMode.TwoWay);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        void OnTitleTapped(object sender, EventArgs e)
        {
            // A disabled view ignores caption taps. An enabled one inverts IsChecked, so a checked
            // box becomes unchecked, and the TwoWay default writes the new value back to the page.
            if (IsEnabled)
                IsChecked = !IsChecked;
        }
    }
}
