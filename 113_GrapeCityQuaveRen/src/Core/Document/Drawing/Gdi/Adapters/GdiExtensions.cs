/*
 * Bridges document settings and GDI+ drawing. It checks whether a Graphics targets a printer by
 * querying its native device context, and reads and caches the user's font smoothing setting from
 * the registry. It also maps border and pen style enums to GDI+ dash styles and sets
 * search-highlight colors on text. The printer check falls back to false when it fails, and the
 * font smoothing lookup falls back to "0". Both style mappings fall back to Solid for values they
 * do not list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Document.Section;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
    internal static class GdiExtensions
    {
        private const int DT_RASDISPLAY = 1;

        private const int DT_RASPRINTER = 2;

        private const int DT_RASCAMERA = 3;

        private const int DT_CHARSTREAM = 4;

        private const int DT_METAFILE = 5;

        private const int DT_DISPFILE = 6;

        private const int TECHNOLOGY = 2;

        private static string _fontSmoothing;

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Returns false on non-NT platforms and whenever the device query throws, so callers
        /// always get a plain yes or no.
        /// </summary>
        internal static bool IsPrinterDeviceSafe(this Graphics g)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            try
            {
                return IsPrinterDevice(g);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Kept out of line so that a failure to bind the gdi32 import surfaces inside the caller's
        /// try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsPrinterDevice(this Graphics g)
        {
            var hdc = g.GetHdc();
            // Index 2 matches TECHNOLOGY, and the results 2 and 4 match DT_RASPRINTER and
            // DT_CHARSTREAM, which are both counted as printers.
            int num = GetDeviceCaps(hdc, 2);
            g.ReleaseHdc(hdc);
            return num == 2 || num == 4;
        }

        internal static string GetFontSmoothing()
        {
            // If the registry value is missing, the field stays null, so the registry is read
            // again on the next call and null is returned.
            if (_fontSmoothing == null)
            {
                try
                {
                    var val = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop").GetValue("FontSmoothing");
                    if (val != null)
                    {
                        _fontSmoothing = val.ToString();
                    }

                }
                catch
                {
                    // Any exception, including the Desktop key being absent, caches "0" for later
                    // calls.
                    _fontSmoothing = "0";
                }
            }
            return _fontSmoothing;
        }

        public static DashStyle ToDashStyle(this InputBorderStyle inputBorderStyle)
        {
            switch (inputBorderStyle)
            {
                case InputBorderStyle.Solid:
                    return DashStyle.Solid;
                case InputBorderStyle.Underline:
                    // Underline draws as a dashed line, and every other value draws solid.
                    return DashStyle.Dash;
                default:
                    return DashStyle.Solid;
            }
        }


        internal static DashStyle ToPenDashStyle(this PenStyles b)
        {
            switch (b)
            {
                case PenStyles.Solid:
                // None maps to a solid line here, so this mapping does not suppress the stroke.
                case PenStyles.None:
                    return DashStyle.Solid;
                case PenStyles.Dot:
                    return DashStyle.Dot;
                case PenStyles.Dash:
                    return DashStyle.Dash;
                case PenStyles.DashDot:
                    return DashStyle.DashDot;
                case PenStyles.DashDotDot:
                    return DashStyle.DashDotDot;
                default:
                    return DashStyle.Solid;
            }
        }

        internal static void ApplySearchHighlightColors(this RenderState b, CanvasItem c, RText g)
        {
            var foreColor = b.ForeColor;
            var backColor = b.BackColor;
            // Page preferences, when present, replace both render-state colors; otherwise the
            // render state's own colors are kept.
            var userPreferences = c.Page.UserPreferences;
            if (userPreferences != null)
            {
                foreColor = userPreferences.SearchResultsForeColor;
                backColor = userPreferences.SearchResultsBackColor;
            }
            // The background color is passed first and the foreground second.
            g.SetSelectionColors(backColor, foreColor);
        }
    }
}
