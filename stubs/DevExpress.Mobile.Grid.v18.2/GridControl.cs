// Stand-in for DevExpress.Mobile.Grid.v18.2: GridControl holds columns, rows from ItemsSource, total summaries, popup menus and layout XML; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xamarin.Forms;

namespace DevExpress.Data
{
    public enum AutoFilterCondition { Default, Like, Equals, Contains }
}

namespace DevExpress.Mobile.Core
{
    public enum VisibilityState { Default, Always, Never }
}

namespace DevExpress.Mobile.DataGrid
{
    using DevExpress.Data;
    using DevExpress.Mobile.Core;

    public enum FixedStyle { None, Left, Right }
    public enum SummaryType { None, Sum, Min, Max, Count, Average, Custom }
    public enum GridPopupMenuType { Column, TotalSummary, Row }

    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty FieldNameProperty = BindableProperty.Create(nameof(FieldName), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty CaptionProperty = BindableProperty.Create(nameof(Caption), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty DisplayFormatProperty = BindableProperty.Create(nameof(DisplayFormat), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(GridColumn), double.NaN);
        public static readonly BindableProperty FixedStyleProperty = BindableProperty.Create(nameof(FixedStyle), typeof(FixedStyle), typeof(GridColumn), FixedStyle.None);
        public static readonly BindableProperty AutoFilterConditionProperty = BindableProperty.Create(nameof(AutoFilterCondition), typeof(AutoFilterCondition), typeof(GridColumn), AutoFilterCondition.Default);

        public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public FixedStyle FixedStyle { get => (FixedStyle)GetValue(FixedStyleProperty); set => SetValue(FixedStyleProperty, value); }
        public AutoFilterCondition AutoFilterCondition { get => (AutoFilterCondition)GetValue(AutoFilterConditionProperty); set => SetValue(AutoFilterConditionProperty, value); }

        public string HeaderText => string.IsNullOrEmpty(Caption) ? FieldName : Caption;

        internal static string Format(string format, object value)
        {
            if (value == null)
                return "";
            if (string.IsNullOrEmpty(format))
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (format.Contains("{0"))
                return string.Format(CultureInfo.CurrentCulture, format, value);
            return value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : value.ToString();
        }
    }

    public class TextColumn : GridColumn { }
    public class NumberColumn : GridColumn { }
    public class DateColumn : GridColumn { }
    public class SwitchColumn : GridColumn { }

    public class GridColumnSummary : BindableObject
    {
        public static readonly BindableProperty FieldNameProperty = BindableProperty.Create(nameof(FieldName), typeof(string), typeof(GridColumnSummary), null);
        public static readonly BindableProperty DisplayFormatProperty = BindableProperty.Create(nameof(DisplayFormat), typeof(string), typeof(GridColumnSummary), null);
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(SummaryType), typeof(GridColumnSummary), SummaryType.None);
        public static readonly BindableProperty IgnoreNullValuesProperty = BindableProperty.Create(nameof(IgnoreNullValues), typeof(bool), typeof(GridColumnSummary), false);

        public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public SummaryType Type { get => (SummaryType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public bool IgnoreNullValues { get => (bool)GetValue(IgnoreNullValuesProperty); set => SetValue(IgnoreNullValuesProperty, value); }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public class GridColumnSummaryCollection : ObservableCollection<GridColumnSummary> { }

    public class RowData
    {
        public RowData(int rowHandle, object dataObject) { RowHandle = rowHandle; DataObject = dataObject; }
        public int RowHandle { get; }
        public object DataObject { get; }
    }

    public class RowTapEventArgs : EventArgs
    {
        public RowTapEventArgs(int rowHandle, GridColumn column) { RowHandle = rowHandle; Column = column; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
    }

    public delegate void RowTapEventHandler(object sender, RowTapEventArgs e);

    public class PopupMenuItem
    {
        public string Caption { get; set; }
        public event EventHandler Click;
        public void SendClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class PopupMenu
    {
        public IList<PopupMenuItem> Items { get; } = new List<PopupMenuItem>();
    }

    public class PopupMenuEventArgs : EventArgs
    {
        public PopupMenuEventArgs(GridPopupMenuType menuType, GridColumn column, PopupMenu menu) { MenuType = menuType; Column = column; Menu = menu; }
        public GridPopupMenuType MenuType { get; }
        public GridColumn Column { get; }
        public PopupMenu Menu { get; }
    }

    public delegate void PopupMenuEventHandler(object sender, PopupMenuEventArgs e);

    public class GridControl : View
    {
        static BindableProperty P<T>(string name, T def) => BindableProperty.Create(name, typeof(T), typeof(GridControl), def);

        /// <summary>
        /// Only replacing ItemsSource raises a RowCount change here; adding to or removing from a
        /// bound ObservableCollection raises none, whereas the DevExpress grid follows such
        /// collection changes.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(GridControl), null,
            propertyChanged: (b, o, n) => ((GridControl)b).OnPropertyChanged(nameof(RowCount)));
        public static readonly BindableProperty ColumnsAutoWidthProperty = P(nameof(ColumnsAutoWidth), true);
        public static readonly BindableProperty AllowDeleteRowsProperty = P(nameof(AllowDeleteRows), false);
        public static readonly BindableProperty AllowEditRowsProperty = P(nameof(AllowEditRows), true);
        public static readonly BindableProperty AllowHorizontalScrollingVirtualizationProperty = P(nameof(AllowHorizontalScrollingVirtualization), false);
        public static readonly BindableProperty AllowResizeColumnsProperty = P(nameof(AllowResizeColumns), true);
        public static readonly BindableProperty AutoFilterPanelVisibilityProperty = P(nameof(AutoFilterPanelVisibility), false);
        public static readonly BindableProperty IsTotalSummaryMenuEnabledProperty = P(nameof(IsTotalSummaryMenuEnabled), true);
        public static readonly BindableProperty TotalSummaryVisibilityProperty = P(nameof(TotalSummaryVisibility), VisibilityState.Default);
        public static readonly BindableProperty RowHeightProperty = P(nameof(RowHeight), 40d);
        public static readonly BindableProperty ColumnHeadersHeightProperty = P(nameof(ColumnHeadersHeight), 40d);
        public static readonly BindableProperty TotalSummaryHeightProperty = P(nameof(TotalSummaryHeight), 40d);

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool ColumnsAutoWidth { get => (bool)GetValue(ColumnsAutoWidthProperty); set => SetValue(ColumnsAutoWidthProperty, value); }
        public bool AllowDeleteRows { get => (bool)GetValue(AllowDeleteRowsProperty); set => SetValue(AllowDeleteRowsProperty, value); }
        public bool AllowEditRows { get => (bool)GetValue(AllowEditRowsProperty); set => SetValue(AllowEditRowsProperty, value); }
        public bool AllowHorizontalScrollingVirtualization { get => (bool)GetValue(AllowHorizontalScrollingVirtualizationProperty); set => SetValue(AllowHorizontalScrollingVirtualizationProperty, value); }
        public bool AllowResizeColumns { get => (bool)GetValue(AllowResizeColumnsProperty); set => SetValue(AllowResizeColumnsProperty, value); }
        public bool AutoFilterPanelVisibility { get => (bool)GetValue(AutoFilterPanelVisibilityProperty); set => SetValue(AutoFilterPanelVisibilityProperty, value); }
        public bool IsTotalSummaryMenuEnabled { get => (bool)GetValue(IsTotalSummaryMenuEnabledProperty); set => SetValue(IsTotalSummaryMenuEnabledProperty, value); }
        public VisibilityState TotalSummaryVisibility { get => (VisibilityState)GetValue(TotalSummaryVisibilityProperty); set => SetValue(TotalSummaryVisibilityProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public double ColumnHeadersHeight { get => (double)GetValue(ColumnHeadersHeightProperty); set => SetValue(ColumnHeadersHeightProperty, value); }
        public double TotalSummaryHeight { get => (double)GetValue(TotalSummaryHeightProperty); set => SetValue(TotalSummaryHeightProperty, value); }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridColumnSummaryCollection TotalSummaries { get; } = new GridColumnSummaryCollection();

        public event RowTapEventHandler RowTap;
        public event PopupMenuEventHandler PopupMenuCustomization;

        /// <summary>
        /// This stub keeps no row list of its own. Each call copies ItemsSource into a new list, so
        /// RowCount, GetRow, every cell read and every total summary enumerate the whole source
        /// again, and a string source counts as no rows. The DevExpress grid instead builds its
        /// rows from the bound source once.
        /// </summary>
        IList<object> Rows()
        {
            var source = ItemsSource;
            if (source == null || source is string || !(source is IEnumerable e))
                return Array.Empty<object>();
            return e.Cast<object>().ToList();
        }

        public int RowCount => Rows().Count;

        public RowData GetRow(int rowHandle)
        {
            var rows = Rows();
            return rowHandle >= 0 && rowHandle < rows.Count ? new RowData(rowHandle, rows[rowHandle]) : null;
        }

        public object GetCellValue(int rowHandle, string fieldName) => Read(GetRow(rowHandle)?.DataObject, fieldName);

        public string GetCellDisplayText(int rowHandle, string fieldName) => GridColumn.Format(Columns[fieldName]?.DisplayFormat, GetCellValue(rowHandle, fieldName));

        public object GetTotalSummaryValue(GridColumnSummary summary)
        {
            var values = Rows().Select(r => Read(r, summary.FieldName)).Where(v => v != null || !summary.IgnoreNullValues).ToList();
            if (summary.Type == SummaryType.Count)
                return values.Count;
            var numbers = values.Where(v => v != null && !(v is string s && s.Length == 0)).Select(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)).ToList();
            switch (summary.Type)
            {
                case SummaryType.Sum: return numbers.Sum();
                case SummaryType.Min: return numbers.Count == 0 ? null : (object)numbers.Min();
                case SummaryType.Max: return numbers.Count == 0 ? null : (object)numbers.Max();
                case SummaryType.Average: return numbers.Count == 0 ? null : (object)numbers.Average();
                default: return null;
            }
        }

        public string GetTotalSummaryDisplayText(GridColumnSummary summary) => GridColumn.Format(summary.DisplayFormat, GetTotalSummaryValue(summary));

        // What a finger does on the grid: tap a row, or long-press a column header for its menu.
        public void NotifyRowTapped(int rowHandle, GridColumn column = null)
        {
            if (GetRow(rowHandle) != null)
                RowTap?.Invoke(this, new RowTapEventArgs(rowHandle, column));
        }

        /// <summary>
        /// NotifyRowTapped and ShowColumnPopupMenu exist only in this stub, to act out a row tap or
        /// a header long-press that the DevExpress grid gets from touch. The menu handed to
        /// PopupMenuCustomization starts empty.
        /// </summary>
        public PopupMenu ShowColumnPopupMenu(GridColumn column)
        {
            var menu = new PopupMenu();
            PopupMenuCustomization?.Invoke(this, new PopupMenuEventArgs(GridPopupMenuType.Column, column, menu));
            return menu;
        }

        /// <summary>
        /// Writes a GridLayout/Column shape of this stub's own rather than the layout XML
        /// DevExpress produces. RestoreLayoutFromXml reads only this shape, so XML without Column
        /// elements leaves every column unchanged.
        /// </summary>
        public string SaveLayoutToXml()
        {
            var root = new XElement("GridLayout", Columns.Select(c => new XElement("Column",
                new XAttribute("Type", c.GetType().Name),
                new XAttribute("FieldName", c.FieldName ?? ""),
                new XAttribute("Caption", c.Caption ?? ""),
                new XAttribute("DisplayFormat", c.DisplayFormat ?? ""),
                new XAttribute("Width", c.Width.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("FixedStyle", c.FixedStyle),
                new XAttribute("AutoFilterCondition", c.AutoFilterCondition))));
            return root.ToString();
        }

        public void RestoreLayoutFromXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return;
            var order = new List<GridColumn>();
            foreach (var e in XElement.Parse(xml).Elements("Column"))
            {
                var column = Columns[(string)e.Attribute("FieldName")];
                if (column == null || order.Contains(column))
                    continue;
                column.Caption = (string)e.Attribute("Caption");
                column.DisplayFormat = NullIfEmpty((string)e.Attribute("DisplayFormat"));
                column.Width = double.Parse((string)e.Attribute("Width") ?? "NaN", CultureInfo.InvariantCulture);
                column.FixedStyle = Enum.TryParse((string)e.Attribute("FixedStyle"), out FixedStyle fs) ? fs : FixedStyle.None;
                column.AutoFilterCondition = Enum.TryParse((string)e.Attribute("AutoFilterCondition"), out AutoFilterCondition ac) ? ac : AutoFilterCondition.Default;
                order.Add(column);
            }
            for (int i = 0; i < order.Count; i++)
                Columns.Move(Columns.IndexOf(order[i]), i);
        }

        static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;

        static object Read(object item, string fieldName)
        {
            if (item == null || string.IsNullOrEmpty(fieldName))
                return null;
            if (item is IDictionary d)
                return d.Contains(fieldName) ? d[fieldName] : null;
            var t = item.GetType();
            var prop = t.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance);
            return prop != null ? prop.GetValue(item) : t.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance)?.GetValue(item);
        }
    }
}
