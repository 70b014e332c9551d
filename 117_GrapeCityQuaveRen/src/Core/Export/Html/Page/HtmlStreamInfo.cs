/*
 * Carries the name and MIME type of a requested output stream; the selector receives it and
 * returns an HtmlStream.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    public class HtmlStreamInfo
    {
        public string Name { get; set; }

        public string MimeType { get; set; }

        public HtmlStreamInfo(string name, string mimeType)
        {
            Name = name;
            MimeType = mimeType;
        }
    }
}
