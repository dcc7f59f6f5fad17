using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomControls
{
    /// <summary>
    /// A caption over a time picker. Time is text in the "hh:mm tt" form both ways (the view
    /// models ParseExact it with "h:mm tt"): setting it moves the picker, and a time picked by
    /// the user is written back in that form.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelTimePickerView : ContentView
    {
        public const string TimeFormat = "hh:mm tt";
        static readonly string[] ReadFormats = { "hh:mm tt", "h:mm tt" };

        // True while this view moves the picker itself, so only the user's picks are written back.
        bool _updatingPicker;

        public LabelTimePickerView()
        {
            InitializeComponent();
            Content.BindingContext = this;
            timePicker.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName && !_updatingPicker)
                    Time = DateTime.Today.Add(timePicker.Time).ToString(TimeFormat, CultureInfo.InvariantCulture);
            };
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LabelTimePickerView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty TimeProperty =
            BindableProperty.Create(nameof(Time), typeof(string), typeof(LabelTimePickerView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((LabelTimePickerView)b).ShowTime((string)n));
        public string Time { get => (string)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }

        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(LabelTimePickerView));
        public ImageSource RightImage { get => (ImageSource)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }

        void ShowTime(string text)
        {
            if (!DateTime.TryParseExact(text, ReadFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time)
                && !DateTime.TryParseExact(text, ReadFormats, CultureInfo.CurrentCulture, DateTimeStyles.None, out time))
                return;
            _updatingPicker = true;
            timePicker.Time = time.TimeOfDay;
            _updatingPicker = false;
        }
    }
}
