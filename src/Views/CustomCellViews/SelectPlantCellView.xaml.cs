/*
 * A Frame serving as a plant selection cell that exposes a plant name, an address and two boolean
 * facility-health flags as bindable properties, so a list's item template can bind item data to
 * them. The constructor points the inner content's binding context at the view itself, so the XAML
 * children bind to these properties rather than to the item directly.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class SelectPlantCellView : Frame
    {
        public SelectPlantCellView()
        {
            InitializeComponent();
            // Only the inner Content is rebound; the Frame keeps its inherited context, so
            // bindings set on this view's own properties still resolve against the list item.
            Content.BindingContext = this;
        }
        public string PlantName
        {
            get { return (string)GetValue(PlantNameProperty); }
            set { SetValue(PlantNameProperty, value); }
        }
        /// <summary>
        /// Defaults to an empty string and binds one way, so an unbound cell shows a blank name.
        /// </summary>
        public static readonly BindableProperty PlantNameProperty =
         BindableProperty.Create("PlantName", typeof(string), typeof(SelectPlantCellView), string.Empty, BindingMode.OneWay, null, (b, o, n) => ((SelectPlantCellView)b).PlantName = (string)n);

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }
        /// <summary>
        /// Uses the same empty-string default and one-way mode as PlantName.
        /// </summary>
        public static readonly BindableProperty AddressProperty =
         BindableProperty.Create("Address", typeof(string), typeof(SelectPlantCellView), string.Empty, BindingMode.OneWay, null, (b, o, n) => ((SelectPlantCellView)b).Address = (string)n);
        public bool FacilityHealthText
        {
            get { return (bool)GetValue(FacilityHealthTextProperty); }
            set { SetValue(FacilityHealthTextProperty, value); }
        }
        public static readonly BindableProperty FacilityHealthTextProperty =
         BindableProperty.Create("FacilityHealthText", typeof(bool), typeof(SelectPlantCellView), null, BindingMode.OneWay, null, (b, o, n) => ((SelectPlantCellView)b).FacilityHealthText = (bool)n);
        /// <summary>
        /// Holds a bool like FacilityHealthText.
        /// </summary>
        public bool FacilityHealthImage
        {
            get { return (bool)GetValue(FacilityHealthImageProperty); }
            set { SetValue(FacilityHealthImageProperty, value); }
        }
        public static readonly BindableProperty FacilityHealthImageProperty =
         BindableProperty.Create("FacilityHealthImage", typeof(bool), typeof(SelectPlantCellView), null, BindingMode.OneWay, null, (b, o, n) => ((SelectPlantCellView)b).FacilityHealthImage = (bool)n);
    }
}
