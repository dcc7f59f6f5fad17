using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A secondary (cancel/delete) and a primary (save/send) button side by side. The commands
    /// are run from the Clicked handlers rather than bound to Button.Command: EnablePrimaryButton
    /// alone decides whether the primary button acts (and greys it out when false), and the
    /// command runs whatever its CanExecute answers. The add pages' save commands answer
    /// CanExecute with EnableSaveButton, which also drives the button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomTwoButtonsView : ContentView
    {
        public BottomTwoButtonsView()
        {
            InitializeComponent();
            Content.BindingContext = this;
        }

        public static readonly BindableProperty PrimaryButtonTextProperty =
            BindableProperty.Create(nameof(PrimaryButtonText), typeof(string), typeof(BottomTwoButtonsView), string.Empty);
        public string PrimaryButtonText { get => (string)GetValue(PrimaryButtonTextProperty); set => SetValue(PrimaryButtonTextProperty, value); }

        public static readonly BindableProperty SecondaryButtonTextProperty =
            BindableProperty.Create(nameof(SecondaryButtonText), typeof(string), typeof(BottomTwoButtonsView), string.Empty);
        public string SecondaryButtonText { get => (string)GetValue(SecondaryButtonTextProperty); set => SetValue(SecondaryButtonTextProperty, value); }

        public static readonly BindableProperty PrimaryButtonCommandProperty =
            BindableProperty.Create(nameof(PrimaryButtonCommand), typeof(ICommand), typeof(BottomTwoButtonsView));
        public ICommand PrimaryButtonCommand { get => (ICommand)GetValue(PrimaryButtonCommandProperty); set => SetValue(PrimaryButtonCommandProperty, value); }

        public static readonly BindableProperty SecondaryButtonCommandProperty =
            BindableProperty.Create(nameof(SecondaryButtonCommand), typeof(ICommand), typeof(BottomTwoButtonsView));
        public ICommand SecondaryButtonCommand { get => (ICommand)GetValue(SecondaryButtonCommandProperty); set => SetValue(SecondaryButtonCommandProperty, value); }

        public static readonly BindableProperty EnablePrimaryButtonProperty =
            BindableProperty.Create(nameof(EnablePrimaryButton), typeof(bool), typeof(BottomTwoButtonsView), true);
        public bool EnablePrimaryButton { get => (bool)GetValue(EnablePrimaryButtonProperty); set => SetValue(EnablePrimaryButtonProperty, value); }

        public static readonly BindableProperty IsSecondaryButtonVisibleProperty =
            BindableProperty.Create(nameof(IsSecondaryButtonVisible), typeof(bool), typeof(BottomTwoButtonsView), true);
        public bool IsSecondaryButtonVisible { get => (bool)GetValue(IsSecondaryButtonVisibleProperty); set => SetValue(IsSecondaryButtonVisibleProperty, value); }

        /// <summary>
        /// Replaces the secondary button's default outline style; null restores it.
        /// </summary>
        public static readonly BindableProperty StyleForSecondaryButtonProperty =
            BindableProperty.Create(nameof(StyleForSecondaryButton), typeof(Style), typeof(BottomTwoButtonsView),
                propertyChanged: (b, o, n) =>
                {
                    var view = (BottomTwoButtonsView)b;
                    view.secondaryButton.Style = (Style)n ?? (Style)view.Resources["DefaultSecondaryButtonStyle"];
                });
        public Style StyleForSecondaryButton { get => (Style)GetValue(StyleForSecondaryButtonProperty); set => SetValue(StyleForSecondaryButtonProperty, value); }

        void OnPrimaryButtonClicked(object sender, EventArgs e)
        {
            if (EnablePrimaryButton)
                PrimaryButtonCommand?.Execute(null);
        }

        void OnSecondaryButtonClicked(object sender, EventArgs e)
        {
            SecondaryButtonCommand?.Execute(null);
        }
    }
}
