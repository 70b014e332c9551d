/*
 * Pairs a stream with an XHTML writer that uses a fixed encoding, and uses an in-memory buffer
 * when no stream is supplied. CombineWith appends another wrapper's buffered text to this stream
 * and then closes the other writer. Close releases both the writer and the stream.
 */
using System;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal class StreamWrapper
    {
        private readonly Encoding _encoding;
        private Stream _stream;
        public XhtmlTextWriter Writer { get; private set; }
        public Uri StreamUri { get; }

        public StreamWrapper(Encoding encoding, Stream stream = null, Uri streamUri = null)
        {
            _encoding = encoding;
            _stream = stream ?? new MemoryStream();
            Writer = new XhtmlTextWriter(new StreamWriter(_stream, _encoding), '\t');
            StreamUri = streamUri;
        }

        public void CombineWith(StreamWrapper anotherOne)
        {
            try
            {
                // Both writers are flushed so all buffered text is in the streams before the
                // source is rewound and copied.
                anotherOne.Writer?.Flush();
                Writer?.Flush();
                // Skips the byte-order mark that the writer put at the start of the buffer, so it
                // is not copied into the middle of this stream. For UTF-8 with a preamble that is
                // 3 bytes.
                anotherOne._stream.Position = anotherOne._encoding.GetPreamble().Length;
                anotherOne._stream.CopyTo(_stream);
            }
            finally
            {
                // The other writer is closed even when copying fails, so that wrapper cannot be
                // written to or combined again.
                anotherOne.Writer?.Close();
                anotherOne.Writer = null;
            }
        }

        public void Close()
        {
            Writer?.Close();
            Writer = null;
            _stream?.Close();
            _stream = null;
        }


    }
}
