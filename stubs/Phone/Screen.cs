// The phone (stand-in for the Android device): how it prints the screen (top page or popup, its elements, toasts, errors and the open dialog).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acr.UserDialogs;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace SoldaVel.Phone
{
    public sealed partial class PhoneDevice
    {
        public string Screen()
        {
            var sb = new StringBuilder();
            lock (gate)
            {
                foreach (string note in notes)
                    sb.AppendLine(note);
                notes.Clear();
            }
            Invoke(() =>
            {
                Page root = RootPage();
                if (root == null)
                    sb.AppendLine("== (no page)");
                else
                    Render(root, sb);
            });
            foreach (string notice in UserDialogs.TakeNotices())
                sb.AppendLine(notice);
            foreach (string entry in Xamarin.Essentials.StandInDevice.Log)
                sb.AppendLine(entry);
            Xamarin.Essentials.StandInDevice.ClearLog();
            foreach (string progress in UserDialogs.OpenProgress)
                sb.AppendLine(progress);
            lock (gate)
            {
                foreach (string error in errors)
                    sb.AppendLine(error);
                errors.Clear();
            }
            foreach (var dialog in OpenDialogs())
                sb.AppendLine(dialog.Text);
            return sb.ToString();
        }

        void Render(Page page, StringBuilder sb)
        {
            switch (page)
            {
                case NavigationPage nav:
                    if (nav.CurrentPage != null)
                        Render(nav.CurrentPage, sb);
                    break;
                case MasterDetailPage md:
                    if (md.IsPresented && md.Master != null)
                    {
                        Render(md.Master, sb);
                        sb.AppendLine("--");
                    }
                    if (md.Detail != null)
                        Render(md.Detail, sb);
                    break;
                case TabbedPage tabs:
                    Header(tabs, sb);
                    sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "*" + PageName(c) + "*" : PageName(c))));
                    if (tabs.CurrentPage != null)
                        Render(tabs.CurrentPage, sb);
                    break;
                case CarouselPage carousel:
                    Header(carousel, sb);
                    sb.AppendLine("pages: " + string.Join(" | ", carousel.Children.Select(c => c == carousel.CurrentPage ? "*" + PageName(c) + "*" : PageName(c))));
                    if (carousel.CurrentPage != null)
                        Render(carousel.CurrentPage, sb);
                    break;
                default:
                    Header(page, sb);
                    foreach (var item in page.ToolbarItems)
                        sb.AppendLine("toolbar" + Named(item) + ": " + item.Text);
                    Walk(page, sb);
                    break;
            }
        }

        static string PageName(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        static void Header(Page page, StringBuilder sb)
        {
            string kind = page is Rg.Plugins.Popup.Pages.PopupPage ? "popup " : "";
            sb.AppendLine(string.IsNullOrEmpty(page.Title) ? "== " + kind + page.GetType().Name : "== " + kind + page.Title + " (" + page.GetType().Name + ")");
        }

        static bool Shown(Element e) => !(e is VisualElement v) || v.IsVisible;

        static void Walk(Element parent, StringBuilder sb)
        {
            foreach (Element child in parent.LogicalChildren.ToList())
            {
                if (!Shown(child) || child is Page)
                    continue;
                string line = Describe(child);
                if (line != null)
                    sb.AppendLine(line);
                if (child is ListView list)
                {
                    var cells = list.TemplatedItems.ToList();
                    for (int i = 0; i < cells.Count; i++)
                        sb.AppendLine("  [" + i + "] " + RowText(cells[i]));
                }
                if (child is DevExpress.Mobile.DataGrid.GridControl grid)
                    for (int i = 0; i < grid.RowCount; i++)
                        sb.AppendLine("  [" + i + "] " + GridRow(grid, i));
                if (!(child is Cell))
                    Walk(child, sb);
            }
        }

        static string Named(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : " " + e.StyleId;

        static string OneLine(string text) => (text ?? "").Replace("\r\n", "\n").Trim().Replace("\n", " / ");

        static string Describe(Element e)
        {
            foreach (var describer in Describers)
            {
                string line = describer(e);
                if (line != null)
                    return line;
            }
            string n = Named(e);
            string off = Enabled(e) ? "" : " (disabled)";
            switch (e)
            {
                case Label label:
                    string text = LabelText(label);
                    return string.IsNullOrWhiteSpace(text) ? null : "label: " + OneLine(text);
                case InputView input:
                    string kind = input is Entry ? "entry" : input is Editor ? "editor" : input is SearchBar ? "search" : "input";
                    return kind + n + ": " + Value(input.Text, input.Placeholder) + (input is Entry { IsPassword: true } ? " (password)" : "") + (input.IsReadOnly ? " (read-only)" : "") + off;
                case Button button:
                    return "button" + n + ": " + button.Text + off;
                case Switch sw:
                    return "switch" + n + ": " + (sw.IsToggled ? "on" : "off") + off;
                case CheckBox check:
                    return "check" + n + ": " + (check.IsChecked ? "on" : "off") + off;
                case ToggleButton toggle:
                    return "check" + n + ": " + (string.IsNullOrEmpty(toggle.Text) ? "" : toggle.Text + " ") + (toggle.IsChecked == true ? "on" : "off") + off;
                case SfSegmentedControl segments:
                    var names = Segments(segments);
                    return "segment" + n + ": " + string.Join(" | ", names.Select((t, i) => i == segments.SelectedIndex ? "*" + t + "*" : t)) + off;
                case ImageButton imageButton:
                    return "imagebutton" + n + off;
                case Picker picker:
                    var items = PickerItems(picker);
                    string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "[" + picker.Title + "]";
                    return "picker" + n + ": " + selected + " (" + items.Count + " items)" + off;
                case DatePicker date:
                    return "date" + n + ": " + date.Date.ToString("yyyy-MM-dd") + off;
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "busy" + n : null;
                case ListView list:
                    return "list" + n + ": " + list.TemplatedItems.Count + " rows";
                case View camera when camera.GetType().Name == "BarcodeScanner" || camera.GetType().Name == "ZXingScannerView":
                    return "camera" + n + off;
                case Syncfusion.SfChart.XForms.SfChart chart:
                    return "chart" + n + ": " + chart.Title?.Text + string.Concat(chart.Series.OfType<Syncfusion.SfChart.XForms.XyDataSeries>()
                        .Select(s => " | " + string.Join(", ", s.Points.Select(p => p.XValue + " = " + p.YValue.ToString("N2")))));
                case DevExpress.Mobile.DataGrid.GridControl grid:
                    return "grid" + n + ": " + grid.RowCount + " rows: " + string.Join(" | ", GridColumns(grid).Select(c => c.HeaderText))
                        + string.Concat(grid.TotalSummaries.Select(t => "; total " + t.FieldName + " = " + grid.GetTotalSummaryDisplayText(t)));
                case Xamarin.Forms.Maps.Map map:
                    return "map" + n + ": " + map.VisibleRegion + string.Concat(map.Pins.Select(p => " | pin " + p));
                case Image image:
                    string id = n != "" ? n : string.IsNullOrEmpty(image.ClassId) ? "" : " " + image.ClassId;
                    return id != "" && Tappable(image) ? "image" + id + (image.Source is FileImageSource file ? ": " + file.File : "") + off : null;
                case View view:
                    return n != "" && Tappable(view) ? "tappable" + n + off : null;
            }
            return null;
        }

        static IEnumerable<DevExpress.Mobile.DataGrid.GridColumn> GridColumns(DevExpress.Mobile.DataGrid.GridControl grid) =>
            grid.Columns.OrderBy(c => c.FixedStyle == DevExpress.Mobile.DataGrid.FixedStyle.Left ? 0 : c.FixedStyle == DevExpress.Mobile.DataGrid.FixedStyle.None ? 1 : 2);

        static string GridRow(DevExpress.Mobile.DataGrid.GridControl grid, int i) => string.Join(" | ", GridColumns(grid).Select(c => OneLine(grid.GetCellDisplayText(i, c.FieldName))));

        static string LabelText(Label label) => string.IsNullOrEmpty(label.Text) ? label.FormattedText?.ToString() : label.Text;

        static string Value(string text, string placeholder) => string.IsNullOrEmpty(text) ? "[" + placeholder + "]" : OneLine(text);

        static bool Enabled(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsEnabled)
                    return false;
            return true;
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static List<string> PickerItems(Picker picker)
        {
            if (picker.Items.Count > 0 || picker.ItemsSource == null)
                return picker.Items.ToList();
            string path = (picker.ItemDisplayBinding as Binding)?.Path;
            return picker.ItemsSource.Cast<object>().Select(item => Display(item, path)).ToList();
        }

        static List<string> Segments(SfSegmentedControl segments) => (segments.ItemsSource ?? new object[0]).Cast<object>().Select(i => i?.ToString() ?? "").ToList();

        static string Display(object item, string path)
        {
            if (!string.IsNullOrEmpty(path) && path != ".")
                foreach (string part in path.Split('.'))
                    item = item?.GetType().GetProperty(part)?.GetValue(item);
            return item?.ToString() ?? "";
        }

        static string RowText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.Join(" | ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)).Select(OneLine));
                case ViewCell view when view.View != null:
                    return string.Join(" | ", Labels(view.View));
                default:
                    return cell.GetType().Name;
            }
        }

        static IEnumerable<string> Labels(Element e)
        {
            if (!Shown(e))
                yield break;
            string text = e is Label label ? LabelText(label) : null;
            if (!string.IsNullOrWhiteSpace(text))
                yield return OneLine(text);
            foreach (Element child in e.LogicalChildren.ToList())
                foreach (string inner in Labels(child))
                    yield return inner;
        }

        sealed class Dialog
        {
            public long Opened;
            public string Text;
            public List<string> Buttons;
            public Action<string, string> Answer;
            public Action Cancel;
        }

        List<Dialog> OpenDialogs()
        {
            var list = new List<Dialog>();
            List<XfDialog> xf;
            lock (gate)
                xf = dialogs.ToList();
            foreach (var d in xf)
            {
                if (d.Alert != null)
                {
                    var a = d.Alert;
                    var buttons = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList();
                    list.Add(new Dialog
                    {
                        Opened = d.Opened,
                        Text = "alert" + Titled(a.Title) + OneLine(a.Message) + Bracket(buttons),
                        Buttons = buttons,
                        Answer = (b, v) => Close(d, () => a.SetResult(b == a.Accept && a.Accept != null)),
                        Cancel = () => Close(d, () => a.SetResult(false))
                    });
                }
                else
                {
                    var s = d.Sheet;
                    var buttons = (s.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null).ToList();
                    list.Add(new Dialog
                    {
                        Opened = d.Opened,
                        Text = "sheet" + Titled(s.Title).TrimEnd() + Bracket(buttons),
                        Buttons = buttons,
                        Answer = (b, v) => Close(d, () => s.SetResult(b)),
                        Cancel = () => Close(d, () => s.SetResult(null))
                    });
                }
            }
            var acr = UserDialogs.Pending;
            if (acr != null)
                list.Add(new Dialog
                {
                    Opened = acr.Opened,
                    Text = acr.Kind + Titled(acr.Title) + OneLine(acr.Message) + Bracket(acr.Buttons),
                    Buttons = acr.Buttons.ToList(),
                    Answer = (b, v) => UserDialogs.Answer(b, v),
                    Cancel = () => UserDialogs.Cancel()
                });
            return list.OrderBy(d => d.Opened).ToList();
        }

        void Close(XfDialog dialog, Action complete)
        {
            lock (gate)
                dialogs.Remove(dialog);
            complete();
        }

        static string Titled(string title) => string.IsNullOrEmpty(title) ? ": " : " " + OneLine(title) + ": ";

        static string Bracket(IEnumerable<string> buttons) => string.Concat(buttons.Select(b => " [" + b + "]"));
    }
}
