/*
 * Static helpers for the dashboard designer: resolving services and the current report from
 * design-time providers, splitting a culture-dependent list string into top-level values, and
 * building field value expressions for the dataset behind the selected report item. Further
 * helpers check identifiers, indent control margins and name detail groups. Field lookup runs from
 * the selection service to the selected item, up to its data region or a custom item acting as
 * one, and on to the report's dataset with that name. Whenever a step of that lookup fails, it
 * returns an empty collection and traces a warning. The Fonts class caches installed font family
 * names once behind a lock and offers fixed point sizes, with checks that fall back to an
 * available style or append a point unit to a size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using FontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Dashboard.Design.Tools
{
    internal static class Utils
    {
        #region PRIVATE STATIC METHODS

        /// <summary>
        /// The context's own service lookup wins. Only when it returns null is the context's
        /// container tried as a designer host, and the result is null when neither yields the
        /// service.
        /// </summary>
        internal static object GetServiceFromTypeDescriptorContext(Type serviceType, ITypeDescriptorContext context)
        {
            object service = context.GetService(serviceType);

            if (service == null)
            {
                IDesignerHost designerHost = context.Container as IDesignerHost;

                if (designerHost != null)
                {
                    service = designerHost.GetService(serviceType);
                }
            }

            return service;
        }

        #endregion

        #region INTERNAL STATIC METHODS

        /// <summary>
        /// Splits valuesList at the first character of the culture's list separator, but only at
        /// top level: parenthesized text with balanced nesting stays whole. With ',' as the
        /// separator, "a, f(b, c), d" yields "a", "f(b, c)" and "d". Empty parts are kept as empty
        /// strings, so "a,,b" yields "a", "" and "b". A null culture means the current UI culture.
        /// </summary>
        public static string[] GetValuesFromList(string valuesList, CultureInfo culture)
        {
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            // Each match must start at the beginning of the string or right after a separator. The
            // balancing group pnths counts nested parentheses, and the conditional fails the group
            // unless every opening parenthesis was closed.
            Regex r = new Regex(
                string.Format(
                    "(?<=({0}|^))"
                  + "(?>"
                  + "[^(){0}]+" // Normal characters
                  + "|"
                  + @"\("
                  + @"(?>" // Nested group
                  + "[^()]+" // Normal characters
                  + @"|\("
                  + @"(?<pnths>)" // Increment paren counter
                  + @"|\)"
                  + "(?<-pnths>)" // Decrement paren counter
                  + ")*"
                  + "(?(pnths)(?!))" // Nested group test
                  + @"\)"
                  + ")*",
                    culture.TextInfo.ListSeparator[0]),
                    RegexOptions.IgnoreCase
                  | RegexOptions.ExplicitCapture
                  | RegexOptions.Compiled
                  | RegexOptions.IgnorePatternWhitespace);

            string[] values;

            if (!String.IsNullOrEmpty(valuesList))
            {
                MatchCollection matchCollection = r.Matches(valuesList);
                values = new string[matchCollection.Count];
                for (int i = 0; i < matchCollection.Count; i++)
                {
                    values[i] = matchCollection[i].Value.Trim();
                }
            }
            else
            {
                // A null or empty list gives an empty array rather than null.
                values = new string[0];
            }

            return values;
        }

        /// <summary>
        /// Returns "=" plus a field value expression for each field of the dataset bound to the
        /// selected item. The collection is empty when the report, selection service, item or data
        /// region can't be found.
        /// </summary>
        internal static StringCollection GetFieldsForSelectedComponentsDataSet(IServiceProvider serviceProvider)
        {
            StringCollection sc = new StringCollection();
            PageReportModel.Report report = GetReportFromServiceProvider(serviceProvider);
            if (report == null)
            {
                Trace.TraceWarning("Unabled to get field for selected component. Unable to get a report from the service provider");
                return sc;
            }

            ISelectionService ss = serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;
            if (ss == null)
            {
                Trace.TraceWarning("Unabled to get field for selected component. Unable to get a selection service");
                return sc;
            }

            // When the selection is an IReportItemChild rather than a report item, its Parent item
            // is used instead.
            PageReportModel.ReportItem ri = ss.PrimarySelection as PageReportModel.ReportItem;
            if (ri == null)
            {
                IReportItemChild rc = ss.PrimarySelection as IReportItemChild;
                if (rc != null)
                    ri = rc.Parent;

                if (ri == null)
                {
                    Trace.TraceWarning("Unabled to get field for selected component. Expected selected compoent to be a report item");
                    return sc;
                }
            }

            PageReportModel.DataRegion dataRegion = ri as PageReportModel.DataRegion;
            if (dataRegion == null)
            {
                // A custom report item acting as a data region takes its dataset name from its
                // custom data instead of from a parent region.
                if (ri as PageReportModel.CustomReportItem != null && ((PageReportModel.CustomReportItem)ri).IsDataRegion)
                {
                    return GetFieldsForCustomReportItemDataSet(ri as PageReportModel.CustomReportItem, serviceProvider);
                }
                dataRegion = GetParentDataRegion(ri);
                if (dataRegion == null)
                    return sc;
            }

            string dataSetName = dataRegion.DataSetName;

            // The loop does not stop at the first match, so every dataset with this name
            // contributes its fields. A field named "Sales" becomes "=Fields!Sales.Value".
            foreach (PageReportModel.DataSet dataSet in report.DataSets)
            {
                if (dataSet.Name == dataSetName)
                {
                    foreach (PageReportModel.Field field in dataSet.Fields)
                    {
                        sc.Add(string.Format("={0}", GenerateFieldValueExpression(field.Name)));
                    }
                }
            }
            return sc;
        }

        /// <summary>
        /// Returns the item itself when it is a data region; otherwise it returns the nearest data
        /// region found by walking the Parent containers upward. It returns null with a trace
        /// warning when no region encloses the item.
        /// </summary>
        public static PageReportModel.DataRegion GetParentDataRegion(PageReportModel.ReportItem reportItem)
        {
            if (reportItem is PageReportModel.DataRegion)
                return reportItem as PageReportModel.DataRegion;

            for (PageReportModel.IReportComponentContainer c = reportItem.Parent; c != null; c = c.Parent)
            {
                if (c is PageReportModel.DataRegion)
                    return c as PageReportModel.DataRegion;
            }

            Trace.TraceWarning("Failed to find a data region containing item '{0}'", reportItem.Name);
            return null;
        }

        /// <summary>
        /// The provider may itself be the designer host; otherwise the host is requested as a
        /// service. The host's root component must be a PageReport, whose Report is returned, and
        /// each failure traces a warning and returns null.
        /// </summary>
        public static PageReportModel.Report GetReportFromServiceProvider(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                Trace.TraceWarning("Unable to get a report. The ServiceProvider is null.");
                return null;
            }

            IDesignerHost designerHost = serviceProvider as IDesignerHost ?? serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (designerHost == null)
            {
                Trace.TraceWarning("Unabled to get a report. Expected to be able to get a designer host");
                return null;
            }

            PageReport pageReport = designerHost.RootComponent as PageReport;
            if (pageReport == null)
            {
                Trace.TraceWarning("Unabled to get a report. Unable to get locate a report.");
                return null;
            }

            return pageReport.Report;
        }

        /// <summary>
        /// Accepts only non-empty strings made of letters, digits and underscores whose first
        /// character is neither a digit nor an underscore. "a_1" passes, while "_a", "1a" and "Unit
        /// Price" fail.
        /// </summary>
        public static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return false;
            }

            if (char.IsDigit(identifier, 0) || identifier[0] == '_')
            {
                return false;
            }

            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region INTERNAL SISTEM METHODS

        /// <summary>
        /// Names that pass IsValidCLRIdentifier use the bang form, as in Fields!Sales.Value. Any
        /// other name is quoted, so "Unit Price" becomes Fields.Item("Unit Price").Value.
        /// </summary>
        internal static string GenerateFieldValueExpression(string fieldName)
        {
            if (IsValidCLRIdentifier(fieldName))
            {
                return string.Format("Fields!{0}.Value", fieldName);
            }

            return string.Format("Fields.Item(\"{0}\").Value", fieldName);
        }

        #endregion

        #region PRIVATE SISTEM METHODS

        /// <summary>
        /// Unlike the selection-based lookup, this stops after the first dataset that matches the
        /// custom data's dataset name.
        /// </summary>
        private static StringCollection GetFieldsForCustomReportItemDataSet(
            PageReportModel.CustomReportItem customReportItem,
            IServiceProvider serviceProvider)
        {
            StringCollection sc = new StringCollection();
            PageReportModel.Report report = GetReportFromServiceProvider(serviceProvider);
            if (report == null)
            {
                Trace.TraceWarning("Unabled to get fields for custom report item. Unable to get a report from the service provider");
                return sc;
            }

            string dataSetName = customReportItem.CustomData.DataSetName;

            foreach (PageReportModel.DataSet dataSet in report.DataSets)
            {
                if (dataSet.Name == dataSetName)
                {
                    foreach (PageReportModel.Field field in dataSet.Fields)
                    {
                        sc.Add(string.Format("={0}", GenerateFieldValueExpression(field.Name)));
                    }
                    break;
                }
            }
            return sc;
        }

        #endregion

        /// <summary>
        /// Replaces only the left margin, with the indent levels multiplied by the indention from
        /// the control's spacing info. With an indention of 12, indent 1 gives a left margin of 12
        /// and leaves the other sides as passed.
        /// </summary>
        public static Padding UpdateMarginByIndent(Padding margin, ControlInfo controlInfo, int indent)
        {
            int ident = controlInfo.ControlSpacingInfo.Indention;
            margin.Left = indent * ident;
            return margin;
        }

        /// <summary>
        /// Reads the indention by creating a temporary LabelEx on the service provider and
        /// disposing of it after the read. The left margin is then replaced the same way as in the
        /// ControlInfo overload.
        /// </summary>
        [Obsolete("Don't use this method instead use another one with ControlInfo")]
        public static Padding UpdateMarginByIndent(Padding margin, IServiceProvider serviceProvider, int indent)
        {
            using (var labelEx = new LabelEx(serviceProvider, null))
            {
                var ident = labelEx.ControlInfo.ControlSpacingInfo.Indention;
                margin.Left = indent * ident;
            }
            return margin;
        }

        /// <summary>
        /// Required for single Visual Field to grouping context menu.
        /// Group Name must same as with "Group" property.
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public static string GetReportItemGroupingName(ReportItem reportItem)
        {
            // An item named "Chart1" gets the group name "Chart1_Detail_Group".
            return reportItem.Name + "_Detail_Group";
        }
    }

    /// <summary>
    /// Encapsulates/isolates visual font chooser code 
    /// </summary>
    internal sealed class Fonts
    {
        // Synchronization object
        private static readonly object _mutex = new object();
        // Available fonts
        private static StringCollection availableFonts;
        // The various default font sizes
        private static readonly string[] defaultSizes = {
            "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" };


        /// <summary>
        /// The private constructor leaves only the static members usable.
        /// </summary>
        private Fonts()
        {
        }

        /// <summary>
        /// The list of available font names
        /// </summary>
        public static StringCollection NameList
        {
            // The first read fills the cache of installed font family names; later reads return
            // the same collection.
            get
            {
                EnsureFonts();
                return availableFonts;
            }
        }

        /// <summary>
        /// Returns the fixed point sizes from 8 to 72 as strings, exposed through ICollection.
        /// </summary>
        public static ICollection SizeList
        {
            get
            {
                return defaultSizes;
            }
        }

        /// <summary>
        /// Returns the style unchanged when the name is not a known family or when the family
        /// supports the style. Otherwise the first of Regular, Bold, Italic and Bold|Italic that
        /// the family supports replaces it, and underline and strikeout are restored. For example,
        /// Bold|Underline on a family with Regular but no Bold becomes Regular|Underline. If none
        /// of the four is supported, the style stays as passed.
        /// </summary>
        public static FontStyle ValidateStyle(string fontName, FontStyle fontStyle)
        {
            FontFamily fontFamily;
            try
            {
                fontFamily = new FontFamily(fontName);
            }
            catch (ArgumentException)
            {
                // FontFamily throws ArgumentException for a name it can't resolve, and the
                // requested style is then passed through untouched.
                return fontStyle;
            }

            if (!fontFamily.IsStyleAvailable(fontStyle))
            {
                bool underline = ((fontStyle & FontStyle.Underline) != 0);
                bool strikeout = ((fontStyle & FontStyle.Strikeout) != 0);

                if (fontFamily.IsStyleAvailable(FontStyle.Regular))
                    fontStyle = FontStyle.Regular;
                else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                    fontStyle = FontStyle.Bold;
                else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                    fontStyle = FontStyle.Italic;
                else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                    fontStyle = FontStyle.Bold | FontStyle.Italic;

                if (underline)
                    fontStyle |= FontStyle.Underline;
                if (strikeout)
                    fontStyle |= FontStyle.Strikeout;
            }

            return fontStyle;
        }

        /// <summary>
        /// Accepts the size as given if it parses; otherwise it retries with "pt" appended, so a
        /// bare number that does not parse on its own can pass as points. Returns null when both
        /// attempts fail.
        /// </summary>
        public static string ValidateSize(string fontSize)
        {
            if (FontSizeValueIsValid(fontSize))
            {
                return fontSize;
            }

            fontSize += "pt";

            if (FontSizeValueIsValid(fontSize))
            {
                return fontSize;
            }

            return null;
        }

        /// <summary>
        /// A size is valid when the Length parses and converts to between 1 and 200 points
        /// inclusive, so "250pt" fails on range.
        /// </summary>
        private static bool FontSizeValueIsValid(string fontSize)
        {
            PageReportModel.Length length = new PageReportModel.Length(fontSize);
            if (!length.IsValid) return false;
            float pointsSize = length.ToPoints();
            if (pointsSize >= 1f && pointsSize <= 200f)
            {
                return true;
            }

            return false;
        }

        // Ensures the fonts are available
        private static void EnsureFonts()
        {
            // Are they already available?
            if (availableFonts != null)
                return;

            // The unlocked check skips the lock once the cache is filled. The second check inside
            // the lock stops a thread that waited on the lock from filling the cache again.
            lock (_mutex)
            {
                if (availableFonts != null)
                    return;

                // Initialize the font families
                availableFonts = new StringCollection();

                // Each installed family's name is added in the order FontFamily.Families returns
                // them.
                foreach (FontFamily ff in FontFamily.Families)
                    availableFonts.Add(ff.Name);
            }
        }
    }
}
