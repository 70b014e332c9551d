using System;
using System.IO;

#pragma warning disable 1591
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents an entity of any kind, most often encountered in an email message.
	/// </summary>
	internal class MimePart
	{
		private MimeHeaderCollection headers;
		private Stream body;

		/// <summary>
		/// Defines the content type name.
		/// </summary>
		private const string ContentTypeName = "Content-Type";

		/// <summary>
		/// Defines the content transfer encoding name.
		/// </summary>
		private const string ContentTransferEncodingName = "Content-Transfer-Encoding";

		/// <summary>
		/// Defines the content ID name.
		/// </summary>
		private const string ContentIDName = "Content-ID";

		/// <summary>
		/// Creates a new instance of an entity.
		/// </summary>
		/// <param name="contentType">The type of content supplied.</param>
		/// <param name="transferEncoding">The content encoding mechanism.</param>
		/// <param name="contentID">The unique ID for the content (in this email message).</param>
		/// <param name="body">The body of the entity.</param>
		public MimePart(string contentType, string transferEncoding, string contentID, byte[] body)
			: this(
				contentType,
				transferEncoding,
				contentID,
				new MemoryStream(body, 0, body.Length, true, true))
		{
		}

		/// <summary>
		/// Creates a new instance of an entity.
		/// </summary>
		/// <param name="contentType">The type of content supplied.</param>
		/// <param name="transferEncoding">The content encoding mechanism.</param>
		/// <param name="contentID">The unique ID for the content (in this email message).</param>
		/// <param name="body">The body of the entity.</param>
		public MimePart(string contentType, string transferEncoding, string contentID, Stream body)
		{
			headers = new MimeHeaderCollection();
			// Unlike ContentId, this setter never removes the header; a null value is stored as
			// is.
			ContentType = contentType;
			ContentTransferEncoding = transferEncoding;
			ContentId = contentID;
			this.body = body;
		}

		/// <summary>
		/// Gets or sets the entity content type.
		/// </summary>
		internal string ContentType
		{
			get
			{
				var value = Headers[ContentTypeName];
				// An empty string is returned when the header is absent, so the comparisons in
				// WriteTo never receive null.
				return value == null ? "" : value.Value;
			}

			set
			{
				var headerValue = Headers[ContentTypeName];

				if (headerValue == null)
				{
                    Headers.Add(new MimeHeader(ContentTypeName, value));
				}
				else
				{
					headerValue.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the transfer encoding used for this entity.
		/// </summary>
		internal virtual string ContentTransferEncoding
		{
			get
			{
				var value = Headers[ContentTransferEncodingName];
				return value == null ? "" : value.Value;
			}

			set
			{
				var headerValue = Headers[ContentTransferEncodingName];

				if (headerValue == null)
				{
                    Headers.Add(new MimeHeader(ContentTransferEncodingName, value));
				}
				else
				{
					headerValue.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the unique content ID.
		/// </summary>
		internal virtual string ContentId
		{
			get
			{
				var value = Headers[ContentIDName];
				return value == null ? null : value.Value;
			}

			set
			{
				var id = Headers[ContentIDName];
				if (value == null)
				{
					if (id != null)
					{
						Headers.Remove(id);
					}
				}
				else if (id == null)
				{
					Headers.Add(new MimeHeader(ContentIDName, value));
				}
				else
				{
					id.Value = value;
				}
			}
		}

		/// <summary>
        /// Gets the collection of email message headers.
		/// </summary>
		internal MimeHeaderCollection Headers
		{
			get
			{
				return headers;
			}
		}

		/// <summary>
		/// Gets the entity body.
		/// </summary>
		/// <value>The body.</value>
		internal Stream Body
		{
			get
			{
				return body;
			}
			set
			{
				body = value;
			}
		}

		/// <summary>
		/// Writes this instance to the supplied <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="writer">The text writer to write to.</param>
		public virtual void WriteTo(TextWriter writer)
		{
			foreach (MimeHeader line in Headers)
			{
				writer.Write(line.ToString());
			}

			writer.WriteLine();
			// Any Body other than a MemoryStream makes this cast throw InvalidCastException.
			byte[] content = ((MemoryStream)body).ToArray();

			// Encoding names are matched case-insensitively; an unrecognised name falls through to
			// plain text output.
			if (string.Compare(ContentTransferEncoding, "quoted-printable", true) == 0)
            {
                QuotedPrintableEncoder.Encode(writer, content);
			}
			else if (string.Compare(ContentTransferEncoding, "base64", true) == 0)
			{
				const int CharsPerLine = 76;
				// This is the base64 length rounded up to a multiple of 4. Example: 10 bytes gives
				// 13, padded to 16, which is the base64 length of 10 bytes.
				int count = (int)(content.Length * 1.3333333333333333);

				if ((count % 4) != 0)
				{
					count += 4 - (count % 4);
				}

				var chars = new char[count];
				Convert.ToBase64CharArray(content, 0, content.Length, chars, 0);

				int ctr = 0;
				int len = CharsPerLine;

				// Output is written in lines of 76 characters; the last line may be shorter.
				while (ctr < count)
				{
					len = Math.Min(len, count - ctr);
					writer.WriteLine(chars, ctr, len);
					ctr += len;
				}
			}
			else
			{
				// Bytes are decoded with the writer's own encoding; with the ASCII writer from
				// MimeMessage, non-ASCII bytes do not survive.
				writer.Write(writer.Encoding.GetString(content, 0, content.Length));
			}
		}
	}
}
#pragma warning restore 1591
