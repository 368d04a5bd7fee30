// Stand-in for Orc.Theming's font image, written for this project; holds only the members the project calls.
// Draws one glyph of a registered font (or a font family name) into an image source.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Orc.Theming
{
    public class FontImage : MarkupExtension
    {
        private static readonly Dictionary<string, FontFamily> RegisteredFonts = new Dictionary<string, FontFamily>(StringComparer.OrdinalIgnoreCase);

        public FontImage()
        {
        }

        public FontImage(string itemName)
        {
            ItemName = itemName;
        }

        public static string DefaultFontFamily { get; set; }

        public static Brush DefaultBrush { get; set; }

        public string FontFamily { get; set; }

        public string ItemName { get; set; }

        public Brush Brush { get; set; }

        public static void RegisterFont(string name, FontFamily fontFamily)
        {
            RegisteredFonts[name] = fontFamily;
        }

        public ImageSource GetImageSource()
        {
            var familyName = FontFamily ?? DefaultFontFamily;
            var fontFamily = familyName is not null && RegisteredFonts.TryGetValue(familyName, out var registered)
                ? registered
                : new FontFamily(familyName ?? "Segoe UI");

            var brush = Brush ?? DefaultBrush ?? Brushes.Black;
            var text = new FormattedText(ItemName ?? string.Empty, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 64, brush, 1.0);

            var drawing = new GeometryDrawing(brush, null, text.BuildGeometry(new Point(0, 0)));
            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => GetImageSource();
    }
}
