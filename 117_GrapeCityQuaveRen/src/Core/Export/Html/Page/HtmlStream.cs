/*
 * Pairs an output stream with the URI that addresses its content, as supplied by the stream
 * selector.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    public class HtmlStream
    {
        public Stream Stream { get; set; }

        public System.Uri Uri { get; set; }

        public HtmlStream(Stream stream, System.Uri uri)
        {
            Stream = stream;
            Uri = uri;
        }
    }
}
