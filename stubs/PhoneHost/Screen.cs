// Part of the phone stand-in: draws what the phone's screen shows as text, numbering what can be touched.
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Element = Xamarin.Forms.Element;

namespace PhoneHost
{
    /// <summary>Something on the screen that can be touched: an element, or an item of a list (Owner) with its cell/view.</summary>
    sealed record Touchable(object Element, Element Owner = null, object Item = null, int Group = -1, int Index = -1);

    /// <summary>Draws the shown pages (top modal page, else the main page, down through container pages) as text lines.
    /// Every touchable thing gets the next number in drawing order.</summary>
    sealed class Screen
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        // Views made from a CollectionView's templates, kept per item as the platform keeps realised items.
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        List<string> lines = new List<string>();
        string indent = "";

        public List<Touchable> Targets { get; } = new List<Touchable>();

        public static Page Top(Application app) => app?.MainPage == null ? null : app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;

        /// <summary>The page shown inside a container page (or null for a plain page).</summary>
        public static Page Inner(Page page) => page switch
        {
            FlyoutPage f => f.Detail,
            NavigationPage n => n.CurrentPage,
            TabbedPage t => t.CurrentPage,
            CarouselPage c => c.CurrentPage,
            _ => null,
        };

        public List<string> Draw(Application app)
        {
            lines = new List<string>();
            Targets.Clear();
            var top = Top(app);
            if (top == null) { Line("(blank screen)"); return lines; }
            // The title bar shows the page that a NavigationPage shows (e.g. a TabbedPage), else the page itself.
            var chain = Chain(top).ToList();
            var navigation = chain.OfType<NavigationPage>().LastOrDefault();
            var titled = navigation?.CurrentPage ?? chain[^1];
            var back = navigation?.Navigation.NavigationStack.Count > 1 || top != app.MainPage;
            var types = string.Join("/", chain.SkipWhile(p => p != titled).Select(p => p.GetType().Name));
            Line($"== {(back ? "< " : "")}{(string.IsNullOrWhiteSpace(titled.Title) ? "" : titled.Title + " ")}({types}) ==");
            if (!chain.OfType<FlyoutPage>().Any(f => f.IsPresented))
            {
                if (navigation != null && NavigationPage.GetTitleView(titled) is View titleView) View(titleView);
                foreach (var item in chain.SelectMany(p => p.ToolbarItems).Where(i => i.IsEnabled))
                    Line($"[{Add(new Touchable(item))}] toolbar: {item.Text}");
            }
            Page(top);
            return lines;
        }

        static IEnumerable<Page> Chain(Page page)
        {
            for (; page != null; page = Inner(page)) yield return page;
        }

        void Line(string text) => lines.Add(indent + text);

        int Add(Touchable touchable)
        {
            Targets.Add(touchable);
            return Targets.Count;
        }

        void Page(Page page)
        {
            switch (page)
            {
                case FlyoutPage f when f.IsPresented:
                    Line("-- menu --");
                    Page(f.Flyout);
                    break;
                case TabbedPage t:
                    Line("tabs: " + string.Join(" | ", t.Children.Select((c, i) => $"[tab {i + 1}] {c.Title}{(c == t.CurrentPage ? " *" : "")}")));
                    Page(t.CurrentPage);
                    break;
                case ContentPage c:
                    View(c.Content);
                    break;
                default:
                    if (Inner(page) is Page inner) Page(inner);
                    break;
            }
        }

        void View(View view)
        {
            if (view == null || !view.IsVisible) return;
            var tappable = !(view is Button || view is ImageButton) && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var pull = view is RefreshView || view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any(s => s.Direction.HasFlag(SwipeDirection.Down));
            if (!tappable && !pull) { Content(view); return; }
            var number = Add(new Touchable(view));
            var start = lines.Count;
            Content(view);
            Number(start, $"[{number}]" + (pull ? " (pull to refresh)" : ""), tappable ? "(tap)" : "");
        }

        /// <summary>Puts the number (tag) before the first line drawn since start; on a line of its own when that line has a
        /// number already (so a line holds at most one number, at its start) or nothing was drawn.</summary>
        void Number(int start, string tag, string alone)
        {
            var own = (indent + tag + " " + alone).TrimEnd();
            if (lines.Count == start) lines.Add(own);
            else if (lines[start].Substring(indent.Length).StartsWith("[")) lines.Insert(start, own);
            else lines[start] = indent + tag + " " + lines[start].Substring(indent.Length);
        }

