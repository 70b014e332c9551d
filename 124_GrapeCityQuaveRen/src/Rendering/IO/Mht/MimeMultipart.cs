/*
 * Builds a multipart/related MIME message. The constructor gives it an empty body, then adds From,
 * Subject, Date and MIME-Version headers and a Content-Type that names a random boundary. Callers
 * add parts to the Parts list. WriteTo then writes the headers, a preamble line, each part after a
 * boundary delimiter, and a closing delimiter. The boundary is created once, on first read during
 * construction, so the Content-Type and every delimiter share it.
 */
using GrapeCity.QuaveRen.Rendering.IO.Mht;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    internal class MimeMultipart : MimePart
    {
        private string boundary;
        private readonly IList<MimePart> parts;
        private const string SubjectKey = "Subject";
        private const string FromKey = "From";
        private const string DateKey = "Date";

        /// <summary>
        /// The default date is the local current date as a long date string, which follows the
        /// current culture.
        /// </summary>
        public MimeMultipart(string subject, string from)
          : this(subject, from, DateTime.Now.ToLongDateString())
        {
        }

        /// <summary>
        /// The base part starts with an empty body and null header values; ContentType is replaced
        /// below once the boundary exists.
        /// </summary>
        public MimeMultipart(string subject, string from, string date)
          : base((string)null, (string)null, (string)null, new byte[0])
        {
            // Leaving the boundary null makes the Boundary getter create it on first read.
            this.boundary = (string)null;
            this.parts = (IList<MimePart>)new List<MimePart>();
            this.From = from;
            this.Subject = subject;
            this.Date = date;
            // Headers are written in insertion order, so MIME-Version follows the headers the base
            // constructor and the three setters added.
            this.Headers.Add(new Header("MIME-Version", "1.0"));
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("multipart/related;");
            // The boundary parameter goes on a continuation line that starts with a tab, inside
            // double quotes.
            stringBuilder.Append("\r\n\tboundary=\"");
            stringBuilder.Append(this.Boundary);
            stringBuilder.Append('"');
            this.ContentType = stringBuilder.ToString();
        }

        internal string Date
        {
            get
            {
                Header header = this.Headers["Date"];
                return header != null ? header.Value : (string)null;
            }
            // A null value removes the Date header if it is present; any other value updates the
            // existing header in place or appends a new one.
            set
            {
                if (value == null)
                {
                    Header header = this.Headers["Date"] ?? this.Headers["Date"];
                    if (header == null)
                        return;
                    this.Headers.Remove(header);
                }
                else
                {
                    Header header = this.Headers["Date"];
                    if (header == null)
                        this.Headers.Add(new Header("Date", value));
                    else
                        header.Value = value;
                }
            }
        }

        internal string From
        {
            get
            {
                Header header = this.Headers["From"];
                return header != null ? header.Value : (string)null;
            }
            // Same add, update or remove rules as Date, keyed on "From".
            set
            {
                if (value == null)
                {
                    Header header = this.Headers["From"] ?? this.Headers["From"];
                    if (header == null)
                        return;
                    this.Headers.Remove(header);
                }
                else
                {
                    Header header = this.Headers["From"];
                    if (header == null)
                        this.Headers.Add(new Header("From", value));
                    else
                        header.Value = value;
                }
            }
        }

        /// <summary>
        /// This is the live list: parts added to it before WriteTo are written in list order.
        /// </summary>
        public virtual IList<MimePart> Parts => (IList<MimePart>)this.parts;

        internal string Subject
        {
            get
            {
                Header header = this.Headers["Subject"];
                return header != null ? header.Value : (string)null;
            }
            // Same add, update or remove rules as Date, keyed on "Subject".
            set
            {
                if (value == null)
                {
                    Header header = this.Headers["Subject"] ?? this.Headers["Subject"];
                    if (header == null)
                        return;
                    this.Headers.Remove(header);
                }
                else
                {
                    Header header = this.Headers["Subject"];
                    if (header == null)
                        this.Headers.Add(new Header("Subject", value));
                    else
                        header.Value = value;
                }
            }
        }

        private string Boundary
        {
            get
            {
                if (this.boundary == null)
                    this.boundary = MimeMultipart.CreateNewBoundary();
                return this.boundary;
            }
        }

        /// <summary>
        /// Builds values like "----=_NextPart_042_0137_0A1B2C3D.4E5F6A7B" from four random numbers:
        /// a zero-padded three-digit and a four-digit decimal, then two eight-digit uppercase hex
        /// values.
        /// </summary>
        private static string CreateNewBoundary()
        {
            Random random = new Random();
            StringBuilder stringBuilder = new StringBuilder(256);
            stringBuilder.Append("----=_NextPart");
            stringBuilder.AppendFormat("_{0:D3}", (object)random.Next(0, 999));
            stringBuilder.AppendFormat("_{0:D4}", (object)random.Next(0, 9999));
            stringBuilder.AppendFormat("_{0:X8}", (object)random.Next(0, int.MaxValue));
            stringBuilder.AppendFormat(".{0:X8}", (object)random.Next(0, int.MaxValue));
            return stringBuilder.ToString();
        }

        public virtual void WriteTo(Stream targetStream)
        {
            // ASCII encoding turns any non-ASCII character into '?', and the CRLF newline gives
            // the line endings MIME expects.
            StreamWriter streamWriter = new StreamWriter(targetStream, Encoding.ASCII);
            streamWriter.NewLine = "\r\n";
            this.WriteTo((TextWriter)streamWriter);
            // The writer is flushed but not disposed, so targetStream stays open for the caller.
            streamWriter.Flush();
        }

        public override void WriteTo(TextWriter writer)
        {
            foreach (Header header in this.Headers)
                writer.Write(header.ToString());
            // The empty line ends the header block before the preamble text.
            writer.WriteLine();
            writer.WriteLine("This is a multi-part message in MIME format.");
            writer.WriteLine();
            foreach (MimePart mimePart in (IEnumerable<MimePart>)this.Parts)
            {
                // Each part starts after a "--boundary" line and ends with an empty line; the
                // final delimiter adds a trailing "--".
                writer.WriteLine("--" + this.Boundary);
                mimePart.WriteTo(writer);
                writer.WriteLine();
            }
            writer.WriteLine("--" + this.Boundary + "--");
        }
    }
}
