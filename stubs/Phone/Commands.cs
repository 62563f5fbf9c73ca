// The phone (stand-in for the Android device): the commands (tap, type, pick, toggle, date, row, answer, scan, back, refresh) run on the UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace SoldaVel.Phone
{
    public sealed partial class PhoneDevice
    {
        sealed class Row
        {
            public ListView List;
            public int Index;
            public Cell Cell;
        }

        public string Run(string command)
        {
            string line = (command ?? "").Trim();
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string name = rest.Split(' ')[0];
            string arg = rest.Length > name.Length ? rest.Substring(name.Length + 1) : "";
            switch (verb)
            {
                case "":
                case "show":
                case "quit":
                    break;
                case "tap": Invoke(() => Tap(rest)); break;
                case "type": Invoke(() => Type(name, arg)); break;
                case "enter": Invoke(() => With<Entry>(name, e => e.SendCompleted())); break;
                case "pick": Invoke(() => Pick(name, arg)); break;
                case "toggle": Invoke(() => Toggle(name)); break;
                case "date": Invoke(() => SetDate(name, arg)); break;
                case "row": Invoke(() => TapRow(name, arg)); break;
                case "answer": Invoke(() => Answer(rest)); break;
                case "scan": Invoke(() => Scan(rest)); break;
                case "back": Invoke(Back); break;
                case "refresh": Invoke(() => With<ListView>(name, l => { if (l.IsPullToRefreshEnabled) l.BeginRefresh(); else Note(name + " cannot be pulled to refresh"); })); break;
                default: Note("unknown command: " + line); break;
            }
            WaitIdle();
            return Screen();
        }

        bool LayoutPages()
        {
            bool any = false;
            foreach (Page page in Chain().Concat(ScreenPages()).Distinct().ToList())
                if (page.Width <= 0)
                {
                    // A page that has no size yet is laid out at a fixed 360 by 640, whereas on a
                    // device its bounds come from the window that the activity shows.
                    page.Layout(new Rectangle(0, 0, 360, 640));
                    any = true;
                }
            return any;
        }

        List<Page> ScreenPages()
        {
            var pages = new List<Page>();
            void Add(Page page)
            {
                switch (page)
                {
                    case null: break;
                    case NavigationPage nav: Add(nav.CurrentPage); break;
                    case MasterDetailPage md:
                        if (md.IsPresented)
                            Add(md.Master);
                        Add(md.Detail);
                        break;
                    case TabbedPage tabs: pages.Add(tabs); Add(tabs.CurrentPage); break;
                    case CarouselPage carousel: pages.Add(carousel); Add(carousel.CurrentPage); break;
                    default: pages.Add(page); break;
                }
            }
            Add(RootPage());
            return pages;
        }

        List<Element> VisibleElements(Dictionary<Element, Row> rows)
        {
            var list = new List<Element>();
            void Walk(Element parent, Row row)
            {
                foreach (Element child in parent.LogicalChildren.ToList())
                {
                    if (!Shown(child) || child is Page)
                        continue;
                    list.Add(child);
                    if (row != null)
                        rows[child] = row;
                    if (child is Cell)
                        continue;
                    if (child is ListView lv)
                    {
                        var cells = lv.TemplatedItems.ToList();
                        for (int i = 0; i < cells.Count; i++)
                        {
                            var r = new Row { List = lv, Index = i, Cell = cells[i] };
                            rows[cells[i]] = r;
                            if (cells[i] is ViewCell vc && vc.View != null && Shown(vc.View))
                            {
                                list.Add(vc.View);
                                rows[vc.View] = r;
                                Walk(vc.View, r);
                            }
                        }
                    }
                    Walk(child, row);
                }
            }
            foreach (Page page in ScreenPages())
                Walk(page, null);
            return list;
        }

        static bool Same(string a, string b) => a != null && string.Equals(OneLine(a), b.Trim(), StringComparison.CurrentCultureIgnoreCase);

        static string TextOf(Element e)
        {
            switch (e)
            {
                case Button b: return b.Text;
                case Label l: return l.Text;
                default: return null;
            }
        }

        Element Find(string key, Dictionary<Element, Row> rows)
        {
            var visible = VisibleElements(rows);
            return visible.FirstOrDefault(e => e.StyleId == key)
                ?? visible.FirstOrDefault(e => e is Button && Same(TextOf(e), key))
                ?? visible.FirstOrDefault(e => Same(TextOf(e), key))
                ?? visible.FirstOrDefault(e => e is Image && e.ClassId == key)
                ?? visible.FirstOrDefault(e => e is Image { Source: FileImageSource f } && Same(f.File, key));
        }

        T Named<T>(string name) where T : Element
        {
            var rows = new Dictionary<Element, Row>();
            var visible = VisibleElements(rows);
            var found = visible.OfType<T>().FirstOrDefault(e => e.StyleId == name)
                ?? visible.OfType<Label>().Where(l => Same(l.Text, name)).Select(l => (l.Parent as Layout<View>)?.Children.OfType<InputView>().OfType<T>().FirstOrDefault()).FirstOrDefault(e => e != null)
                ?? visible.OfType<T>().FirstOrDefault(e => Same(TextOf(e), name));
            if (found == null)
                Note("no " + (typeof(T) == typeof(VisualElement) ? "element" : typeof(T).Name.ToLowerInvariant()) + " named " + name + " on the screen");
            return found;
        }

        void With<T>(string name, Action<T> action) where T : VisualElement
        {
            T element = Named<T>(name);
            if (element == null)
                return;
            if (!Enabled(element))
                Note(name + " is disabled");
            else
                action(element);
        }

        bool DialogBlocks()
        {
            if (!DialogOpen)
                return false;
            Note("a dialog is open: answer it first");
            return true;
        }

        void Tap(string key)
        {
            var open = OpenDialogs();
            if (open.Count > 0)
            {
                if (open.Last().Buttons.Any(b => Same(b, key)))
                    Answer(key);
                else
                    DialogBlocks();
                return;
            }
            var rows = new Dictionary<Element, Row>();
            Element target = Find(key, rows);
            if (target == null)
            {
                if (!TapTab(key) && !TapToolbar(key) && !TapSegment(key) && !TapRowText(key, rows))
                    Note("nothing to tap: " + key);
                return;
            }
            if (!Enabled(target))
            {
                Note(key + " is disabled");
                return;
            }
            switch (target)
            {
                // Taps raise Clicked directly through SendClicked, so the Pressed and Released
                // events that a real touch on a Xamarin.Forms button also raises do not fire here.
                case Button button: button.SendClicked(); return;
                case ImageButton imageButton: imageButton.SendClicked(); return;
                case InputView input: input.Focus(); return;
            }
            for (Element e = target; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
            {
                if (e is View view && Tappable(view))
                {
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    return;
                }
                if (rows.TryGetValue(e, out Row row) && row.Cell is ViewCell vc && vc.View == e)
                    break;
            }
            if (rows.TryGetValue(target, out Row hit))
                hit.List.NotifyRowTapped(hit.Index, hit.Cell);
            else
                Note(key + " does not react to taps");
        }

        bool TapTab(string key)
        {
            foreach (Page page in ScreenPages())
            {
                if (page is TabbedPage tabs)
                {
                    var tab = tabs.Children.FirstOrDefault(c => Same(PageName(c), key));
                    if (tab != null)
                    {
                        tabs.CurrentPage = tab;
                        return true;
                    }
                }
                if (page is CarouselPage carousel)
                {
                    var child = carousel.Children.FirstOrDefault(c => Same(PageName(c), key));
                    if (child != null)
                    {
                        carousel.CurrentPage = child;
                        return true;
                    }
                }
            }
            return false;
        }

        bool TapSegment(string key)
        {
            foreach (var segments in VisibleElements(new Dictionary<Element, Row>()).OfType<SfSegmentedControl>())
            {
                int at = Segments(segments).FindIndex(t => Same(t, key));
                if (at >= 0 && Enabled(segments))
                {
                    segments.SelectedIndex = at;
                    return true;
                }
            }
            return false;
        }

        bool TapToolbar(string key)
        {
            foreach (Page page in ScreenPages())
            {
                var item = page.ToolbarItems.FirstOrDefault(t => t.StyleId == key || Same(t.Text, key));
                if (item != null)
                {
                    item.Activate();
                    return true;
                }
            }
            return false;
        }

        bool TapRowText(string key, Dictionary<Element, Row> rows)
        {
            var row = rows.Values.Distinct().FirstOrDefault(r => Same(RowText(r.Cell), key));
            if (row == null)
                return false;
            row.List.NotifyRowTapped(row.Index, row.Cell);
            return true;
        }

        void TapRow(string listName, string key)
        {
            if (DialogBlocks())
                return;
            if (Named<Element>(listName) is DevExpress.Mobile.DataGrid.GridControl grid)
            {
                int row = int.TryParse(key, out int at) ? at : Enumerable.Range(0, grid.RowCount).FirstOrDefault(r => GridRow(grid, r).Contains(key.Trim(), StringComparison.CurrentCultureIgnoreCase), -1);
                if (row < 0 || row >= grid.RowCount)
                    Note("no row " + key + " in " + listName + " (" + grid.RowCount + " rows)");
                else
                    grid.NotifyRowTapped(row);
                return;
            }
            var list = Named<ListView>(listName);
            if (list == null)
                return;
            var cells = list.TemplatedItems.ToList();
            int index = cells.FindIndex(c => Same(RowText(c), key));
            if (index < 0)
                index = cells.FindIndex(c => RowText(c).Split(" | ").Any(t => Same(t, key)));
            if (index < 0 && int.TryParse(key, out int i) && i >= 0 && i < cells.Count)
                index = i;
            if (index < 0)
                index = cells.FindIndex(c => RowText(c).Contains(key.Trim(), StringComparison.CurrentCultureIgnoreCase));
            if (index < 0)
                Note("no row " + key + " in " + listName + " (" + cells.Count + " rows)");
            else
                list.NotifyRowTapped(index, cells[index]);
        }

        void Type(string name, string text)
        {
            if (DialogBlocks())
                return;
            var element = Named<VisualElement>(name);
            if (element == null)
                return;
            if (!Enabled(element))
            {
                Note(name + " is disabled");
                return;
            }
            if (!(element is InputView input) || input.IsReadOnly)
            {
                Note(name + " is not an editable text field");
                return;
            }
            // The whole text is set in one assignment, so TextChanged fires once instead of once
            // per keystroke as with a keyboard, and Completed is not raised here; that is the
            // enter command.
            input.Text = text;
            input.Unfocus();
        }

        void Toggle(string name)
        {
            if (DialogBlocks())
                return;
            var element = Named<VisualElement>(name);
            if (element == null)
                return;
            if (!Enabled(element))
                Note(name + " is disabled");
            else if (element is Switch sw)
                sw.IsToggled = !sw.IsToggled;
            else if (element is CheckBox check)
                check.IsChecked = !check.IsChecked;
            else if (element is ToggleButton toggle)
                toggle.IsChecked = toggle.IsChecked != true;
            else
                Note(name + " is not a switch");
        }

        void Pick(string name, string key)
        {
            if (DialogBlocks())
                return;
            var element = Named<VisualElement>(name);
            if (element == null)
                return;
            var picker = element as Picker;
            var segments = element as SfSegmentedControl;
            var items = picker != null ? PickerItems(picker) : segments != null ? Segments(segments) : null;
            if (items == null)
            {
                Note(name + " is not a picker");
                return;
            }
            int index = items.FindIndex(t => Same(t, key));
            if (index < 0 && int.TryParse(key, out int i) && i >= 0 && i < items.Count)
                index = i;
            if (index < 0)
                Note("no item " + key + " in " + name + ": " + string.Join(" | ", items));
            else if (!Enabled(element))
                Note(name + " is disabled");
            else if (picker != null)
                picker.SelectedIndex = index;
            else
                segments.SelectedIndex = index;
        }

        void SetDate(string name, string value)
        {
            if (DialogBlocks())
                return;
            if (!DateTime.TryParseExact(value.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                Note("date must be YYYY-MM-DD: " + value);
                return;
            }
            With<DatePicker>(name, picker => picker.Date = date);
        }

        void Answer(string text)
        {
            var open = OpenDialogs();
            if (open.Count == 0)
            {
                Note("no dialog is open");
                return;
            }
            var dialog = open.Last();
            string button = dialog.Buttons.Where(b => text.Equals(b, StringComparison.CurrentCultureIgnoreCase)
                    || text.StartsWith(b + " ", StringComparison.CurrentCultureIgnoreCase))
                .OrderByDescending(b => b.Length).FirstOrDefault();
            if (button == null)
            {
                Note("no button " + text + " in the dialog:" + Bracket(dialog.Buttons));
                return;
            }
            string value = text.Length > button.Length ? text.Substring(button.Length + 1) : null;
            dialog.Answer(button, value);
        }

        void Scan(string code)
        {
            PendingScan = null;
            if (Mim.Barcode.ScannerFeed.Scan(code) || ZXing.Mobile.ScannerFeed.Scan(code))
                return;
            PendingScan = code;
            Note("no camera is reading; the code waits in PendingScan: " + code);
        }

        void Back()
        {
            var open = OpenDialogs();
            if (open.Count > 0)
            {
                open.Last().Cancel();
                return;
            }
            Page main = Application.Current?.MainPage;
            if (Rg.Plugins.Popup.Popup.SendBackPressed())
                return;
            var modal = main?.Navigation.ModalStack;
            Page top = modal != null && modal.Count > 0 ? modal[modal.Count - 1] : main;
            if (top == null || top.SendBackButtonPressed())
                return;
            if (top != main)
            {
                main.Navigation.PopModalAsync();
                return;
            }
            // When no navigation stack can pop, Android would finish the activity on back; here
            // the app keeps running and only a note is left.
            var nav = Chain().OfType<NavigationPage>().LastOrDefault(n => n.Navigation.NavigationStack.Count > 1);
            if (nav != null)
                nav.PopAsync();
            else
                Note("back: nothing to go back to (the app would close)");
        }
    }
}
