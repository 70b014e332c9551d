/*
 * Converts RTF text to HTML in two stages: the RTF becomes a XAML package stream, which an
 * XAML-to-HTML converter, set up with the caller's document and content-prefix options, turns into
 * an HtmlPackage.
 */
using System.IO;


namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class RtfConverter
    {
        public static HtmlPackage RtfToHtml(string rtf, string contentUriPrefix = null, bool asFullDocument = true)
        {
            MemoryStream xamlPackageStream = RtfToXamlConverter.RtfToXamlPackage(rtf);
            XamlToHtmlConverter ctx = new XamlToHtmlConverter
            {
                AsFullDocument = asFullDocument,
                ContentUriPrefix = contentUriPrefix
            };
            return ctx.ConvertXamlToHtml(xamlPackageStream);
        }
    }
}
