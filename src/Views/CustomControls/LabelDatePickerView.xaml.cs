using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomControls
{
    /// <summary>
    /// A caption over a date picker. Date is text in the "dd-MMM-yyyy" form both ways (the view
    /// models ParseExact it): setting it moves the picker, and a date picked by the user is
    /// written back in that form. MinimumDate and MaximumDate bound the picker by day.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelDatePickerView : ContentView
    {
        public const string DateFormat = "dd-MMM-yyyy";

        // True while this view moves the picker itself, so only the user's picks and the dates
        // the picker clamps to a new range are written back to Date.
        bool _updatingPicker;

        public LabelDatePickerView()
        {
            InitializeComponent();
            Content.BindingContext = this;
            datePicker.DateSelected += (s, e) =>
            {
                if (!_updatingPicker)
                    Date = e.NewDate.ToString(DateFormat, CultureInfo.InvariantCulture);
            };
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LabelDatePickerView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(string), typeof(LabelDatePickerView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((LabelDatePickerView)b).ShowDate((string)n));
        public string Date { get => (string)GetValue(DateProperty); set => SetValue(DateProperty, value); }

        public static readonly BindableProperty MinimumDateProperty =
            BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(LabelDatePickerView), new DateTime(1900, 1, 1),
                propertyChanged: (b, o, n) => ((LabelDatePickerView)b).ApplyRange());
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }

        public static readonly BindableProperty MaximumDateProperty =
            BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(LabelDatePickerView), new DateTime(2100, 12, 31),
                propertyChanged: (b, o, n) => ((LabelDatePickerView)b).ApplyRange());
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }

        public static readonly BindableProperty CalendarIconProperty =
            BindableProperty.Create(nameof(CalendarIcon), typeof(ImageSource), typeof(LabelDatePickerView));
        public ImageSource CalendarIcon { get => (ImageSource)GetValue(CalendarIconProperty); set => SetValue(CalendarIconProperty, value); }

        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(LabelDatePickerView));
        public ImageSource RightImage { get => (ImageSource)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }

        void ShowDate(string text)
        {
            if (!DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                && !DateTime.TryParseExact(text, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return;
            _updatingPicker = true;
            datePicker.Date = date;
            _updatingPicker = false;
        }

        /// <summary>
        /// DatePicker rejects a minimum above its maximum, so the bound that keeps the range valid
        /// is set first. Times of day are dropped (the page passes DateTime.Now).
        /// </summary>
        void ApplyRange()
        {
            DateTime min = MinimumDate.Date;
            DateTime max = MaximumDate.Date < min ? min : MaximumDate.Date;
            _updatingPicker = true;
            if (min > datePicker.MaximumDate)
            {
                datePicker.MaximumDate = max;
                datePicker.MinimumDate = min;
            }
            else
            {
                datePicker.MinimumDate = min;
                datePicker.MaximumDate = max;
            }
            _updatingPicker = false;
            if (DateTime.TryParseExact(Date, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) && date != datePicker.Date)
            {
                Date = datePicker.Date.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }
    }
}
