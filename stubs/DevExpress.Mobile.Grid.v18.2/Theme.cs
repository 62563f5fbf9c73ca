// Stand-in for DevExpress.Mobile.Grid.v18.2: grid themes (named themes with customizers), localizer resource; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid.Theme
{
    public class ThemeFontAttributes
    {
        public ThemeFontAttributes(string fontFamily, double fontSize, FontAttributes fontAttributes, Color fontColor)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            FontAttributes = fontAttributes;
            FontColor = fontColor;
        }

        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color FontColor { get; set; }

        public static double FontSizeFromNamedSize(NamedSize namedSize)
        {
            switch (namedSize)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }
    }

    public class CellCustomizer
    {
        public ThemeFontAttributes Font { get; set; }
        public Color SelectionColor { get; set; } = Color.Default;
        public Color SelectionFontColor { get; set; } = Color.Default;
    }

    public class HeaderCustomizer
    {
        public ThemeFontAttributes Font { get; set; }
        public Color BackgroundColor { get; set; } = Color.Default;
    }

    public class NewItemRowCustomizer
    {
        public ThemeFontAttributes Font { get; set; }
    }

    public class TotalSummaryCustomizer
    {
        public ThemeFontAttributes Font { get; set; }
        public Color BackgroundColor { get; set; } = Color.Default;
    }

    public class Theme
    {
        public Theme(string name) { Name = name; }
        public string Name { get; }
        public CellCustomizer CellCustomizer { get; } = new CellCustomizer();
        public HeaderCustomizer HeaderCustomizer { get; } = new HeaderCustomizer();
        public NewItemRowCustomizer NewItemRowCustomizer { get; } = new NewItemRowCustomizer();
        public TotalSummaryCustomizer TotalSummaryCustomizer { get; } = new TotalSummaryCustomizer();
    }

    public static class ThemeManager
    {
        static readonly Dictionary<string, Theme> themes = new Dictionary<string, Theme>(StringComparer.OrdinalIgnoreCase);
        static string themeName = "Light";

        public static event EventHandler ThemeChanged;

        public static string ThemeName
        {
            get => themeName;
            set => themeName = string.IsNullOrEmpty(value) ? "Light" : value;
        }

        public static Theme Theme
        {
            get
            {
                lock (themes)
                {
                    // Any name, known or not, gets a fresh Theme whose fonts are null and whose
                    // colors are Color.Default, whereas DevExpress ships fully set Light and Dark
                    // themes.
                    if (!themes.TryGetValue(themeName, out var theme))
                        themes[themeName] = theme = new Theme(themeName);
                    return theme;
                }
            }
        }

        public static void RefreshTheme() => ThemeChanged?.Invoke(null, EventArgs.Empty);
    }
}

namespace DevExpress.Mobile.DataGrid.Localization
{
    public static class GridLocalizer
    {
        static ResourceManager resources;

        public static void SetResource(string resourceName, Assembly assembly) => resources = new ResourceManager(resourceName, assembly);

        public static string GetString(string id)
        {
            try
            {
                return resources?.GetString(id) ?? id;
            }
            catch (MissingManifestResourceException)
            {
                return id;
            }
        }
    }
}
