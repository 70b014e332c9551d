using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents an entire email message wrapped in a MIME object graph.
	/// </summary>
	internal class MimeMessage : MimePart
	{
		/// <summary>
		/// Created lazily by the Boundary property; the constructor triggers it while building
		/// Content-Type, and WriteTo reuses the same cached value.
		/// </summary>
		private string boundary;

		private readonly IList<MimePart> parts;

		private const string SubjectName = "Subject";
		private const string FromName = "From";
		private const string DateName = "Date";

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeMessage"/> class.
		/// </summary>
		/// <param name="subject">The subject of the email message.</param>
		/// <param name="from">The senders address.</param>
		public MimeMessage(string subject, string from)
			: this(subject, from, DateTime.Now.ToLongDateString())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeMessage"/> class.
		/// </summary>
		/// <param name="subject">The subject of the email message.</param>
		/// <param name="from">The senders address.</param>
		/// <param name="date">The date the message was sent.</param>
		public MimeMessage(string subject, string from, string date)
			: base(null, null, null, new byte[0])
		{
			boundary = null;
			parts = new List<MimePart>();
			From = from;
			Subject = subject;
			Date = date;
			Headers.Add(new MimeHeader("MIME-Version", "1.0"));

			// The boundary declared here must match the separator lines WriteTo emits, which holds
			// because both read the cached Boundary.
			var type = new StringBuilder();
			type.Append(@"multipart/related;");
			type.Append("\r\n\tboundary=\"");
			type.Append(Boundary);
			type.Append('"');
			ContentType = type.ToString();
		}

		/// <summary>
		/// Gets or sets the message date.
		/// </summary>
		internal string Date
		{
			get
			{
				var date = Headers[DateName];
				return date == null ? null : date.Value;
			}
			set
			{
				// Null removes the header, otherwise it is updated in place, so this setter never
				// adds a second Date header.
				var date = Headers[DateName];
				if (value == null)
				{
					if (date != null)
					{
						Headers.Remove(date);
					}
				}
				else if (date == null)
				{
					Headers.Add(new MimeHeader(DateName, value));
				}
				else
				{
					date.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the message sender.
		/// </summary>
		internal string From
		{
			get
			{
				var @from = Headers[FromName];
				return @from == null ? null : @from.Value;
			}
			set
			{
				// Null removes the header, otherwise it is updated in place, so this setter never
				// adds a second From header.
				var @from = Headers[FromName];
				if (value == null)
				{
					if (@from != null)
					{
						Headers.Remove(@from);
					}
				}
				else if (@from == null)
				{
					Headers.Add(new MimeHeader(FromName, value));
				}
				else
				{
					@from.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets all the child parts of this mime-encoded entity.
		/// </summary>
		/// <value>The parts.</value>
		public virtual IList<MimePart> Parts
		{
			get
			{
				return parts;
			}
		}

		/// <summary>
		/// Gets or sets the message subject.
		/// </summary>
		internal string Subject
		{
			get
			{
				var subject = Headers[SubjectName];
				return subject == null ? null : subject.Value;
			}

			set
			{
				// Null removes the header, otherwise it is updated in place, so this setter never
				// adds a second Subject header.
				var subject = Headers[SubjectName];
				if (value == null)
				{
					if (subject != null)
					{
						Headers.Remove(subject);
					}
				}
				else if (subject == null)
				{
					Headers.Add(new MimeHeader(SubjectName, value));
				}
				else
				{
					subject.Value = value;
				}
			}
		}

		private string Boundary
		{
			get
			{
				// Created once on first read; every later read returns the same string.
				return boundary ?? (boundary = CreateBoundaryString());
			}
		}

		/// <summary>
		/// The random fields make it unlikely that the boundary appears inside part content.
		/// </summary>
		private static string CreateBoundaryString()
		{
			var next = new Random();
			var buffer = new StringBuilder(256);
			buffer.Append("----=_NextPart");
			// The upper bound of Random.Next is exclusive, so these fields range over 000-998 and
			// 0000-9998.
			buffer.AppendFormat("_{0:D3}", next.Next(0, 999));
			buffer.AppendFormat("_{0:D4}", next.Next(0, 9999));
			buffer.AppendFormat("_{0:X8}", next.Next(0, Int32.MaxValue));
			buffer.AppendFormat(".{0:X8}", next.Next(0, Int32.MaxValue));

			return buffer.ToString();
		}

		/// <summary>
		/// Writes the full email message wrapped in MIME entities to the target stream.
		/// </summary>
        /// <param name="targetStream">The stream to write to.</param>
		public virtual void WriteTo(Stream targetStream)
		{
			// ASCII with CRLF line ends. The writer is flushed but not disposed, so the caller's
			// stream stays open.
			var stream = new StreamWriter(targetStream, Encoding.ASCII) { NewLine = "\r\n" };
			WriteTo(stream);
			stream.Flush();
		}

		/// <summary>
		/// Writes the full email message wrapped in MIME entities to the target TextWriter.
		/// </summary>
        /// <param name="writer">The writer to write to.</param>
		public override void WriteTo(TextWriter writer)
		{
			// Each header's ToString is expected to end its own line, since nothing is written
			// between headers.
			foreach (MimeHeader line in Headers)
			{
				writer.Write(line.ToString());
			}

			// The blank line ends the header block and is followed by the preamble text.
			writer.WriteLine();
			writer.WriteLine("This is a multi-part message in MIME format.");
			writer.WriteLine();

			// Each part is preceded by a "--boundary" line. With no parts, only the preamble and
			// the closing delimiter are written.
			foreach (var part in Parts)
			{
				writer.WriteLine("--" + Boundary);
				part.WriteTo(writer);
				writer.WriteLine();
			}

			// Create a closing boundry.
			writer.WriteLine("--" + Boundary + "--");
		}
	}
}
