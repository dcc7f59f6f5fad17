/*
 * A Frame-based cell view that shows one maintenance record through four string bindable
 * properties: title, description, who serviced it and date. A parent sets or binds these
 * properties, and the view's own XAML content binds to them, because the constructor points the
 * content's binding context back at the view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews {
	public partial class MaintenanceHistoryCellView : Frame {

		public MaintenanceHistoryCellView () {
			InitializeComponent ();
			// This runs after InitializeComponent, which creates Content. Without it, inner
			// bindings would resolve against the inherited context, such as a list item, instead
			// of this view's properties.
			Content.BindingContext = this;
		}

		#region XAML Bindable Properties

		/// <summary>
		/// Defaults to an empty string and binds TwoWay. The change callback writes the new value
		/// back through the setter, assigning the value already stored.
		/// </summary>
		public static readonly BindableProperty MaintenanceTitleProperty =
			BindableProperty.Create(
				"MaintenanceTitle",
				typeof(string),
				typeof(MaintenanceHistoryCellView),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((MaintenanceHistoryCellView)b).MaintenanceTitle = (string)n);

		/// <summary>
		/// This CLR wrapper reads and writes the same bindable store that the XAML bindings use.
		/// </summary>
		public string MaintenanceTitle { 
			get { return (string)base.GetValue(MaintenanceTitleProperty); }
			set { base.SetValue(MaintenanceTitleProperty, value); }
		}

		public static readonly BindableProperty MaintenanceDescriptionProperty =
			BindableProperty.Create(
				"MaintenanceDescription",
				typeof(string),
				typeof(MaintenanceHistoryCellView),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((MaintenanceHistoryCellView)b).MaintenanceDescription = (string)n);

		public string MaintenanceDescription { 
			get { return (string)base.GetValue(MaintenanceDescriptionProperty); }
			set { base.SetValue(MaintenanceDescriptionProperty, value); }
		}

		public static readonly BindableProperty MaintenanceServiceByProperty =
			BindableProperty.Create(
				"MaintenanceServiceBy",
				typeof(string),
				typeof(MaintenanceHistoryCellView),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((MaintenanceHistoryCellView)b).MaintenanceServiceBy = (string)n);

		public string MaintenanceServiceBy { 
			get { return (string)base.GetValue(MaintenanceServiceByProperty); }
			set { base.SetValue(MaintenanceServiceByProperty, value); }
		}

		/// <summary>
		/// The date is held as text, so whoever sets it chooses its format.
		/// </summary>
		public static readonly BindableProperty MaintenanceDateProperty =
			BindableProperty.Create(
				"MaintenanceDate",
				typeof(string),
				typeof(MaintenanceHistoryCellView),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((MaintenanceHistoryCellView)b).MaintenanceDate = (string)n);

		public string MaintenanceDate { 
			get { return (string)base.GetValue(MaintenanceDateProperty); }
			set { base.SetValue(MaintenanceDateProperty, value); }
		}

		#endregion XAML Bindable Properties
	}
}
