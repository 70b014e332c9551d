/*
 * Converts image report items between the page report model and the JSON designer model in both
 * directions. The six image-specific properties are copied directly, and ReportItemConverter then
 * fills in the properties common to all report items.
 */
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ImageConverter
    {
        public static GCRdl.Image Convert(GCRom.Image image)
        {
            GCRdl.Image designer = new GCRdl.Image()
            {
                HorizontalAlignment = image.HorizontalAlignment,
                VerticalAlignment = image.VerticalAlignment,
                MIMEType = image.MIMEType,
                Sizing = image.Sizing,
                Source = image.Source,
                Value = image.Value,
            };

            ReportItemConverter.ConvertReportItem(designer, image);
            return designer;
        }

        /// <summary>
        /// Going into the model, a missing alignment, sizing or source takes its ReportDefaults
        /// value. A missing MIMEType or Value becomes ExpressionInfo.EmptyString rather than null.
        /// </summary>
        public static GCRom.Image Convert(GCRdl.Image image)
        {
            GCRom.Image result = new GCRom.Image
            {
                HorizontalAlignment = image.HorizontalAlignment ?? ReportDefaults.HorizontalAlignment,
                VerticalAlignment = image.VerticalAlignment ?? ReportDefaults.VerticalAlignment,
                MIMEType = image.MIMEType ?? ExpressionInfo.EmptyString,
                Sizing = image.Sizing ?? ReportDefaults.Sizing,
                Source = image.Source ?? ReportDefaults.Source,
                Value = image.Value ?? ExpressionInfo.EmptyString,
            };

            ReportItemConverter.ConvertReportItem(result, image);
            return result;
        }
    }
}