        void Content(View view)
        {
            switch (view)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text)) Line(text);
                    foreach (var span in label.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? Enumerable.Empty<Span>())
                        Line($"[{Add(new Touchable(span, label))}] link: {span.Text}");
                    break;
                case Button button:
                    Line($"[{Add(new Touchable(button))}] button: {button.Text}{Disabled(button)}");
                    break;
                case ImageButton imageButton:
                    Line($"[{Add(new Touchable(imageButton))}] button: ({SourceName(imageButton.Source)}){Disabled(imageButton)}");
                    break;
                case Entry entry:
                    Line($"[{Add(new Touchable(entry))}] entry \"{entry.Placeholder}\": {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}{Disabled(entry)}");
                    break;
                case Editor editor:
                    Line($"[{Add(new Touchable(editor))}] editor \"{editor.Placeholder}\": {editor.Text}{Disabled(editor)}");
                    break;
                case SearchBar search:
                    Line($"[{Add(new Touchable(search))}] search \"{search.Placeholder}\": {search.Text}");
                    break;
                case Picker picker:
                    Line($"[{Add(new Touchable(picker))}] picker \"{picker.Title}\": {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)")}" +
                         $" (items: {string.Join(" | ", picker.Items)}){Disabled(picker)}");
                    break;
                case Switch toggle:
                    Line((toggle.InputTransparent ? "" : $"[{Add(new Touchable(toggle))}] ") + $"switch: {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}");
                    break;
                case CheckBox check:
                    Line((check.InputTransparent ? "" : $"[{Add(new Touchable(check))}] ") + $"checkbox: {(check.IsChecked ? "[x]" : "[ ]")}{Disabled(check)}");
                    break;
                case RadioButton radio:
                    Line($"[{Add(new Touchable(radio))}] radio: {(radio.IsChecked ? "(x)" : "( )")} {radio.Content}{Disabled(radio)}");
                    break;
                case DatePicker date:
                    // Always dd-MMM-yyyy in the invariant culture: the DatePicker's Format is not
                    // applied, while the real control shows the date in that Format, the culture's
                    // short date ("d") by default.
                    Line($"[{Add(new Touchable(date))}] date: {date.Date.ToString("dd-MMM-yyyy", Invariant)}{Disabled(date)}");
                    break;
                case TimePicker time:
                    // Likewise TimePicker.Format is not applied; the real control's default "t"
                    // would give the current culture's short time instead of this fixed hh:mm tt.
                    Line($"[{Add(new Touchable(time))}] time: {DateTime.Today.Add(time.Time).ToString("hh:mm tt", Invariant)}{Disabled(time)}");
                    break;
                case Image image:
                    if (SourceName(image.Source) is string name) Line($"({name})");
                    break;
                case ActivityIndicator busy:
                    if (busy.IsRunning) Line("(busy)");
                    break;
                case ListView list:
                    ListView(list);
                    break;
                case ItemsView items:
                    ItemsView(items);
                    break;
                case PlotView plot:
                    Plot(plot.Model);
                    break;
                case DataGrid grid:
                    Grid(grid);
                    break;
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    Row(() => { foreach (var child in stack.Children.ToList()) View(child); });
                    break;
                case Grid grid:
                    // Each child is drawn once, in the row and column where it starts; RowSpan and
                    // ColumnSpan are not followed, unlike the real Grid, which lays a spanning
                    // child across all its rows and columns.
                    foreach (var row in grid.Children.ToList().GroupBy(Xamarin.Forms.Grid.GetRow).OrderBy(r => r.Key))
                        Row(() => { foreach (var child in row.OrderBy(Xamarin.Forms.Grid.GetColumn)) View(child); });
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children.ToList()) View(child);
                    break;
                default:
                    foreach (var child in ((IElementController)view).LogicalChildren.OfType<View>().ToList()) View(child);
                    break;
            }
        }

        static string Disabled(VisualElement element) =>
            !element.IsEnabled ? " (disabled)" : element is InputView { IsReadOnly: true } ? " (read-only)" : "";

        /// <summary>
        /// Gives the Text as set, without the Label's TextTransform, which the real control applies
        /// before showing it.
        /// </summary>
        public static string LabelText(Label label) =>
            label.FormattedText is FormattedString formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;

        static string SourceName(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.Segments.LastOrDefault(),
            _ => null,
        };

        void Indented(Action draw)
        {
            var outer = indent;
            indent += "  ";
            try { draw(); } finally { indent = outer; }
        }

        /// <summary>Draws side-by-side content (a row, a list item) on one line, "a | b | c", unless it holds a nested list or
        /// more than one numbered element.</summary>
        void Row(Action draw)
        {
            var start = lines.Count;
            draw();
            var drawn = lines.Skip(start).Select(l => l.Substring(indent.Length)).ToList();
            if (drawn.Count < 2 || drawn.Any(l => l.StartsWith(" ")) || drawn.Skip(1).Any(l => l.StartsWith("["))) return;
            lines.RemoveRange(start, drawn.Count);
            Line(string.Join(" | ", drawn));
        }

        /// <summary>Draws an item numbered, on one line: the number goes before what it draws.</summary>
        void Item(Touchable touchable, Action draw)
        {
            var number = Add(touchable);
            var start = lines.Count;
            Row(draw);
            Number(start, $"[{number}]", "(item)");
        }

        void HeaderOrFooter(object content)
        {
            if (content is View view) View(view);
            else if (content is string text && !string.IsNullOrWhiteSpace(text)) Line(text);
        }

        void ListView(ListView list)
        {
            Line($"[{Add(new Touchable(list))}] list{(list.IsPullToRefreshEnabled ? " (pull to refresh)" : "")}{(list.IsRefreshing ? " (refreshing)" : "")}");
            Indented(() =>
            {
                HeaderOrFooter(list.Header);
                ITemplatedItemsList<Cell> templated = list.TemplatedItems;
                if (templated.Count == 0) Line("(no items)");
                if (list.IsGroupingEnabled)
                    for (var g = 0; g < templated.Count; g++)
                    {
                        var group = templated.GetGroup(g);
                        var start = lines.Count;
                        Row(() => Cell(group.HeaderContent));
                        if (lines.Count > start) lines[start] = indent + "-- " + lines[start].Substring(indent.Length).Trim() + " --";
                        for (var i = 0; i < group.Count; i++)
                        {
                            var cell = group[i];
                            Item(new Touchable(cell, list, cell.BindingContext, g, i), () => Cell(cell));
                        }
                    }
                else
                    for (var i = 0; i < templated.Count; i++)
                    {
                        var cell = templated[i];
                        Item(new Touchable(cell, list, cell.BindingContext, 0, i), () => Cell(cell));
                    }
                HeaderOrFooter(list.Footer);
            });
        }

        void Cell(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell: View(viewCell.View); break;
                case SwitchCell switchCell: Line($"{switchCell.Text}: {(switchCell.On ? "on" : "off")}"); break;
                case EntryCell entryCell: Line($"{entryCell.Label}: {entryCell.Text}"); break;
                case TextCell textCell:
                    if (!string.IsNullOrWhiteSpace(textCell.Text)) Line(textCell.Text);
                    if (!string.IsNullOrWhiteSpace(textCell.Detail)) Line(textCell.Detail);
                    break;
            }
        }

        void ItemsView(ItemsView items)
        {
            Line($"[{Add(new Touchable(items))}] list");
            Indented(() =>
            {
                var structured = items as StructuredItemsView;
                HeaderOrFooter(structured?.Header);
                var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                var views = itemViews.GetValue(items, _ => new Dictionary<object, View>());
                var shown = new HashSet<View>();
                if (source.Count == 0) HeaderOrFooter(items.EmptyView);
                if (items is GroupableItemsView grouped && grouped.IsGrouped)
                    foreach (var group in source)
                    {
                        if (ItemView(items, views, ("header", group), group, grouped.GroupHeaderTemplate, shown) is View header) View(header);
                        foreach (var item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                            Item(new Touchable(ItemView(items, views, item, item, items.ItemTemplate, shown), items, item), () => ItemContent(item, views));
                    }
                else
                    foreach (var item in source)
                    {
                        var view = ItemView(items, views, item, item, items.ItemTemplate, shown);
                        Item(new Touchable(view, items, item), () => { if (view != null) View(view); else Line(item?.ToString()); });
                    }
                foreach (var stale in views.Where(v => !shown.Contains(v.Value)).ToList())
                {
                    items.RemoveLogicalChild(stale.Value);
                    views.Remove(stale.Key);
                }
                HeaderOrFooter(structured?.Footer);
            });
        }

        void ItemContent(object item, Dictionary<object, View> views)
        {
            if (item != null && views.TryGetValue(item, out var view)) View(view);
            else Line(item?.ToString());
        }

        /// <summary>The view realised from the template for the item (made once, then kept), as the platform's item adapter does.</summary>
        static View ItemView(ItemsView items, Dictionary<object, View> views, object key, object item, DataTemplate template, HashSet<View> shown)
        {
            if (template == null || key == null) return null;
            // A view is made once per key and kept while its item stays in the source, whereas a
            // real CollectionView recycles a few views across items as they scroll, so here an
            // item's view is never rebound to another item.
            if (!views.TryGetValue(key, out var view))
            {
                if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, items);
                var content = template.CreateContent();
                view = content as View ?? (content as ViewCell)?.View;
                if (view == null) return null;
                view.BindingContext = item;
                items.AddLogicalChild(view);
                views[key] = view;
            }
            shown.Add(view);
            return view;
        }

        void Plot(PlotModel model)
        {
            if (model == null) { Line("plot: (empty)"); return; }
            Line($"plot \"{model.Title}\"");
            var dateAxis = model.Axes.OfType<DateTimeAxis>().FirstOrDefault(a => a.IsHorizontal());
            string X(double x) => dateAxis != null ? DateTimeAxis.ToDateTime(x).ToString("dd-MMM-yyyy HH:mm", Invariant) : x.ToString("0.###", Invariant);
            Indented(() =>
            {
                foreach (var series in model.Series.Where(s => s.IsVisible))
                {
                    var points = Points(series);
                    Line($"series \"{series.Title}\": {points.Count} points" + (points.Count == 0 ? "" :
                        $", first ({X(points[0].X)}, {points[0].Y.ToString("0.###", Invariant)}), last ({X(points[^1].X)}, {points[^1].Y.ToString("0.###", Invariant)})"));
                }
            });
        }

        static List<DataPoint> Points(Series series)
        {
            switch (series)
            {
                case DataPointSeries line when line.Points.Count > 0: return line.Points.ToList();
                case ScatterSeries scatter when scatter.Points.Count > 0: return scatter.Points.Select(p => new DataPoint(p.X, p.Y)).ToList();
                case XYAxisSeries xy when xy.ItemsSource != null:
                    var fieldX = series.GetType().GetProperty("DataFieldX")?.GetValue(series) as string;
                    var fieldY = series.GetType().GetProperty("DataFieldY")?.GetValue(series) as string;
                    return xy.ItemsSource.Cast<object>().Select(item => item switch
                    {
                        DataPoint p => p,
                        IDataPointProvider provider => provider.GetDataPoint(),
                        ScatterPoint s => new DataPoint(s.X, s.Y),
                        _ => new DataPoint(Number(Value(item, fieldX)), Number(Value(item, fieldY))),
                    }).ToList();
                default: return new List<DataPoint>();
            }
        }

        static double Number(object value) => value switch
        {
            null => double.NaN,
            DateTime d => DateTimeAxis.ToDouble(d),
            DateTimeOffset d => DateTimeAxis.ToDouble(d.DateTime),
            _ => Convert.ToDouble(value, Invariant),
        };

        /// <summary>The value at a (dotted) property path of the item.</summary>
        static object Value(object item, string path)
        {
            foreach (var name in (path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            return string.IsNullOrEmpty(path) ? null : item;
        }

        void Grid(DataGrid grid)
        {
            var columns = grid.Columns.ToList();
            Line("table: " + string.Join(" | ", columns.Select(c => c.Title)));
            Indented(() =>
            {
                var rows = grid.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                if (rows.Count == 0) Line("(no rows)");
                foreach (var row in rows)
                    Line(string.Join(" | ", columns.Select(c => Convert.ToString(Value(row, c.PropertyName), CultureInfo.CurrentCulture))));
            });
        }
    }
}
