/*
 * Wraps a stream, its URI and a tab-indented HtmlWriter in one encoding, backed by a memory stream
 * when no stream is supplied. CombineWith appends another PageStream's bytes to this one, which is
 * how separately buffered head and body content reach the page output.
 */
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal class PageStream
    {
        private readonly Encoding encoding;
        private Stream stream;
        private HtmlWriter writer;
        private readonly System.Uri streamUri;

        public HtmlWriter Writer
        {
            get { return writer; }
            private set { writer = value; }
        }

        public System.Uri StreamUri
        {
            get { return streamUri; }
        }

        public PageStream(Encoding encoding, Stream stream = null, System.Uri streamUri = null)
        {
            this.encoding = encoding;
            this.stream = stream ?? new MemoryStream();
            Writer = new HtmlWriter(new StreamWriter(this.stream, this.encoding), '\t');
            this.streamUri = streamUri;
        }

        /// <summary>
        /// Both writers are flushed so all text reaches the streams. The copy starts past the other
        /// encoding's preamble so that a byte order mark, 3 bytes for Encoding.UTF8, is not
        /// repeated mid-output. The other writer is closed even if the copy throws.
        /// </summary>
        public void CombineWith(PageStream anotherOne)
        {
            try
            {
                if (anotherOne.Writer != null)
                    anotherOne.Writer.Flush();
                if (Writer != null)
                    Writer.Flush();
                anotherOne.stream.Position = (long)anotherOne.encoding.GetPreamble().Length;
                anotherOne.stream.CopyTo(stream);
            }
            finally
            {
                if (anotherOne.Writer != null)
                    anotherOne.Writer.Close();
                anotherOne.Writer = (HtmlWriter)null;
            }
        }

        /// <summary>
        /// Repeated calls do nothing more, because each closed member is set to null.
        /// </summary>
        public void Close()
        {
            if (Writer != null)
            {
                Writer.Close();
                Writer = (HtmlWriter)null;
            }
            if (stream != null)
            {
                stream.Close();
                stream = (Stream)null;
            }
        }
    }
}
