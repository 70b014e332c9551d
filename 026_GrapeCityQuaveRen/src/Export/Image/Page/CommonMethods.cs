/*
 * Static helpers for the page image export. They read typed values from a settings
 * NameValueCollection, build target-device capabilities, and obtain a layout tree or report layout
 * from the layout engine that the report supplies as a service. They also turn watermark settings
 * into a System.Drawing font, its FontInfo descriptor and a color. When a setting is missing or
 * cannot be parsed, the parsers write a trace warning and keep a default instead of passing the
 * parse error on.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    internal static class CommonMethods
    {
        /// <summary>
        /// Missing or empty settings return defval. Enum types are parsed case-insensitively, and
        /// any other type goes through Convert.ChangeType. Only format, overflow and unknown-name
        /// errors fall back to defval; for example, "300" read as a byte overflows, so the default
        /// is used.
        /// </summary>
        public static T GetValue<T>(this NameValueCollection settings, string name, T defval)
        {
            string v = settings[name];
            if (string.IsNullOrEmpty(v))
            {
                return defval;
            }

            Type t = typeof(T);
            if (t.IsEnum)
            {
                // An unknown enum name falls back to the default value.
                try
                {
                    return (T)Enum.Parse(t, v, true);
                }
                catch (ArgumentException ex)
                {
                    Trace.TraceWarning(@"Could not set specified '{0}' value. Default value will be used. The error is {1}", name, ex.Message);
                    return defval;
                }
            }

            try
            {
                // The invariant culture makes "1.5" parse as one and a half whatever the current
                // culture's decimal separator is.
                return (T)Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                Trace.TraceWarning(@"Could not set specified '{0}' value. Default value will be used. The error is {1}", name, ex.Message);
            }
            catch (OverflowException ex)
            {
                Trace.TraceWarning(@"Could not set specified '{0}' value. Default value will be used. The error is {1}", name, ex.Message);
            }
            return defval;
        }

        /// <summary>
        /// The capabilities are first built from config alone and then given page information from
        /// the report. The isPaginated flag controls how that page information is set.
        /// </summary>
        public static TargetDeviceCapabilities SetTargetDevice(IReport report, NameValueCollection config, bool isPaginated)
        {
            if (report == null) throw new ArgumentNullException("report");
			// A null config is passed on unchanged here, so its handling depends on
			// TargetDeviceCapabilities.
			var targetDevice = new TargetDeviceCapabilities(config);
            targetDevice.SetPageInfo(report, config, isPaginated);
            return targetDevice;
        }

        /// <summary>
        /// This builds the same LayoutInfo as GetLayout; the two differ only in which build method
        /// of the engine is called, giving a layout tree here and a report layout there.
        /// </summary>
        public static ILayoutTree GetLayoutTree(IReport report, TargetDeviceCapabilities targetDevice, ITextMetricsProvider metricsProvider, LayoutNotificationCallback callback)
        {
            var info = new LayoutInfo(report, targetDevice, metricsProvider, callback);
            // The layout engine factory comes from the report's own service lookup, so the report
            // decides which engine lays it out.
            var factory = report.GetService(typeof(ILayoutEngineFactory)) as ILayoutEngineFactory;
            return factory.GetLayoutEngine().BuildLayout(info);
        }


        public static IReportLayout GetLayout(IReport report, TargetDeviceCapabilities targetDevice, ITextMetricsProvider metricsProvider, LayoutNotificationCallback callback)
        {
            var info = new LayoutInfo(report, targetDevice, metricsProvider, callback);
            var factory = report.GetService(typeof (ILayoutEngineFactory)) as ILayoutEngineFactory;
            return factory.GetLayoutEngine().BuildReportLayout(info);
        }

        public static FontInfo ConvertToFontDescriptor(Font font)
        {
            // GDI flags map one to one onto the renderer's style, weight and decoration values.
            var style = font.Italic ? FontStyle.Italic : FontStyle.Normal;
            var weight = font.Bold ? FontWeight.Bold : FontWeight.Normal;
            var decoration = font.Underline ? FontDecoration.Underline : FontDecoration.None;
            // Decorations are flags, so a font that is both underlined and struck out gives
            // Underline combined with Linethrough.
            if (font.Strikeout)
                decoration |= FontDecoration.Linethrough;

            // SizeInPoints is used so the descriptor is in points even when the GDI font was
            // created in another unit.
            return new FontInfo(font.FontFamily.Name, font.SizeInPoints, style, weight, decoration);
        }

        public static FontInfo GetFontDescriptor(NameValueCollection settings)
        {
            return ConvertToFontDescriptor(GetFont(settings));
        }

        public static Font GetFont(NameValueCollection settings)
        {
            // The default watermark font is the starting point, and each of family, size and style
            // is replaced only when its own setting is present and valid.
            Font font = InternalConstants.DefaultWaterMarkFont;
            if (settings == null)
            {
                Trace.TraceWarning(@"No settings to create font. Default value will be used.");
                return font;
            }

            string fontFamily = settings[InternalConstants.WaterMarkFontName];
            if (string.IsNullOrEmpty(fontFamily))
            {
                Trace.TraceWarning(@"No font name is set. Default font will be used.");
                fontFamily = font.FontFamily.Name;
            }

            string fontSizeString = settings[InternalConstants.WaterMarkFontSize];
            // A size that is missing or fails to parse keeps the default font's size while the
            // family and style settings still apply.
            float fontEmSize = font.Size;
            if (string.IsNullOrEmpty(fontSizeString))
            {
                Trace.TraceWarning(@"No font size is set. Default font will be used.");
            }

            try
            {
                if (!string.IsNullOrEmpty(fontSizeString))
                {
                    // Single.Parse with no culture argument follows the current culture, unlike
                    // the invariant parsing in GetValue and GetColor.
                    fontEmSize = Single.Parse(fontSizeString);
                }
            }
            catch (FormatException ex)
            {
                Trace.TraceWarning(@"Unable to get font size. Default font will be used. The error is " + ex.Message);
            }
            catch (OverflowException ex)
            {
                Trace.TraceWarning(@"Unable to get font size. Default font will be used. The error is " + ex.Message);
            }

            System.Drawing.FontStyle fontStyle = font.Style;
            string fontStyleString = settings[InternalConstants.WaterMarkFontStyle];
            try
            {
                if (!string.IsNullOrEmpty(fontStyleString))
                {
                    // Case-insensitive Enum.Parse also accepts comma-separated combinations such
                    // as "Bold, Italic".
                    fontStyle = (System.Drawing.FontStyle)Enum.Parse(typeof(System.Drawing.FontStyle), fontStyleString, true);
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Unable to get font style. Default font will be used.");
            }

            try
            {
                // If construction throws ArgumentException, the whole default font replaces the
                // result, so any valid size or style read above is dropped too.
                font = new Font(fontFamily, fontEmSize, fontStyle);
            }
            catch (ArgumentException ex)
            {
                Trace.TraceWarning("Unable to create font of specified family with specified style : {0}. Default font will be used.", ex.ToString());
                font = InternalConstants.DefaultWaterMarkFont;
            }
            return font;
        }

        public static Color GetColor(NameValueCollection settings)
        {
            if (settings == null)
            {
                Trace.TraceWarning(@"No settings to create color. Default value will be used.");
                return InternalConstants.DefaultWatermarkColor;
            }

            string waterMarkColor = settings[InternalConstants.WaterMarkColor];
            // The setting is a signed decimal 32-bit ARGB value parsed with the invariant culture;
            // for example, "-16777216" is 0xFF000000, which is opaque black.
            int colorArgb = InternalConstants.DefaultWatermarkColor.ToArgb();
            if (!string.IsNullOrEmpty(waterMarkColor))
            {
                try
                {
                    colorArgb = Int32.Parse(waterMarkColor, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException ex)
                {
                    Trace.TraceWarning(@"Unable to get color value. Default color will be used. The error is " + ex.Message);
                }
                catch (OverflowException ex)
                {
                    Trace.TraceWarning(@"Unable to get color value. Default color will be used. The error is " + ex.Message);
                }
            }
            else
            {
                Trace.TraceWarning(@"No color value was specified. Default color will be used.");
            }
            // On any failure colorArgb still holds the default color's ARGB value, so the default
            // color is rebuilt from it.
            return Color.FromArgb(colorArgb);
        }

        /// <summary>
        /// Empty input keeps defaultValue, and names are matched case-insensitively. An unknown
        /// name is logged and also yields defaultValue.
        /// </summary>
        public static PrintLayoutMode ParseLayoutMode(string value, PrintLayoutMode defaultValue)
        {
            PrintLayoutMode mode = defaultValue;
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    mode = (PrintLayoutMode)Enum.Parse(typeof (PrintLayoutMode), value, true);
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Could not set specified layout mode value. Default value will be used.");
            }
            return mode;
        }
    }
}
