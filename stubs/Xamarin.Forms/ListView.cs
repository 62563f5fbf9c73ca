// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): ListView with templated cells, cells, data templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Templates create content and apply their stored values and bindings, and ListView turns each
    /// source item into a cell through its template. Xamarin.Forms creates cells lazily and leaves
    /// scrolling, grouping and headers to the platform, but this ListView builds every cell at once
    /// and has no grouping, header or scrolling behaviour.
    /// </summary>
    public class ElementTemplate
    {
        internal Func<object> LoadTemplate;
        internal ElementTemplate() { }
        internal ElementTemplate(Type type) { LoadTemplate = () => Activator.CreateInstance(type); }
        internal ElementTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }
        public object CreateContent()
        {
            if (LoadTemplate == null) throw new InvalidOperationException("LoadTemplate should not be null");
            if (this is DataTemplateSelector) throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            var item = LoadTemplate();
            if (this is DataTemplate dt && item is BindableObject bo)
            {
                foreach (var kv in dt.Values) bo.SetValue(kv.Key, kv.Value);
                foreach (var kv in dt.Bindings) bo.SetBinding(kv.Key, kv.Value);
            }
            return item;
        }
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();
        public void SetBinding(BindableProperty property, BindingBase binding) { Values.Remove(property); Bindings[property] = binding; }
        public void SetValue(BindableProperty property, object value) { Bindings.Remove(property); Values[property] = value; }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            if (t is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return t;
        }
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BP.Make<Cell>(nameof(IsEnabled), typeof(bool), true);
        public const int DefaultCellHeight = 40;
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        public bool HasContextActions => ContextActions.Count > 0;
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler Tapped;
        public event EventHandler ForceUpdateSizeRequested;
        public void ForceUpdateSize() => ForceUpdateSizeRequested?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
        protected internal virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        public void SendAppearing() => OnAppearing();
        public void SendDisappearing() => OnDisappearing();
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;
        public View View
        {
            get => _view;
            set { if (_view == value) return; OnPropertyChanging(); RemoveLogicalChild(_view); _view = value; AddLogicalChild(value); OnPropertyChanged(); }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BP.Make<TextCell>(nameof(Text), typeof(string));
        public static readonly BindableProperty DetailProperty = BP.Make<TextCell>(nameof(Detail), typeof(string));
        public static readonly BindableProperty TextColorProperty = BP.Make<TextCell>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BP.Make<TextCell>(nameof(DetailColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CommandProperty = BP.Make<TextCell>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BP.Make<TextCell>(nameof(CommandParameter), typeof(object));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        protected internal override void OnTapped()
        {
            base.OnTapped();
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
        }
    }

    public class ImageCell : TextCell
    {
        public static readonly BindableProperty ImageSourceProperty = BP.Make<ImageCell>(nameof(ImageSource), typeof(ImageSource));
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    }

    public class SwitchCell : Cell
    {
        public static readonly BindableProperty OnProperty = BP.Make<SwitchCell>(nameof(On), typeof(bool), false, (b, o, n) => ((SwitchCell)b).OnChanged?.Invoke(b, new ToggledEventArgs((bool)n)), BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = BP.Make<SwitchCell>(nameof(Text), typeof(string));
        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public event EventHandler<ToggledEventArgs> OnChanged;
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null, propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChangedCore((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null, propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsChanged());
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        void OnItemsSourceChangedCore(IEnumerable o, IEnumerable n)
        {
            if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= SourceCollectionChanged;
            if (n is INotifyCollectionChanged nc) nc.CollectionChanged += SourceCollectionChanged;
            OnItemsChanged();
        }

        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnItemsChanged();
        internal virtual void OnItemsChanged() { }
        protected virtual TVisual CreateDefault(object item) => null;
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BP.Make<ListView>(nameof(SelectedItem), typeof(object), null, (b, o, n) => ((ListView)b).OnSelectedItemChanged(n), BindingMode.OneWayToSource);
        public static readonly BindableProperty SelectionModeProperty = BP.Make<ListView>(nameof(SelectionMode), typeof(ListViewSelectionMode), ListViewSelectionMode.Single);
        public static readonly BindableProperty HasUnevenRowsProperty = BP.Make<ListView>(nameof(HasUnevenRows), typeof(bool), false);
        public static readonly BindableProperty RowHeightProperty = BP.Make<ListView>(nameof(RowHeight), typeof(int), -1);
        public static readonly BindableProperty IsGroupingEnabledProperty = BP.Make<ListView>(nameof(IsGroupingEnabled), typeof(bool), false);
        public static readonly BindableProperty GroupHeaderTemplateProperty = BP.Make<ListView>(nameof(GroupHeaderTemplate), typeof(DataTemplate));
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BP.Make<ListView>(nameof(IsPullToRefreshEnabled), typeof(bool), false);
        public static readonly BindableProperty IsRefreshingProperty = BP.Make<ListView>(nameof(IsRefreshing), typeof(bool), false, null, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BP.Make<ListView>(nameof(RefreshCommand), typeof(ICommand));
        public static readonly BindableProperty HeaderProperty = BP.Make<ListView>(nameof(Header), typeof(object));
        public static readonly BindableProperty FooterProperty = BP.Make<ListView>(nameof(Footer), typeof(object));
        public static readonly BindableProperty HeaderTemplateProperty = BP.Make<ListView>(nameof(HeaderTemplate), typeof(DataTemplate));
        public static readonly BindableProperty FooterTemplateProperty = BP.Make<ListView>(nameof(FooterTemplate), typeof(DataTemplate));
        public static readonly BindableProperty SeparatorColorProperty = BP.Make<ListView>(nameof(SeparatorColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SeparatorVisibilityProperty = BP.Make<ListView>(nameof(SeparatorVisibility), typeof(SeparatorVisibility), SeparatorVisibility.Default);
        public static readonly BindableProperty RefreshControlColorProperty = BP.Make<ListView>(nameof(RefreshControlColor), typeof(Color), Color.Default);
        List<Cell> _cells = new List<Cell>();

        public ListView() { }
        public ListView(ListViewCachingStrategy cachingStrategy) { CachingStrategy = cachingStrategy; }
        /// <summary>
        /// CachingStrategy is stored here but has no effect, while Xamarin.Forms uses it to decide
        /// whether cells are reused.
        /// </summary>
        public ListViewCachingStrategy CachingStrategy { get; set; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public BindingBase GroupDisplayBinding { get; set; }
        public BindingBase GroupShortNameBinding { get; set; }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color RefreshControlColor { get => (Color)GetValue(RefreshControlColorProperty); set => SetValue(RefreshControlColorProperty, value); }

        public IReadOnlyList<Cell> TemplatedItems => _cells;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;
        public event EventHandler Refreshing;
        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Each change to the source or the template rebuilds all cells. It raises Disappearing for
        /// every old cell, then Appearing and ItemAppearing for every new one. Xamarin.Forms
        /// realizes cells lazily and raises these events as rows come into view. No group header
        /// cells are made, even when IsGroupingEnabled is set.
        /// </summary>
        internal override void OnItemsChanged()
        {
            var old = _cells;
            foreach (var c in old) { c.SendDisappearing(); RemoveLogicalChild(c); }
            _cells = new List<Cell>();
            var src = ItemsSource;
            if (src == null) { OnPropertyChanged(nameof(TemplatedItems)); return; }
            int i = 0;
            foreach (var item in src.Cast<object>().ToList())
            {
                var cell = CreateCell(item);
                _cells.Add(cell);
                cell.BindingContext = item;
                AddLogicalChild(cell);
                cell.SendAppearing();
                ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, i++));
            }
            OnPropertyChanged(nameof(TemplatedItems));
        }

        Cell CreateCell(object item)
        {
            var t = ItemTemplate;
            if (t is DataTemplateSelector sel) t = sel.SelectTemplate(item, this);
            if (t == null) return CreateDefault(item);
            var content = t.CreateContent();
            if (content is View v) return new ViewCell { View = v };
            return (Cell)content;
        }

        protected override Cell CreateDefault(object item) => new TextCell { Text = item?.ToString() };

        void OnSelectedItemChanged(object item)
        {
            int index = -1;
            if (item != null && ItemsSource != null) { int i = 0; foreach (var o in ItemsSource) { if (Equals(o, item)) { index = i; break; } i++; } }
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        public void NotifyRowTapped(int index, Cell cell = null)
        {
            if (cell == null && index >= 0 && index < _cells.Count) cell = _cells[index];
            var item = cell?.BindingContext;
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = item;
            if (cell != null && cell.IsEnabled) cell.OnTapped();
            // The group passed here is always null, because this stub has no grouping.
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        public void BeginRefresh()
        {
            if (IsRefreshing) return;
            IsRefreshing = true;
            SendRefreshing();
        }

        public void SendRefreshing()
        {
            var cmd = RefreshCommand;
            if (cmd != null && cmd.CanExecute(null)) cmd.Execute(null);
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        public void EndRefresh() => IsRefreshing = false;
        /// <summary>
        /// Both ScrollTo overloads do nothing and never raise Scrolled, while Xamarin.Forms asks
        /// the platform to scroll to the item.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) { }
    }
}
