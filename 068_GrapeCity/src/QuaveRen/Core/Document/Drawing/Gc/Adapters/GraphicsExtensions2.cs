/*
 * Converts this library's pen, border, alignment and wrap enums, plus GDI+ dash styles, into their
 * GcText and GcDrawing equivalents, each falling back to a default value for unlisted inputs. It
 * also asks GDI, through GetDeviceCaps on the Graphics object's device context, whether output
 * goes to a printer.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Document.Section;
using GcText = GrapeCity.Documents.Text;
using GallaNix = GrapeCity.Documents.Drawing;
using SystemDrawing = System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters
{
    internal static class GraphicsExtensions2
    {
        // DeviceCaps constans for GetDeviceCaps
        private const int TECHNOLOGY = 2;
        // Device technologies
        private enum DT // from winGDI.h
        {
            DT_RASDISPLAY = 1,   /* Raster display                   */
            DT_RASPRINTER = 2,   /* Raster printer                   */
            DT_RASCAMERA = 3,   /* Raster camera                    */
            DT_CHARSTREAM = 4,   /* Character-stream, PLP            */
            DT_METAFILE = 5,   /* Metafile, VDM                    */
            DT_DISPFILE = 6,   /* Display-file                     */
        }

        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Always false off Windows NT, and false if any step throws; character-stream devices
        /// count as printers as well as raster printers.
        /// </summary>
        internal static bool IsRasterPrinter(this SystemDrawing.Graphics g)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            try
            {
                // The Graphics object cannot be drawn on between GetHdc and ReleaseHdc, so the
                // handle is released before the result is returned.
                IntPtr hdc = g.GetHdc();
                int dt = GetDeviceCaps(hdc, TECHNOLOGY);
                g.ReleaseHdc(hdc);
                return dt == (int)DT.DT_RASPRINTER || dt == (int)DT.DT_CHARSTREAM;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A transparent pen maps to Solid, because transparency is not a dash pattern; any
        /// unlisted style is also Solid.
        /// </summary>
        public static GallaNix.DashStyle ToDashStyle(this PenStyles self)
        {
            switch (self)
            {
                case PenStyles.Transparent:
                case PenStyles.Solid:
                    return GallaNix.DashStyle.Solid;
                case PenStyles.Dot:
                    return GallaNix.DashStyle.Dot;
                case PenStyles.Dash:
                    return GallaNix.DashStyle.Dash;
                case PenStyles.DashDot:
                    return GallaNix.DashStyle.DashDot;
                case PenStyles.DashDotDot:
                    return GallaNix.DashStyle.DashDotDot;
            }

            return GallaNix.DashStyle.Solid;
        }

        /// <summary>The dash of an input field's border (the section PDF export's renderer; 112's
        /// DrawingStyleExtensions holds the same for the later drawing layer).</summary>
        public static GallaNix.DashStyle ToDashStyle(this InputBorderStyle self)
        {
            // An underline is solid, a double underline dashed; other styles are drawn solid.
            return self == InputBorderStyle.UnderlineDouble ? GallaNix.DashStyle.Dash : GallaNix.DashStyle.Solid;
        }

        /// <summary>
        /// Custom maps only to the Custom style value; no dash pattern is carried over, and
        /// unlisted values become Solid.
        /// </summary>
        public static GallaNix.DashStyle ToDashStyleFromGdi(this System.Drawing.Drawing2D.DashStyle self)
        {
            switch (self)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid:
                    return GallaNix.DashStyle.Solid;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    return GallaNix.DashStyle.Dot;
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    return GallaNix.DashStyle.Dash;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    return GallaNix.DashStyle.DashDot;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    return GallaNix.DashStyle.DashDotDot;
                case System.Drawing.Drawing2D.DashStyle.Custom:
                    return GallaNix.DashStyle.Custom;
            }

            return GallaNix.DashStyle.Solid;
        }

        /// <summary>
        /// Right becomes Trailing and Justify becomes Justified; Left and any unlisted value become
        /// Leading.
        /// </summary>
        public static GcText.TextAlignment ToTextAlignment(this TextAlignment self)
        {
            switch (self)
            {
                case TextAlignment.Center:
                    return GcText.TextAlignment.Center;
                case TextAlignment.Right:
                    return GcText.TextAlignment.Trailing;
                case TextAlignment.Justify:
                    return GcText.TextAlignment.Justified;
            }

            return GcText.TextAlignment.Leading;
        }

        /// <summary>
        /// Middle becomes Center and Bottom becomes Far; Top and any unlisted value become Near.
        /// </summary>
        public static GcText.ParagraphAlignment ToParagraphAlignment(this VerticalTextAlignment self)
        {
            switch (self)
            {
                case VerticalTextAlignment.Middle:
                    return GcText.ParagraphAlignment.Center;
                case VerticalTextAlignment.Bottom:
                    return GcText.ParagraphAlignment.Far;
            }

            return GcText.ParagraphAlignment.Near;
        }

        /// <summary>
        /// The three named modes map one to one; any other value falls back to WordWrap.
        /// </summary>
        public static GcText.WrapMode ToWrapMode(this WrapMode self)
        {
            switch (self)
            {
                case WrapMode.WordWrap:
                    return GcText.WrapMode.WordWrap;
                case WrapMode.CharWrap:
                    return GcText.WrapMode.CharWrap;
                case WrapMode.NoWrap:
                    return GcText.WrapMode.NoWrap;
            }

            return GcText.WrapMode.WordWrap;
        }
    }
}
