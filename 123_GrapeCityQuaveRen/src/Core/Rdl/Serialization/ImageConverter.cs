/*
 * Converts image report items between the page report model and the JSON design model. Source,
 * value, MIME type, sizing, alignment and accessible description are copied one by one, and then
 * ReportConverter.ConvertReportItem handles the properties all report items share.
 */
using System;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ImageConverter
    {
        public static ReportDesignModel.Image Convert(PageReportModel.Image image)
        {
            ReportDesignModel.Image
                safeImage = new ReportDesignModel.Image();
            safeImage.AccessibleDescription = image.AccessibleDescription;
            safeImage.HorizontalAlignment = image.HorizontalAlignment;
            safeImage.VerticalAlignment = image.VerticalAlignment;
            safeImage.MIMEType = image.MIMEType;
            safeImage.Sizing = image.Sizing;
            safeImage.Source = image.Source;
            safeImage.Value = image.Value;
            ReportConverter.ConvertReportItem(safeImage, image);
            return safeImage;
        }

        public static PageReportModel.Image Convert(ReportDesignModel.Image image)
        {
            PageReportModel.Image
                result = new PageReportModel.Image();
            // Going to the page model, each missing design value is replaced. Text-like properties
            // get an empty expression and layout settings get their ReportDefaults2 entry, so a
            // null from the design side never passes through unchanged.
            result.AccessibleDescription = image.AccessibleDescription ?? ExpressionInfo.EmptyString;
            result.HorizontalAlignment = image.HorizontalAlignment ?? ReportDefaults2.HorizontalAlignment;
            result.VerticalAlignment = image.VerticalAlignment ?? ReportDefaults2.VerticalAlignment;
            result.MIMEType = image.MIMEType ?? ExpressionInfo.EmptyString;
            result.Sizing = image.Sizing ?? ReportDefaults2.Sizing;
            result.Source = image.Source ?? ReportDefaults2.Source;
            result.Value = image.Value ?? ExpressionInfo.EmptyString;
            ReportConverter.ConvertReportItem(result, image);
            return result;
        }
    }
}
