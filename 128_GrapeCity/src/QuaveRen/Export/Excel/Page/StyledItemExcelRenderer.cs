/*
 * Base for item renderers that apply style from a template string. ApplyStyle scans the template
 * for name = "value" pairs. For each pair whose value equals "apply", it passes the property name,
 * the item's style, the target range and the item to the subclass's ApplyStyleValue. Any other
 * value only writes a trace message.
 */
using System;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Export.Excel.Page.Core;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
    internal abstract class StyledItemExcelRenderer : ReportItemExcelRenderer
    {
        #region Constants

        /// <summary>
        /// Matches a word, an equals sign with optional spaces around it, and a quoted word; for
        /// example Color = "apply" gives PropertyName Color and ApplyValue apply.
        /// </summary>
        private const string StylePropertiesPattern =
            @"(?<PropertyName>\w+)\s*=\s*""(?<ApplyValue>\w+)""\s*";

        #endregion

        #region Fields

        private static readonly Regex StylePropertiesRegex =
            new Regex(StylePropertiesPattern);

        #endregion

        protected abstract void ApplyStyleValue(string propertyName, IStyle style, Range range, IReportItem reportItem);

        protected void ApplyStyle(string template, IReportItem reportItem, Range range)
        {
            // A null report item gives a null style, so ApplyStyleValue overrides must cope with a
            // null style.
            var style = reportItem != null ? reportItem.Style : null;

            // Matches are handled in template order, and a property named twice is applied twice.
            foreach (Match match in StylePropertiesRegex.Matches(template))
            {
                var propertyName = match.Groups["PropertyName"].Value;
                var apply = Utils.StringsAreEqual(match.Groups["ApplyValue"].Value, "apply");

                if (apply)
                    ApplyStyleValue(propertyName, style, range, reportItem);
                else
                    System.Diagnostics.Trace.TraceInformation("The runtime value of the property {0} is ignored according to the template", propertyName);
            }
        }
    }
}
