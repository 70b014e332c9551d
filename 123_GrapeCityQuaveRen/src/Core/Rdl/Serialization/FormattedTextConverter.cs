/*
 * Maps a formatted text item between its design form and a page-report CustomReportItem. Two fixed
 * custom properties hold the encode flag and the HTML. Every other custom property is treated as a
 * mail merge field. On the way back, ToFormattedText takes the fixed two first, then collects the
 * rest as mail merge fields and empties the source collection.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using FormattedText = GrapeCity.QuaveRen.Rdl.Json.Design.FormattedText;

    internal static class FormattedTextConverter
    {
        private const string EncodeMailMergeFields = "EncodeMailMergeFields";
        private const string Html = "Html";

        /// <summary>
        /// Converts design report item to page report item.
        /// </summary>
        internal static CustomReportItem ToCustomReportItem(FormattedText formattedText)
        {
            var customReportItem = new CustomReportItem();
            ReportConverter.ConvertReportItem(customReportItem, formattedText);
            customReportItem.Type = ReportConverter.GetCustomReportItemRomType(formattedText.Type);
            // A null description is replaced by the expression empty string.
            customReportItem.AccessibleDescription = formattedText.AccessibleDescription ?? Enterprise.Data.Expressions.ExpressionInfo.EmptyString;
            var customProperties = new CustomPropertyDefinitionCollection();
            customProperties
                .AddIfNotNullOrEmpty(EncodeMailMergeFields, formattedText.EncodeMailMergeFields.ToString())
                .AddIfNotNullOrEmpty(Html, formattedText.Html);
            // Mail merge fields go into the same collection as the two fixed entries, unchanged; a
            // null or empty list adds nothing.
            if (formattedText.MailMergeFields != null && formattedText.MailMergeFields.Any())
            {
                customProperties.AddRange(formattedText.MailMergeFields);
            }
            customReportItem.CustomProperties.AddRange(customProperties);
            return customReportItem;
        }

        /// <summary>
        /// Converts pagereport item to item for design.
        /// </summary>
        internal static FormattedText ToFormattedText(CustomReportItem arg)
        {
            var formattedText = new FormattedText
            {
                AccessibleDescription = arg.AccessibleDescription
            };
            arg.CustomProperties
                .SetIfNotNullAndRemove(EncodeMailMergeFields, a => formattedText.EncodeMailMergeFields = a.ToBoolean(ReportDefaults2.EncodeMailMergeFields))
                .SetIfNotNullAndRemove(Html, a => formattedText.Html = a);
            // The filter skips the two fixed names, so any entry left over under them is not taken
            // as a mail merge field. ToArray is needed here: a lazy query would be evaluated only
            // after the Clear below and would then be empty.
            formattedText.MailMergeFields = arg.CustomProperties.Where(a => a.Name != EncodeMailMergeFields && a.Name != Html).ToArray();
            // This empties the passed item's collection, so that item has no custom properties
            // once the method returns.
            arg.CustomProperties.Clear();
            ReportConverter.ConvertReportItem(formattedText, arg);
            return formattedText;
        }
    }
}
