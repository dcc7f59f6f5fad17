/*
 * A bottom bar of three options. The left one is handled in code, while the centre and right ones
 * are bindable image, text and command triples passed through to the XAML. The inner content binds
 * to this view, so a page can fill the options with bindings resolved in its own context. Only the
 * Dashboard tap reaches code, where it navigates through the static App.PrismNavigation.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// The bottom "jump to" bar: a fixed Dashboard option at the left, then a centre and a right
    /// option set by the page (image, text, command).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JumpToSectionView : ContentView
    {
        public JumpToSectionView()
        {
            InitializeComponent();
            // Points the inner layout at this view's option properties; bindings the page sets on
            // the view still use the page's context.
            Content.BindingContext = this;
        }

        /// <summary>
        /// The option images and commands have no default and start null. The option label texts
        /// start as empty strings.
        /// </summary>
        public static readonly BindableProperty CenterOptionImageProperty =
            BindableProperty.Create(nameof(CenterOptionImage), typeof(ImageSource), typeof(JumpToSectionView));
        public ImageSource CenterOptionImage { get => (ImageSource)GetValue(CenterOptionImageProperty); set => SetValue(CenterOptionImageProperty, value); }

        public static readonly BindableProperty CenterOptionLabelTextProperty =
            BindableProperty.Create(nameof(CenterOptionLabelText), typeof(string), typeof(JumpToSectionView), string.Empty);
        public string CenterOptionLabelText { get => (string)GetValue(CenterOptionLabelTextProperty); set => SetValue(CenterOptionLabelTextProperty, value); }

        public static readonly BindableProperty CenterOptionCommandProperty =
            BindableProperty.Create(nameof(CenterOptionCommand), typeof(ICommand), typeof(JumpToSectionView));
        public ICommand CenterOptionCommand { get => (ICommand)GetValue(CenterOptionCommandProperty); set => SetValue(CenterOptionCommandProperty, value); }

        public static readonly BindableProperty RightOptionImageProperty =
            BindableProperty.Create(nameof(RightOptionImage), typeof(ImageSource), typeof(JumpToSectionView));
        public ImageSource RightOptionImage { get => (ImageSource)GetValue(RightOptionImageProperty); set => SetValue(RightOptionImageProperty, value); }

        public static readonly BindableProperty RightOptionLabelTextProperty =
            BindableProperty.Create(nameof(RightOptionLabelText), typeof(string), typeof(JumpToSectionView), string.Empty);
        public string RightOptionLabelText { get => (string)GetValue(RightOptionLabelTextProperty); set => SetValue(RightOptionLabelTextProperty, value); }

        public static readonly BindableProperty RightOptionCommandProperty =
            BindableProperty.Create(nameof(RightOptionCommand), typeof(ICommand), typeof(JumpToSectionView));
        public ICommand RightOptionCommand { get => (ICommand)GetValue(RightOptionCommandProperty); set => SetValue(RightOptionCommandProperty, value); }

        /// <summary>
        /// Back to the live data dashboard, as an absolute navigation that drops the sensor pages
        /// (the same target as ReminderNotificationPage's Dashboard option).
        /// </summary>
        async void OnDashboardTapped(object sender, EventArgs e)
        {
            // A tap that arrives while App.PrismNavigation is still null is ignored rather than
            // queued. The leading slash makes the path absolute, so the stack is rebuilt from
            // BralaRaMasterDetailPage down to LiveDataPage instead of pushing onto the current
            // page.
            if (App.PrismNavigation != null)
                await App.PrismNavigation.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LiveDataPage");
        }
    }
}
