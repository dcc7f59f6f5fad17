/*
 * A caption over a multi-line editor, exposed as four bindable properties that the inner layout
 * reads. The inner layout's context is this view. EditorText binds TwoWay by default, so typed
 * text flows back to the page's property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A caption over a multi-line editor.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelEditorView : ContentView
    {
        public LabelEditorView()
        {
            InitializeComponent();
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LabelEditorView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>
        /// TwoWay by default, so the page's bound string follows the editor as the user types.
        /// </summary>
        public static readonly BindableProperty EditorTextProperty =
            BindableProperty.Create(nameof(EditorText), typeof(string), typeof(LabelEditorView), string.Empty, BindingMode.TwoWay);
        public string EditorText { get => (string)GetValue(EditorTextProperty); set => SetValue(EditorTextProperty, value); }

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(LabelEditorView), string.Empty);
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        /// <summary>
        /// The default int.MaxValue puts no practical cap on the text until a page sets a value
        /// such as 250.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(LabelEditorView), int.MaxValue);
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
    }
}
