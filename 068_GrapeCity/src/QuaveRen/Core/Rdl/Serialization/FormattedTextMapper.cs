/*
 * Converts a formatted text item to and from a generic custom report item. Two fixed properties
 * hold the EncodeMailMergeFields flag and the Html text, and the mail merge fields are stored next
 * to them as further custom properties in the same list. On the way back, every property not named
 * by the two fixed keys is treated as a mail merge field.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class FormattedTextMapper
    {
        private const string EncodeMailMergeFields = "EncodeMailMergeFields";
        private const string Html = "Html";

        /// <summary>
        /// Convert FormattedText into custom report item
        /// </summary>
        /// <param name="formattedText">FormattedText value</param>
        /// <returns>Custom report item</returns>
        internal static CustomReportItem ToCustomReportItem(FormattedText formattedText)
        {
            var reportItem = new CustomReportItem();
            CustomReportItemConverter.ConvertReportItem(reportItem, formattedText);
            reportItem.Type = CustomReportItemConverter.GetCustomReportItemRomType(formattedText.Type);
            var cp = new CustomPropertyDefinitionCollection();
            // The flag is written as its ToString text and parsed back with ToBoolean, which falls
            // back to ReportDefaults.EncodeMailMergeFields.
            cp.AddIfNotNullOrEmpty(EncodeMailMergeFields, formattedText.EncodeMailMergeFields.ToString())
                .AddIfNotNullOrEmpty(Html, formattedText.Html);
            // A null or empty field list adds nothing, so the output then holds only the two fixed
            // properties.
            if (formattedText.MailMergeFields != null && formattedText.MailMergeFields.Any())
            {
                cp.AddRange(formattedText.MailMergeFields);
            }
            reportItem.CustomProperties.AddRange(cp);
            return reportItem;
        }

        /// <summary>
        /// Convert report item into FormattedText
        /// </summary>
        /// <param name="reportItem">Report item with type FormattedText</param>
        /// <returns>FormattedText value</returns>
        internal static FormattedText FromCustomReportItem(CustomReportItem reportItem)
        {
            var formattedText = new FormattedText();
            CustomReportItemConverter.ConvertReportItem(formattedText, reportItem);
            reportItem.CustomProperties
                  .SetIfNotNull(EncodeMailMergeFields, ei => formattedText.EncodeMailMergeFields = ei.ToBoolean(ReportDefaults.EncodeMailMergeFields))
                  .SetIfNotNull(Html, ei => formattedText.Html = ei);
            // Anything left after removing the two fixed keys, in its original order, becomes a
            // mail merge field. If no other properties are present, the result is an empty array
            // rather than null. A field named Html or EncodeMailMergeFields would be read as that
            // setting instead of as a field.
            formattedText.MailMergeFields = reportItem.CustomProperties.Where(x => x.Name != EncodeMailMergeFields && x.Name != Html).ToArray();
            return formattedText;
        }

    }
}
