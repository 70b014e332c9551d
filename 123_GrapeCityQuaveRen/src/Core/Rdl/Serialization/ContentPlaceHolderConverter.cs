/*
 * Maps a content placeholder between its design form and a page-report CustomReportItem. Child
 * report items are carried over directly, and Text and ConsumeWhiteSpace travel as the two custom
 * properties named by the constants.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ContentPlaceHolderConverter
    {
        internal const string Text = "Text";
        internal const string ConsumeWhiteSpace = "ConsumeWhiteSpace";

        /// <summary>
        /// Converts page report item to report item for design.
        /// </summary>
        public static ContentPlaceHolder Convert(CustomReportItem reportItem)
        {
            // A null child list becomes an empty array, so ReportItems on the result is never
            // null.
            var contentPlaceHolder = new ContentPlaceHolder
            {
                ReportItems = reportItem.ReportItems?.ToArray() ?? System.Linq.Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.ReportItem>().ToArray()
            };
            reportItem.CustomProperties
                .SetIfNotNullAndRemove(Text, v => contentPlaceHolder.Text = (string)v)
                .SetIfNotNullAndRemove(ConsumeWhiteSpace, v => contentPlaceHolder.ConsumeWhiteSpace = v.ToBoolean(false));
            ReportConverter.ConvertReportItem(contentPlaceHolder, reportItem);
            return contentPlaceHolder;
        }

        /// <summary>
        /// Converts design report item to page report item.
        /// </summary>
        public static CustomReportItem Convert(ContentPlaceHolder contentPlaceHolder)
        {
            // Shared item data is copied first, then the type and children; a null child list adds
            // nothing.
            var reportItem = new CustomReportItem();
            ReportConverter.ConvertReportItem(reportItem, contentPlaceHolder);
            reportItem.Type = ReportConverter.GetCustomReportItemRomType(contentPlaceHolder.Type);
            reportItem.ReportItems.AddRange(contentPlaceHolder.ReportItems ?? System.Linq.Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.ReportItem>());
            var customProperties = new CustomPropertyDefinitionCollection();
            customProperties.AddIfNotNullOrEmpty(Text, contentPlaceHolder.Text)
            .AddIfNotNullOrEmpty(ConsumeWhiteSpace, contentPlaceHolder.ConsumeWhiteSpace.ToString());
            reportItem.CustomProperties.AddRange(customProperties);
            return reportItem;
        }
    }
}
