using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    /// <summary>
    /// The page rendering extensions of the page document, found by their type names in this assembly.
    /// </summary>
    internal partial class RdlxDocumentModel
    {
        /// <summary>
        /// Creates the page rendering extension for the export type; null when the type has none.
        /// </summary>
        private static IRenderingExtension CreateRenderer(ExportType type)
        {
            var typeName = RendererTypeName(type);
            var rendererType = typeName == null ? null : typeof(RdlxDocumentModel).Assembly.GetType(typeName, false, true);
            return rendererType == null ? null : Activator.CreateInstance(rendererType) as IRenderingExtension;
        }

        private static string RendererTypeName(ExportType type)
        {
            switch (type)
            {
                case ExportType.Image:
                    return "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
                case ExportType.Pdf:
                    return "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
                case ExportType.Html:
                    return "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
                case ExportType.Word:
                    return "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
                case ExportType.Xls:
                    return "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
                case ExportType.Xml:
                    return "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
                case ExportType.Csv:
                    return "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
                default:
                    return null;
            }
        }
    }
}
