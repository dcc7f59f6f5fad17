/*
 * A captioned picker whose code-behind is bindable properties plus one hook. Changing
 * DisplayMemberPath rewrites the inner picker's display binding directly, because
 * Picker.ItemDisplayBinding is a plain property rather than a bindable one. SelectedItem binds
 * TwoWay by default, so the page's property follows what the user picks. The inner content binds
 * to this view, which leaves the page's own bindings on the view in the page's context.
 */
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A caption (with a mark such as the mandatory icon) over a picker whose prompt is
    /// PickerValue; items show through DisplayMemberPath.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntervalPickerView : ContentView
    {
        public IntervalPickerView()
        {
            InitializeComponent();
            // The inner picker and caption read this view's properties. The view's own
            // BindingContext stays inherited from the page.
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(IntervalPickerView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty PickerValueProperty =
            BindableProperty.Create(nameof(PickerValue), typeof(string), typeof(IntervalPickerView), string.Empty);
        public string PickerValue { get => (string)GetValue(PickerValueProperty); set => SetValue(PickerValueProperty, value); }

        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(IntervalPickerView));
        public ImageSource RightImage { get => (ImageSource)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }

        /// <summary>
        /// Takes an IList to match Picker.ItemsSource; the code-behind does not hand it on itself.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(IntervalPickerView));
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        /// <summary>
        /// TwoWay by default, so a choice made in the picker reaches the page's bound property
        /// without Mode being set in the page's XAML.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(IntervalPickerView), null, BindingMode.TwoWay);
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>
        /// Each change builds a fresh per-item binding; for example "Name" becomes new
        /// Binding("Name"), evaluated against each item. A null or empty path clears the binding,
        /// and the picker then shows each item through its ToString.
        /// </summary>
        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(IntervalPickerView),
                propertyChanged: (b, o, n) => ((IntervalPickerView)b).picker.ItemDisplayBinding =
                    string.IsNullOrEmpty((string)n) ? null : new Binding((string)n));
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
    }
}
