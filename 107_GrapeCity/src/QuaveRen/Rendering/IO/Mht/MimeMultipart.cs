/*
 * Builds a multipart/related MIME message for MHT output. The constructor sets the MIME-Version,
 * From, Subject and Date headers and a Content-Type that names a random boundary. Callers add
 * MimePart objects to Parts, and WriteTo then emits the headers, a preamble, each part after a
 * boundary delimiter, and a closing delimiter. The boundary is created once and cached, so the
 * value in Content-Type matches every delimiter written later. Header-backed properties add,
 * update or remove a single entry in the inherited header list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    /// <summary>
    /// Class MimeMultipart
    /// </summary>
    internal class MimeMultipart: MimePart 
    {
        private const string SubjectKey = "Subject";
        private const string FromKey = "From";
        private const string DateKey = "Date";
        private string boundary;
        /// <summary>
        /// Child parts in write order; Parts returns this list itself, so callers add parts through
        /// it.
        /// </summary>
        private readonly IList<MimePart> parts;
        /// <summary>
        /// Constructor for MimeMultipart.
        /// </summary>
        /// <param name="subject">Mail subject</param>
        /// <param name="from">Mail from</param>
        public MimeMultipart(string subject, string from)
            : this(subject, from, DateTime.Now.ToLongDateString())
        {
        }

        /// <summary>
        /// Constructor for MimeMultipart.
        /// </summary>
        /// <param name="subject">Mail subject</param>
        /// <param name="from">Mail from</param>
        public MimeMultipart(string subject, string from, string date)
            : base(null, null, null, new byte[0])
        {
            // Null means no boundary yet; the Boundary getter creates one on first read.
            this.boundary = null;
            this.parts = new List<MimePart>();

            this.From = from;
            this.Subject = subject;
            this.Date = date;

            this.Headers.Add(new Header("MIME-Version", "1.0"));

            //Content-Type: multipart/related;
            //   boundary="----=_NextPart_000_0005_01C00AFC.CF13FEB0"

            StringBuilder sb = new StringBuilder();
            sb.Append("multipart/related;");
            // The boundary parameter sits on a folded continuation line, a CRLF followed by a tab,
            // inside the Content-Type value.
            sb.Append("\r\n\tboundary=\"");
            // This is the first read of Boundary, so the value is generated here, and every
            // delimiter WriteTo writes reuses it.
            sb.Append(this.Boundary);
            sb.Append('\"');

            this.ContentType = sb.ToString();
        }

        internal string Date
        {
            get
            {
                Header header = this.Headers[DateKey];
                return (header != null ? header.Value : null);
            }

            set
            {
                Header header;
                // Null removes any Date header. Otherwise an existing header is updated in place,
                // so this setter never adds a second Date header.
                if (value == null)
                {
                    header = this.Headers[DateKey];
                    if (header != null)
                    {
                        this.Headers.Remove(header);
                    }
                }
                else
                {
                    header = this.Headers[DateKey];
                    if (header == null)
                    {
                        this.Headers.Add(new Header(DateKey, value));
                    }
                    else
                    {
                        header.Value = value;
                    }
                }
            }
        }
        /// <summary>
        /// From and Subject follow the same pattern as Date: a missing header reads as null, and
        /// assigning null removes it.
        /// </summary>
        internal string From
        {
            get
            {
                Header header = this.Headers[FromKey];
                return (header != null ? header.Value : null);
            }

            set
            {
                Header header;
                if (value == null)
                {
                    header = this.Headers[FromKey];
                    if (header != null)
                    {
                        this.Headers.Remove(header);
                    }
                }
                else
                {
                    header = this.Headers[FromKey];
                    if (header == null)
                    {
                        this.Headers.Add(new Header(FromKey, value));
                    }
                    else
                    {
                        header.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Property Parts
        /// </summary>
        public virtual IList<MimePart> Parts
        {
            get
            {
                return this.parts;
            }
        }

        internal string Subject
        {
            get
            {
                Header header = this.Headers[MimeMultipart.SubjectKey];
                return (header != null ? header.Value : null);
            }

            set
            {
                Header header;
                if (value == null)
                {
                    header = this.Headers[MimeMultipart.SubjectKey];
                    if (header != null)
                    {
                        this.Headers.Remove(header);
                    }
                }
                else
                {
                    header = this.Headers[MimeMultipart.SubjectKey];
                    if (header == null)
                    {
                        this.Headers.Add(new Header(MimeMultipart.SubjectKey, value));
                    }
                    else
                    {
                        header.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Property Boundary
        /// </summary>
        private string Boundary
        {
            get
            {
                if (this.boundary == null)
                {
                    this.boundary = MimeMultipart.CreateNewBoundary();
                }
                return this.boundary;
            }
        }

        /// <summary>
        /// Four random fields, zero-padded decimal then hex, for example
        /// ----=_NextPart_042_0731_1A2B3C4D.00FF1234. Next's upper bound is exclusive, so the
        /// fields stay within 3, 4, 8 and 8 characters.
        /// </summary>
        private static string CreateNewBoundary()
        {
            Random random = new Random();
            StringBuilder sb = new StringBuilder(256);

            sb.Append("----=_NextPart");
            sb.AppendFormat("_{0:D3}", random.Next(0, 999));
            sb.AppendFormat("_{0:D4}", random.Next(0, 9999));
            sb.AppendFormat("_{0:X8}", random.Next(0, int.MaxValue));
            sb.AppendFormat(".{0:X8}", random.Next(0, int.MaxValue));

            return sb.ToString();
        }

        /// <summary>
        /// Writes a MimeMultipart.
        /// </summary>
        /// <param name="targetStream">The stream to write to.</param>
        public virtual void WriteTo(Stream targetStream)
        {
            // Uses ASCII with CRLF line endings. Part bodies without a recognized transfer
            // encoding are decoded with this writer's encoding.
            StreamWriter sw = new StreamWriter(targetStream, Encoding.ASCII);
            sw.NewLine = "\r\n";
            this.WriteTo(sw);
            // The writer is flushed but not disposed, so targetStream stays open for the caller.
            sw.Flush();
        }

        public override void WriteTo(TextWriter writer)
        {
            // No separator is added between headers here; the empty line that follows ends the
            // header block.
            foreach (Header header in this.Headers)
            {
                writer.Write(header.ToString());
            }
            writer.WriteLine();

            // The preamble text and a blank line come before the first delimiter.
            writer.WriteLine("This is a multi-part message in MIME format.");
            writer.WriteLine();

            foreach (MimePart part in this.Parts)
            {
                // Each part is preceded by --boundary and followed by a line break. The final
                // delimiter, with a trailing --, closes the body.
                writer.WriteLine("--" + this.Boundary);

                part.WriteTo(writer);
                writer.WriteLine();
            }
            
            writer.WriteLine("--" + this.Boundary + "--");
        }
    }
}
