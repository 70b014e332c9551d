/*
 * Models one MIME body part as a header list plus a body stream. Content-Type,
 * Content-Transfer-Encoding and Content-ID live in that list and are read and written through
 * properties that look up one header by name. WriteTo emits every header and a blank line, then
 * the body encoded according to TransferEncoding: quoted-printable through
 * QuotedPrintableEncoding, base64 in 76-character lines, or plain text otherwise. MimeMultipart
 * derives from this class and overrides WriteTo with its own multipart layout.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    /// <summary>
    /// Represents a basic MimePart.
    /// </summary>
    internal class MimePart 
    {
        private const string ContentTypeKey = "Content-Type";
        private const string ContentTransferEncodingKey = "Content-Transfer-Encoding";
        private const string ContentIDKey = "Content-ID";
        private HeaderList headers;
        private Stream body;

        /// <summary>
        /// Constructs a new MimePart instance.
        /// </summary>
        /// <param name="contentType">The content-type for the part.</param>
        /// <param name="transferEncoding">The content-transfer-encoding for the part</param>
        /// <param name="contentID"></param>
        /// <param name="body"></param>
        public MimePart(string contentType, string transferEncoding, string contentID,
            byte[] body) : 
            this(contentType, transferEncoding, contentID, new MemoryStream(body, 0, body.Length, true, true))
        {
        }

        /// <summary>
        /// WriteTo casts Body to MemoryStream, so a body of another stream type fails when written.
        /// The byte[] overload wraps the array in a writable MemoryStream.
        /// </summary>
        public MimePart(string contentType, string transferEncoding, string contentID,
            Stream body)
        {
            headers = new HeaderList();
            // The ContentType and TransferEncoding setters add a header even for null, while a
            // null ContentID adds none. MimeMultipart passes nulls here and sets ContentType
            // later, which updates that header in place.
            ContentType = contentType;
            TransferEncoding = transferEncoding;
            ContentID = contentID;
            this.body = body;
        }
		
        /// <summary>
        /// Returns the value of the Content-Type header
        /// </summary>
        internal string ContentType
        {
            get
            {
                Header header = headers[ContentTypeKey];
                if (header == null)
                {
                    // A missing header reads as an empty string, unlike ContentID, which reads as
                    // null.
                    return "";
                }
                return header.Value;
            }
            set
            {
                Header header = headers[ContentTypeKey];
                if (header == null)
                {
                    headers.Add(new Header(ContentTypeKey, value));
                }
                else
                {
                    header.Value = value;
                }
            }
        }


        /// <summary>
        /// Returns the value of the Content-Transfer-Encoding header
        /// </summary>
        internal virtual string TransferEncoding
        {
            get
            {
                Header header = headers[ContentTransferEncodingKey];
                if (header == null)
                {
                    return "";
                }
                return header.Value;
            }
            set
            {
                Header header = headers[ContentTransferEncodingKey];
                if (header == null)
                {
                    headers.Add(new Header(ContentTransferEncodingKey, value));
                }
                else
                {
                    header.Value = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the Content-ID header
        /// </summary>
        internal virtual string ContentID
        {
            get
            {
                Header header = headers[ContentIDKey];
                return (header != null ? header.Value : null);
            }

            set
            {
                // Null removes the header; otherwise the header is added once or updated in place.
                if (value == null)
                {
                    Header header = headers[ContentIDKey];
                    if (header != null)
                    {
                        headers.Remove(header);
                    }
                }
                else
                {
                    Header header = headers[ContentIDKey];
                    if (header == null)
                    {
                        headers.Add(new Header(ContentIDKey, value));
                    }
                    else
                    {
                        header.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a collection of protocol headers for this Part.
        /// </summary>
        internal HeaderList Headers
        {
            get
            {
                return headers;
            }
        }

        /// <summary>
        /// Returns the body of this MimePart.
        /// </summary>
        internal Stream Body
        {
            get
            {
                return body;
            }

            set
            {
                this.body = value;
            }
        }

        /// <summary>
        /// Writes the headers and the encoded body of this MimePart.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public virtual void WriteTo(TextWriter writer)
        {
            foreach (Header header in Headers)
            {
                writer.Write(header.ToString());
            }
            // A blank line separates the headers from the body.
            writer.WriteLine();

            // ToArray returns the whole stream regardless of its current position.
            byte[] byteArray = ((MemoryStream)body).ToArray();

            // The comparison ignores case, so "Base64" or "QUOTED-PRINTABLE" also match.
            if (String.Compare(TransferEncoding, "quoted-printable", true) == 0)
            {
                QuotedPrintableEncoding.Encode(writer, byteArray);
            }
            else if (String.Compare(TransferEncoding, "base64", true) == 0)
            {
                // Sizes the output as 4/3 of the byte count, rounded up to a multiple of 4. For 10
                // bytes, 13.33 truncates to 13 and is padded to 16, which is the Base64 length for
                // 10 bytes.
                int base64Length = (int)(4.0 / 3.0 * byteArray.Length);
                if ((base64Length % 4) != 0)
                {
                    base64Length += 4 - (base64Length % 4);
                }
                char[] charArray = new char[base64Length];
                Convert.ToBase64CharArray(byteArray, 0, byteArray.Length, charArray, 0);
                int i = 0;
                // Lines hold at most 76 characters, the MIME limit; for 100 characters this writes
                // 76 and then 24.
                int step = 76;
                while (i < base64Length)
                {
                    step = Math.Min(step, base64Length - i);
                    writer.WriteLine(charArray, i, step);
                    i += step;
                }
            }
            else
            {
                // Any other value, including the empty string for a missing header, writes the
                // bytes decoded with the writer's encoding. That encoding is ASCII when the call
                // comes through MimeMultipart.WriteTo(Stream).
                writer.Write(writer.Encoding.GetString(byteArray, 0, byteArray.Length));
            }
        }
    }
}
