// Stand-in for Xamarin.Forms.DataGrid (DataGrid, DataGridColumn, PaletteCollection): holds the data; the phone host draws the rows.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Xamarin.Forms.DataGrid
{
    [ContentProperty(nameof(Columns))]
    public class DataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid));
        public static readonly BindableProperty ColumnsProperty = BindableProperty.Create(nameof(Columns), typeof(ObservableCollection<DataGridColumn>), typeof(DataGrid),
            propertyChanged: (b, o, n) => ((DataGrid)b).OnColumnsChanged((ObservableCollection<DataGridColumn>)o, (ObservableCollection<DataGridColumn>)n),
            defaultValueCreator: b => ((DataGrid)b).NewColumns());
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(DataGrid), Color.Black);
        public static readonly BindableProperty HeaderBackgroundProperty = BindableProperty.Create(nameof(HeaderBackground), typeof(Color), typeof(DataGrid), Color.White);
        public static readonly BindableProperty HeaderBordersVisibleProperty = BindableProperty.Create(nameof(HeaderBordersVisible), typeof(bool), typeof(DataGrid), true);
        public static readonly BindableProperty HeaderHeightProperty = BindableProperty.Create(nameof(HeaderHeight), typeof(int), typeof(DataGrid), 40);
        public static readonly BindableProperty HeaderLabelStyleProperty = BindableProperty.Create(nameof(HeaderLabelStyle), typeof(Style), typeof(DataGrid));
        public static readonly BindableProperty HeaderTextColorProperty = BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(DataGrid), Color.Black);
        public static readonly BindableProperty HeaderFontSizeProperty = BindableProperty.Create(nameof(HeaderFontSize), typeof(double), typeof(DataGrid), 14.0);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DataGrid), false, BindingMode.TwoWay);
        public static readonly BindableProperty SelectionEnabledProperty = BindableProperty.Create(nameof(SelectionEnabled), typeof(bool), typeof(DataGrid), true);
        public static readonly BindableProperty RowsBackgroundColorPaletteProperty = BindableProperty.Create(nameof(RowsBackgroundColorPalette), typeof(PaletteCollection), typeof(DataGrid),
            defaultValueCreator: b => new PaletteCollection { Color.White });

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ObservableCollection<DataGridColumn> Columns { get => (ObservableCollection<DataGridColumn>)GetValue(ColumnsProperty); set => SetValue(ColumnsProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color HeaderBackground { get => (Color)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }
        public bool HeaderBordersVisible { get => (bool)GetValue(HeaderBordersVisibleProperty); set => SetValue(HeaderBordersVisibleProperty, value); }
        public int HeaderHeight { get => (int)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public Style HeaderLabelStyle { get => (Style)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public bool SelectionEnabled { get => (bool)GetValue(SelectionEnabledProperty); set => SetValue(SelectionEnabledProperty, value); }
        public PaletteCollection RowsBackgroundColorPalette { get => (PaletteCollection)GetValue(RowsBackgroundColorPaletteProperty); set => SetValue(RowsBackgroundColorPaletteProperty, value); }

        // Columns are not elements, so the grid hands its binding context on to them (their Title is bound).
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var column in Columns) SetInheritedBindingContext(column, BindingContext);
        }

        ObservableCollection<DataGridColumn> NewColumns()
        {
            var columns = new ObservableCollection<DataGridColumn>();
            columns.CollectionChanged += OnColumnsCollectionChanged;
            return columns;
        }

        void OnColumnsChanged(ObservableCollection<DataGridColumn> oldColumns, ObservableCollection<DataGridColumn> newColumns)
        {
            if (oldColumns != null) oldColumns.CollectionChanged -= OnColumnsCollectionChanged;
            if (newColumns == null) return;
            newColumns.CollectionChanged -= OnColumnsCollectionChanged;
            newColumns.CollectionChanged += OnColumnsCollectionChanged;
            foreach (var column in newColumns) SetInheritedBindingContext(column, BindingContext);
        }

        void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null) return;
            foreach (DataGridColumn column in e.NewItems) SetInheritedBindingContext(column, BindingContext);
        }
    }

    public class DataGridColumn : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DataGridColumn), string.Empty);
        public static readonly BindableProperty FormattedTitleProperty = BindableProperty.Create(nameof(FormattedTitle), typeof(FormattedString), typeof(DataGridColumn));
        public static readonly BindableProperty PropertyNameProperty = BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(DataGridColumn));
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(DataGridColumn), GridLength.Star);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public FormattedString FormattedTitle { get => (FormattedString)GetValue(FormattedTitleProperty); set => SetValue(FormattedTitleProperty, value); }
        public string PropertyName { get => (string)GetValue(PropertyNameProperty); set => SetValue(PropertyNameProperty, value); }
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    /// <summary>Row background colours, used in turn.</summary>
    public class PaletteCollection : List<Color> { }
}
