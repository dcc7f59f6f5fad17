using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.Views.ExtendedViews
{
    /// <inheritdoc cref="Frame" />
    public partial class RadioButtonLabelView : Frame
    {
        /// <summary>
        ///     Identifies the <see cref="Title" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(RadioButtonLabelView), string.Empty,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="PrimaryOptionText" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty PrimaryOptionTextProperty =
            BindableProperty.Create("PrimaryOptionText", typeof(string), typeof(RadioButtonLabelView), string.Empty,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="SecondaryOptionText" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty SecondaryOptionTextProperty =
            BindableProperty.Create("SecondaryOptionText", typeof(string), typeof(RadioButtonLabelView), string.Empty,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="PrimaryOptionImageSource" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty PrimaryOptionImageSourceProperty =
            BindableProperty.Create("PrimaryOptionImageSource", typeof(ImageSource), typeof(RadioButtonLabelView), null,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="SecondaryOptionImageSource" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty SecondaryOptionImageSourceProperty =
            BindableProperty.Create("SecondaryOptionImageSource", typeof(ImageSource), typeof(RadioButtonLabelView),
                null,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="SecondaryOptionCommand" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty SecondaryOptionCommandProperty =
            BindableProperty.Create("SecondaryOptionCommand", typeof(ICommand), typeof(RadioButtonLabelView), null,
                BindingMode.TwoWay);

        /// <summary>
        ///     Identifies the <see cref="PrimaryOptionCommand" /> BindableProperty
        /// </summary>
        public static readonly BindableProperty PrimaryOptionCommandProperty =
            BindableProperty.Create("PrimaryOptionCommand", typeof(ICommand), typeof(RadioButtonLabelView), null,
                BindingMode.TwoWay);

        /// <summary>
        ///     Flag when <see cref="PrimaryOptionText" /> is selected
        /// </summary>
        public bool PrimaryOptionSelected { get; set; }

        /// <summary>
        ///     Flag when <see cref="SecondaryOptionText" /> is selected
        /// </summary>
        public bool SecondaryOptionSelected { get; set; }


        /// <inheritdoc />
        public RadioButtonLabelView()
        {
            // Builds the grid from the XAML and assigns it to Content.
            InitializeComponent();
            // Binds the inner grid, not the frame, to this control, so the XAML's {Binding Title}
            // and the like read this control's own properties. The frame keeps the binding context
            // it inherits from the page, so a caller can still bind Title, the option texts,
            // images and commands to its own view model. This must run after InitializeComponent,
            // since Content is only set there.
            Content.BindingContext = this;
        }

        /// <summary>
        ///     gets or sets <see cref="Title" /> BindableProperty
        /// </summary>
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>
        ///     gets or sets <see cref="PrimaryOptionText" /> BindableProperty
        /// </summary>
        public string PrimaryOptionText { get => (string)GetValue(PrimaryOptionTextProperty); set => SetValue(PrimaryOptionTextProperty, value); }

        /// <summary>
        ///     gets or sets <see cref="SecondaryOptionText" /> BindableProperty
        /// </summary>
        public string SecondaryOptionText { get => (string)GetValue(SecondaryOptionTextProperty); set => SetValue(SecondaryOptionTextProperty, value); }

        /// <summary>
        ///     gets or sets <see cref="PrimaryOptionImageSource" /> BindableProperty
        /// </summary>
        public ImageSource PrimaryOptionImageSource
        {
            // The default is null, so the image stays empty until a source is set. The "as" cast
            // also yields null rather than throwing if the stored value is not an ImageSource.
            get => GetValue(PrimaryOptionImageSourceProperty) as ImageSource;
            // Assigning null clears the primary option's icon.
            set => SetValue(PrimaryOptionImageSourceProperty, value);
        }

        /// <summary>
        ///     gets or sets <see cref="SecondaryOptionImageSource" /> BindableProperty
        /// </summary>
        public ImageSource SecondaryOptionImageSource
        {
            // Same as the primary image: null by default, and the "as" cast yields null rather
            // than throwing on a value of another type.
            get => GetValue(SecondaryOptionImageSourceProperty) as ImageSource;
            // Assigning null clears the secondary option's icon.
            set => SetValue(SecondaryOptionImageSourceProperty, value);
        }

        /// <summary>
        ///     gets or sets <see cref="SecondaryOptionCommand" /> BindableProperty
        /// </summary>
        public ICommand SecondaryOptionCommand { get => (ICommand)GetValue(SecondaryOptionCommandProperty); set => SetValue(SecondaryOptionCommandProperty, value); }

        /// <summary>
        ///     gets or sets <see cref="PrimaryOptionCommand" /> BindableProperty
        /// </summary>
        public ICommand PrimaryOptionCommand { get => (ICommand)GetValue(PrimaryOptionCommandProperty); set => SetValue(PrimaryOptionCommandProperty, value); }
    }
}
