/*
 * Converts RTF to HTML in two steps, first into a XAML package and then into HTML using the given
 * content URI prefix and full-document setting.
 */
using System.IO.Compression;

namespace Rtf2Html
{
    internal static class RtfToHtmlConverter
    {
        public static HtmlResult RtfToHtml(string rtf, string contentUriPrefix = null, bool asFullDocument = true)
        {
            var xamlPackage = RtfToXamlConverter.RtfToXamlPackage(rtf);
            return new XamlToHtmlConverter
            {
                AsFullDocument = asFullDocument,
                ContentUriPrefix = contentUriPrefix
            }.ConvertXamlToHtml(xamlPackage);
        }
    }
}
