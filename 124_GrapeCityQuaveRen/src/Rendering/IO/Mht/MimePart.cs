/*
 * Represents one MIME body part as a header list plus a body stream. Content-Type,
 * Content-Transfer-Encoding and Content-ID are read and written as headers in that list. WriteTo
 * writes every header and a blank line, then the body. The body is written as quoted-printable
 * through QuotedPrintableEncoding, as base64 in 76-character lines, or otherwise as text decoded
 * with the writer's encoding. The body must be a MemoryStream when WriteTo runs, because it is
 * cast to one to get its bytes.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    internal class MimePart
    {
        private HeaderList headers;
        private Stream body;
        private const string ContentTypeKey = "Content-Type";
        private const string ContentTransferEncodingKey = "Content-Transfer-Encoding";
        private const string ContentIDKey = "Content-ID";

        /// <summary>
        /// The array is wrapped in a MemoryStream that is writable and exposes its buffer; a null
        /// array throws NullReferenceException at body.Length.
        /// </summary>
        public MimePart(
          string contentType,
          string transferEncoding,
          string contentID,
          byte[] body)
          : this(contentType, transferEncoding, contentID, (Stream)new MemoryStream(body, 0, body.Length, true, true))
        {
        }

        public MimePart(
          string contentType,
          string transferEncoding,
          string contentID,
          Stream body)
        {
            // The list must exist before the setters below use it; they add Content-Type,
            // Content-Transfer-Encoding and then Content-ID, in that order.
            this.headers = new HeaderList();
            this.ContentType = contentType;
            this.TransferEncoding = transferEncoding;
            this.ContentID = contentID;
            this.body = body;
        }

        internal string ContentType
        {
            get
            {
                Header header = this.headers["Content-Type"];
                return header != null ? header.Value : "";
            }
            // Unlike ContentID, a null value is stored as a header value rather than removing the
            // header; the getter returns "" only when the header is absent.
            set
            {
                Header header = this.headers["Content-Type"];
                if (header == null)
                    this.headers.Add(new Header("Content-Type", value));
                else
                    header.Value = value;
            }
        }

        internal virtual string TransferEncoding
        {
            get
            {
                Header header = this.headers["Content-Transfer-Encoding"];
                return header != null ? header.Value : "";
            }
            set
            {
                Header header = this.headers["Content-Transfer-Encoding"];
                if (header == null)
                    this.headers.Add(new Header("Content-Transfer-Encoding", value));
                else
                    header.Value = value;
            }
        }

        internal virtual string ContentID
        {
            get
            {
                Header header = this.headers["Content-ID"];
                return header != null ? header.Value : (string)null;
            }
            // A null value removes the Content-ID header; any other value updates the existing
            // header or appends a new one.
            set
            {
                if (value == null)
                {
                    Header header = this.headers["Content-ID"] ?? this.headers["Content-ID"];
                    if (header == null)
                        return;
                    this.headers.Remove(header);
                }
                else
                {
                    Header header = this.headers["Content-ID"];
                    if (header == null)
                        this.headers.Add(new Header("Content-ID", value));
                    else
                        header.Value = value;
                }
            }
        }

        internal HeaderList Headers => this.headers;

        internal Stream Body
        {
            get => this.body;
            // Setting a Body that is not a MemoryStream makes WriteTo throw InvalidCastException.
            set => this.body = value;
        }

        public virtual void WriteTo(TextWriter writer)
        {
            foreach (Header header in this.Headers)
                writer.Write(header.ToString());
            writer.WriteLine();
            // Encoding names compare case-insensitively, so "Base64" also takes the base64 branch
            // below.
            if (String.Compare(this.TransferEncoding, "quoted-printable", true) == 0)
            {
                QuotedPrintableEncoding.Encode(writer, ((MemoryStream)this.body).ToArray());
            }
            else
            {
                byte[] buffer = ((MemoryStream)this.body).ToArray();
                if (String.Compare(this.TransferEncoding, "base64", true) == 0)
                {
                    // Takes 4/3 of the byte count and rounds it up to a multiple of 4. For 10
                    // bytes this gives 13, rounded to 16, the Base64 length of 10 bytes.
                    int length = (int)(1.3333333333333333 * buffer.Length);
                    if (length % 4 != 0)
                        length += 4 - length % 4;

                    char[] inArray = new char[length];
                    Convert.ToBase64CharArray(buffer, 0, buffer.Length, inArray, 0);

                    int num1 = 0;
                    // Lines hold at most 76 characters, the MIME base64 line limit; the last line
                    // takes whatever is left.
                    int count = 76;
                    while (num1 < length)
                    {
                        count = Math.Min(count, length - num1);
                        writer.WriteLine(inArray, num1, count);
                        num1 += count;
                    }
                }
                else
                    writer.Write(writer.Encoding.GetString(buffer, 0, buffer.Length));
            }
        }
    }
}
