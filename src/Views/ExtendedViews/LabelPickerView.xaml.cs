using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A caption (Text, with a mark such as the mandatory icon) over a picker whose prompt is
    /// Title. Items show through ItemDisplayBinding, else through DisplayMemberPath; text items
    /// always show as themselves (CompareParameterHistoricalDataPage gives a display binding to
    /// a list of strings, which would otherwise show every item empty).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelPickerView : ContentView
    {
        BindingBase _itemDisplayBinding;

        public LabelPickerView()
        {
            InitializeComponent();
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LabelPickerView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LabelPickerView), string.Empty);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public static readonly BindableProperty LeftImageProperty =
            BindableProperty.Create(nameof(LeftImage), typeof(ImageSource), typeof(LabelPickerView));
        public ImageSource LeftImage { get => (ImageSource)GetValue(LeftImageProperty); set => SetValue(LeftImageProperty, value); }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(LabelPickerView),
                propertyChanged: (b, o, n) => ((LabelPickerView)b).UpdateItemDisplay());
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(LabelPickerView), null, BindingMode.TwoWay);
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(LabelPickerView),
                propertyChanged: (b, o, n) => ((LabelPickerView)b).UpdateItemDisplay());
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }

        /// <summary>
        /// A plain property, as on Picker, so the XAML's {Binding ...} is kept as the per-item
        /// display binding instead of being bound to the page.
        /// </summary>
        public BindingBase ItemDisplayBinding
        {
            get => _itemDisplayBinding;
            set { _itemDisplayBinding = value; UpdateItemDisplay(); }
        }

        void UpdateItemDisplay()
        {
            BindingBase display = null;
            if (!(ItemsSource is IEnumerable<string>) && !(ItemsSource?.Cast<object>().FirstOrDefault() is string))
                display = ItemDisplayBinding ?? (string.IsNullOrEmpty(DisplayMemberPath) ? null : new Binding(DisplayMemberPath));
            if (picker.ItemDisplayBinding != display)
                picker.ItemDisplayBinding = display;
        }
    }
}
