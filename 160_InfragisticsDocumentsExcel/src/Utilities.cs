using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.ConditionalFormatting;

namespace Infragistics.Documents.Excel
{
    /// <summary>Shared helpers of the library; only the members its callers use.</summary>
    internal static partial class Utilities
    {
        /// <summary>
        /// Returns the library's text for a resource key. The string resources are not part of the
        /// code base, so where SR finds none the key itself is returned.
        /// </summary>
        /// <summary>True for a colour that stands for a system colour (such as the window text).</summary>
        internal static bool ColorIsSystem(Color color)
        {
            return SystemColorsInternal.IsDefined(color);
        }

        /// <summary>Writes the image in the format to the stream.</summary>
        internal static void SaveImage(Image image, ImageFormat format, Stream stream)
        {
            image.Save(stream, format);
        }

        /// <summary>
        /// The family of a font as a styles part gives it: serif faces are Roman, fixed-pitch ones
        /// Modern, handwriting ones Script, and the others (Calibri, Arial) Swiss.
        /// </summary>
        internal static FontFamilyInternal GetFontFamilyInternal(string fontName)
        {
            switch ((fontName ?? string.Empty).ToLowerInvariant())
            {
                case "times new roman":
                case "cambria":
                case "georgia":
                case "garamond":
                case "book antiqua":
                case "bookman old style":
                case "century":
                case "century schoolbook":
                case "palatino linotype":
                case "constantia":
                    return FontFamilyInternal.Roman;
                case "courier new":
                case "courier":
                case "consolas":
                case "lucida console":
                    return FontFamilyInternal.Modern;
                case "comic sans ms":
                case "segoe script":
                case "lucida handwriting":
                case "brush script mt":
                    return FontFamilyInternal.Script;
                default:
                    return FontFamilyInternal.Swiss;
            }
        }

        /// <summary>The colour as a workbook keeps it: its ARGB value, without the name of a known or system colour.</summary>
        internal static Color ToStorage(Color color)
        {
            return Color.FromArgb(color.ToArgb());
        }

        /// <summary>The text without its carriage returns, so that lines end in line feeds alone.</summary>
        internal static string RemoveCarriageReturns(string text)
        {
            return text == null ? null : text.Replace("\r", string.Empty);
        }

        internal static string GetString(string name, params object[] args)
        {
            string text;
            try
            {
                text = SR.GetString(name, args);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                text = null;
            }
            return string.IsNullOrEmpty(text) ? name : text;
        }
    }

    /// <summary>Number helpers that follow Excel's rounding.</summary>
    internal static class MathUtilities
    {
        internal static bool DoubleTryParse(string text, CultureInfo culture, out double value)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture, out value);
        }

        /// <summary>Rounds to the 15 significant digits that Excel shows and stores.</summary>
        internal static double RoundToExcelDisplayValue(double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;

            return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        internal static double Truncate(double value)
        {
            return Math.Truncate(value);
        }

        internal static double MidpointRoundingAwayFromZero(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        internal static double MidpointRoundingAwayFromZero(double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Lets an application replace the library's resource strings: SR asks it first for each key.
    /// </summary>
    public class ExcelResourceCustomizer
    {
        private readonly Dictionary<string, string> customizedStrings = new Dictionary<string, string>();

        public void SetCustomizedString(string name, string customizedText)
        {
            if (customizedText == null)
                this.customizedStrings.Remove(name);
            else
                this.customizedStrings[name] = customizedText;
        }

        public string GetCustomizedString(string name)
        {
            string text;
            return this.customizedStrings.TryGetValue(name, out text) ? text : null;
        }

        public void ResetAllCustomizedStrings()
        {
            this.customizedStrings.Clear();
        }
    }

    /// <summary>Which date a serial number of 0 stands for.</summary>
    public enum DateSystem
    {
        From1900,
        From1904,
    }

    /// <summary>How cell references in formulas and addresses are written.</summary>
    public enum CellReferenceMode
    {
        A1,
        R1C1,
        Default,
    }

    /// <summary>The file format a workbook is saved in.</summary>
    public enum WorkbookFormat
    {
        Excel97To2003,
        Excel97To2003Template,
        Excel2007,
        Excel2007MacroEnabled,
        Excel2007MacroEnabledTemplate,
        Excel2007Template,
        StrictOpenXml,
    }
}
