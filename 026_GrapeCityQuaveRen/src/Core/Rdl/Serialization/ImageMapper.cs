/*
 * Converts image report items between the page report model and the JSON design model; each
 * direction builds the target with the six image fields (alignments, MIME type, sizing, source and
 * value), then passes target and source to ReportConverter2.ConvertReportItem.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ImageMapper
    {
        /// <summary>
        /// Converts a GrapeCity.QuaveRen.PageReportModel.Image to a GrapeCity.QuaveRen.Rdl.Json.Design.Image
        /// </summary>
        /// <param name="image">The image to convert.</param>
        /// <returns>The converted image.</returns>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.Image Convert(GrapeCity.QuaveRen.PageReportModel.Image image)
        {
            // The model-to-JSON direction copies every field directly with no defaulting, so
            // whatever the model holds, null included, reaches the JSON object unchanged.
            GrapeCity.QuaveRen.Rdl.Json.Design.Image jsonImage = new GrapeCity.QuaveRen.Rdl.Json.Design.Image()
            {
                HorizontalAlignment = image.HorizontalAlignment,
                VerticalAlignment = image.VerticalAlignment,
                MIMEType = image.MIMEType,
                Sizing = image.Sizing,
                Source = image.Source,
                Value = image.Value
            };

            ReportConverter2.ConvertReportItem(jsonImage, image);

            return jsonImage;
        }

        /// <summary>
        /// Converts a GrapeCity.QuaveRen.Rdl.Json.Design.Image to a GrapeCity.QuaveRen.PageReportModel.Image image.
        /// </summary>
        /// <param name="image">The image to convert.</param>
        /// <returns>The converted image.</returns>
        public static GrapeCity.QuaveRen.PageReportModel.Image Convert(GrapeCity.QuaveRen.Rdl.Json.Design.Image image)
        {
            // Each null JSON field is replaced: the alignments, sizing and source take their
            // DefaultValues3 values, while MIMEType and Value become an empty expression rather
            // than null.
            GrapeCity.QuaveRen.PageReportModel.Image romImage = new GrapeCity.QuaveRen.PageReportModel.Image()
            {
                HorizontalAlignment = image.HorizontalAlignment ?? DefaultValues3.HorizontalAlignment,
                VerticalAlignment = image.VerticalAlignment ?? DefaultValues3.VerticalAlignment,
                MIMEType = image.MIMEType ?? ExpressionInfo.EmptyString,
                Sizing = image.Sizing ?? DefaultValues3.Sizing,
                Source = image.Source ?? DefaultValues3.Source,
                Value = image.Value ?? ExpressionInfo.EmptyString
            };

            // Runs after the object initializer, so the image fields above are already set when
            // the shared conversion receives the object.
            ReportConverter2.ConvertReportItem(romImage, image);

            return romImage;
        }
    }
}
