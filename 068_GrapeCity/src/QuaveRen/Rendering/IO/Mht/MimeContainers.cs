/*
 * Builds and serializes a MIME multipart message. HeaderList holds a part's headers in insertion
 * order. MimePart pairs those headers with an in-memory body and writes the body in its transfer
 * encoding. MimeMultipart is a part whose own body is never written; it writes its headers, a
 * preamble and each child part between boundary lines, and QuotedPrintableEncoding produces the
 * text-part output. Header values are set through properties that add a header the first time and
 * update it afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
	/// <summary>
	/// An ordered list of headers. Lookup by name is case-insensitive and returns the first match,
	/// while the full-header searches compare against each header's ToString text.
	/// </summary>
	class HeaderList : IEnumerable, ICollection
	{
		private ArrayList headers = new ArrayList();

		public HeaderList()
		{ }

		public HeaderList(Header header)
		{
			headers.Add(header);
		}

		/// <summary>
		/// Null entries are skipped here, in the copy constructor and in Add(Header[]), but
		/// Add(Header) stores whatever it is given.
		/// </summary>
		public HeaderList(Header[] headers)
		{
			foreach (Header header in headers)
			{
				if (header != null)
				{
					this.headers.Add(header);
				}
			}
		}

		public HeaderList(HeaderList headers)
		{
			foreach (Header header in headers)
			{
				if (header != null)
				{
					this.headers.Add(header);
				}
			}
		}

		public void Clear()
		{
			headers.Clear();
		}

		public int Count => headers.Count;

		public Header this[int index]
		{
			get => (Header)headers[index];
			set => headers[index] = value;
		}

		public Header this[string headerName]
		{
			get
			{
				foreach (Header header in headers)
				{
					if (string.Compare(header.Name, headerName, true) == 0)
					{
						return header;
					}
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return headers.GetEnumerator();
		}


		public int Add(Header header)
		{
			return headers.Add(header);
		}

		/// <summary>
		/// Returns the total count after adding, not an index.
		/// </summary>
		public int Add(Header[] headers)
		{
			foreach (Header header in headers)
			{
				if (header != null)
				{
					this.headers.Add(header);
				}
			}
			return this.headers.Count;
		}

		public int IndexOf(Header header)
		{
			return headers.IndexOf(header);
		}

		/// <summary>
		/// Returns -1 for null or empty input, or when nothing matches.
		/// </summary>
		public int IndexOf(string fullHeader, bool ignoreCase)
		{
			if (fullHeader == null || fullHeader == "")
				return -1;

			int i = 0;
			foreach (Header header in this)
			{
				if (string.Compare(fullHeader, header.ToString(), ignoreCase) == 0)
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		public void Remove(Header header)
		{
			headers.Remove(header);
		}

		public void RemoveAt(int index)
		{
			// Out-of-range indexes are ignored, so Remove(fullHeader, ignoreCase) does nothing
			// when there is no match, because it passes -1.
			if (index < 0 || index >= headers.Count)
			{
				return;
			}
			headers.RemoveAt(index);
		}

		public bool Exists(string fullHeader, bool ignoreCase)
		{
			if (fullHeader == null || fullHeader == "")
				return false;

			foreach (Header header in this)
			{
				if (string.Compare(header.ToString(), fullHeader, ignoreCase) == 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool Exists(Header header)
		{
			return headers.Contains(header);
		}

		/// <summary>
		/// Matches are collected first and removed afterwards, because removing during the foreach
		/// would invalidate the enumerator.
		/// </summary>
		public void RemoveAll(string name, bool ignoreCase)
		{
			ArrayList removeList = new ArrayList();
			foreach (Header header in this)
			{
				if (string.Compare(name, header.Name, ignoreCase) == 0)
				{
					removeList.Add(header);
				}
			}

			foreach (Header header in removeList)
			{
				headers.Remove(header);
			}
		}

		public void Remove(string fullHeader, bool ignoreCase)
		{
			RemoveAt(IndexOf(fullHeader, ignoreCase));
		}

		public override string ToString()
		{
			string str = "";
			foreach (Header header in this)
			{
				str += header.ToString();
			}
			return str;
		}

		public void CopyTo(Array array, int index)
		{
			headers.CopyTo(array, index);
		}

		public bool IsSynchronized => headers.IsSynchronized;

		public object SyncRoot => headers.SyncRoot;
	}

	class MimeMultipart : MimePart
	{
		private string boundary;
		private readonly IList<MimePart> parts;
		private const string SubjectKey = "Subject";
		private const string FromKey = "From";
		private const string DateKey = "Date";

		/// <summary>
		/// The date defaults to the current local date as a long date string in the current
		/// culture.
		/// </summary>
		public MimeMultipart(string subject, string from) : this(subject, from, DateTime.Now.ToLongDateString())
		{
		}

		/// <summary>
		/// The base constructor receives a null content type, encoding and ID and an empty body.
		/// Content-Type is then set to multipart/related, with the boundary parameter on a folded
		/// continuation line.
		/// </summary>
		public MimeMultipart(string subject, string from, string date) : base(null, null, null, new byte[] { })
		{
			boundary = null;
			parts = new List<MimePart>();
			From = from;
			Subject = subject;
			Date = date;
			Headers.Add(new Header("MIME-Version", "1.0"));
			StringBuilder contentTypeValueBuilder = new StringBuilder();

			contentTypeValueBuilder.Append("multipart/related;");
			contentTypeValueBuilder.Append("\r\n\tboundary=\"");
			contentTypeValueBuilder.Append(Boundary);
			contentTypeValueBuilder.Append('"');

			ContentType = contentTypeValueBuilder.ToString();
		}

		/// <summary>
		/// A null value removes the header, and any other value updates the existing header or adds
		/// one, so only one Date header is kept through this property. From and Subject work the
		/// same way.
		/// </summary>
		internal string Date
		{
			set
			{
				if (value == null)
				{
					var header = Headers[DateKey];
					if (header != null)
					{
						Headers.Remove(header);
					}
				}
				else
				{
					var header = Headers[DateKey];
					if (header == null)
					{
						Headers.Add(new Header(DateKey, value));
					}
					else
					{
						header.Value = value;
					}
				}
			}
			get
			{
				Header header = Headers[DateKey];
				if (header == null)
				{
					return null;
				}
				return header.Value;
			}
		}

		internal string From
		{
			set
			{
				if (value == null)
				{
					var header = Headers[FromKey];
					if (header != null)
					{
						Headers.Remove(header);
					}
				}
				else
				{
					var header = Headers[FromKey];
					if (header == null)
					{
						Headers.Add(new Header(FromKey, value));
					}
					else
					{
						header.Value = value;
					}
				}
			}
			get
			{
				Header header = Headers[FromKey];
				if (header == null)
				{
					return null;
				}
				return header.Value;
			}
		}

		public virtual IList<MimePart> Parts => parts;

		internal string Subject
		{
			set
			{
				if (value == null)
				{
					var header = Headers[SubjectKey];
					if (header != null)
					{
						Headers.Remove(header);
					}
				}
				else
				{
					var header = Headers[SubjectKey];
					if (header == null)
					{
						Headers.Add(new Header(SubjectKey, value));
					}
					else
					{
						header.Value = value;
					}
				}
			}
			get
			{
				Header header = Headers[SubjectKey];
				if (header == null)
				{
					return null;
				}
				return header.Value;
			}
		}

		private string Boundary
		{
			get
			{
				// The boundary is created once and cached, so the Content-Type parameter and every
				// boundary line in WriteTo use the same string.
				if (boundary == null)
				{
					boundary = CreateNewBoundary();
				}
				return boundary;
			}
		}

		private static string CreateNewBoundary()
		{
			// The boundary is a fixed prefix followed by random fields: three decimal digits, four
			// decimal digits, and two eight-digit hex numbers joined by a dot.
			Random r = new Random();
			StringBuilder sb = new StringBuilder(256);
			sb.Append("----=_NextPart");
			sb.AppendFormat("_{0:D3}", r.Next(0, 999));
			sb.AppendFormat("_{0:D4}", r.Next(0, 9999));
			sb.AppendFormat("_{0:X8}", r.Next(0, Int32.MaxValue));
			sb.AppendFormat(".{0:X8}", r.Next(0, Int32.MaxValue));
			return sb.ToString();
		}

		public virtual void WriteTo(Stream targetStream)
		{
			// Uses ASCII with CRLF line ends. The overload taking a TextWriter uses whatever
			// encoding and newline that writer already has.
			StreamWriter writer = new StreamWriter(targetStream, Encoding.ASCII);
			writer.NewLine = "\r\n";
			WriteTo(writer);
			writer.Flush();
		}

		public override void WriteTo(TextWriter writer)
		{
			// write our headers
			foreach (Header header in Headers)
			{
				writer.Write(header.ToString());
			}

			// http://www.w3.org/Protocols/rfc1341/7_2_Multipart.html
			// predefine message
			writer.WriteLine();
			// MIME readers skip this preamble. Each part follows a "--boundary" line, and the
			// message ends with "--boundary--".
			writer.WriteLine("This is a multi-part message in MIME format.");
			writer.WriteLine();
			foreach (MimePart part in Parts)
			{
				writer.WriteLine("--" + Boundary);
				part.WriteTo(writer);
				writer.WriteLine();
			}

			writer.WriteLine("--" + Boundary + "--");
		}
	}

	class MimePart
	{
		private HeaderList headers;
		private Stream body;
		private const string ContentTypeKey = "Content-Type";
		private const string ContentTransferEncodingKey = "Content-Transfer-Encoding";
		private const string ContentIDKey = "Content-ID";

		/// <summary>
		/// The byte array is wrapped in a publicly visible MemoryStream, because WriteTo casts the
		/// body to MemoryStream.
		/// </summary>
		public MimePart(string contentType, string transferEncoding, string contentID, byte[] body)
			: this(contentType, transferEncoding, contentID, new MemoryStream(body, 0,
				body.Length, true, true))
		{
		}

		public MimePart(string contentType, string transferEncoding, string contentID, Stream body)
		{
			headers = new HeaderList();
			ContentType = contentType;
			TransferEncoding = transferEncoding;
			ContentID = contentID;
			this.body = body;
		}

		/// <summary>
		/// A missing header reads as an empty string. Unlike ContentID, setting null keeps the
		/// header, with a null value.
		/// </summary>
		internal string ContentType
		{
			set
			{
				var header = headers[ContentTypeKey];
				if (header == null)
				{
					headers.Add(new Header(ContentTypeKey, value));
				}
				else
				{
					header.Value = value;
				}
			}
			get
			{
				Header header = headers[ContentTypeKey];
				if (header == null)
				{
					return "";
				}
				return header.Value;
			}
		}

		internal virtual string TransferEncoding
		{
			set
			{
				var header = headers[ContentTransferEncodingKey];
				if (header == null)
				{
					headers.Add(new Header(ContentTransferEncodingKey, value));
				}
				else
				{
					header.Value = value;
				}
			}
			get
			{
				Header header = headers[ContentTransferEncodingKey];
				if (header == null)
				{
					return "";
				}
				return header.Value;
			}
		}

		/// <summary>
		/// Setting null removes the Content-ID header, and a missing header reads as null rather
		/// than empty.
		/// </summary>
		internal virtual string ContentID
		{
			set
			{
				if (value == null)
				{
					var header = headers[ContentIDKey];
					if (header != null)
					{
						headers.Remove(header);
					}
				}
				else
				{
					var header = headers[ContentIDKey];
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
			get
			{
				Header header = headers[ContentIDKey];
				if (header == null)
				{
					return null;
				}
				return header.Value;
			}
		}

		internal HeaderList Headers => headers;

		internal Stream Body
		{
			set => body = value;
			get => body;
		}

		public virtual void WriteTo(TextWriter writer)
		{
			// write our headers
			foreach (Header header in Headers)
			{
				writer.Write(header.ToString());
			}

			//write empty line
			writer.WriteLine();

			// Get the bodyData;
			byte[] bodyData = ((MemoryStream)body).ToArray();

			// Append the body to
			if (string.Compare(TransferEncoding, "quoted-printable", true) == 0)
			{
				// Encoding names are compared case-insensitively. The body bytes come from
				// MemoryStream.ToArray, which also works after the stream is closed.
				QuotedPrintableEncoding.Encode(writer, bodyData);
			}
			else if (string.Compare(TransferEncoding, "base64", true) == 0)
			{
				// Properly size the buffer to avoid excess reallocations..
				int len = (int)(bodyData.Length * 1.3333333333333333);
				// The estimate is rounded up to a multiple of 4, the length Base64 produces. For
				// example, 10 bytes give 13, then 16 characters, which is exactly the 4 * ceil(10
				// / 3) that ToBase64CharArray writes.
				if (len % 4 != 0)
				{
					len += 4 - len % 4;
				}
				char[] encoded = new char[len];
				Convert.ToBase64CharArray(bodyData, 0, bodyData.Length, encoded, 0);
				int encodedPosition = 0;
				int byteBlockSize = 76; // Should have line breaks every 76 characters
				// The encoded text goes out in lines of at most 76 characters, with the last line
				// taking the remainder; 100 characters give lines of 76 and 24.
				while (encodedPosition < len)
				{
					byteBlockSize = Math.Min(byteBlockSize, len - encodedPosition);
					writer.WriteLine(encoded, encodedPosition, byteBlockSize);
					encodedPosition += byteBlockSize;
				}
			}
			else // write the data out as-is
			{
				// Any other encoding writes the bytes as text decoded with the writer's own
				// encoding.
				writer.Write(writer.Encoding.GetString(bodyData, 0, bodyData.Length));
			}
		}
	}

	/// <summary>
	/// Writes bytes as quoted-printable text, with lines of at most 76 characters including the '='
	/// of a soft break. Empty input writes nothing.
	/// </summary>
	class QuotedPrintableEncoding
	{
		static readonly char[] UpperCaseHexDigit = {
												   '0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'
											   };

		public static void Encode(TextWriter writer, byte[] sourceBytes)
		{
			if (sourceBytes == null)
			{
				throw new ArgumentNullException("sourceBytes");
			}
			if (sourceBytes.Length == 0)
			{
				return;
			}

			char[] encoding = new char[3];
			encoding[0] = '=';
			int lineCount = 0;
			int numBytes = sourceBytes.Length;

			for (int i = 0; i < sourceBytes.Length; i++)
			{
				byte b = sourceBytes[i];

				// Inserting soft line break if the line reached max lenght 75 symbols
				if (lineCount == 75)
				{
					// A soft break ("=" then CRLF) is written before any byte once the line holds
					// 75 characters.
					writer.Write("=\r\n");
					lineCount = 0;
				}

				// Printable ASCII from 33 to 126 is copied, except '=' (61), which goes to the
				// escape branch and becomes "=3D".
				if ((b > 32 && b < 61) || (b > 61 && b < 127))
				{
					writer.Write((char)b);
					lineCount++;
				}
				else if (b == '\r' && i < numBytes - 1 && sourceBytes[i + 1] == '\n')
				{
					// A CR LF pair passes through as a hard line break and restarts the count. A
					// lone CR or LF is escaped.
					writer.Write("\r\n");
					lineCount = 0;
					i++;
				}
				else
				{
					// According to spec trailing whitespace must always be encoded
					if ((b == '\t' || b == ' '))
					{
						// Space and tab stay literal unless the line is full or a CR LF follows,
						// in which case they are escaped as =20 or =09.
						bool followedByEOL = ((i < numBytes - 2) && sourceBytes[i + 1] == '\r' && sourceBytes[i + 2] == '\n');
						if (lineCount < 75 && !followedByEOL)
						{
							writer.Write((char)b);
							lineCount++;
							continue;
						}
					}

					// Breaking when the count is over 72 keeps a three-character escape within the
					// 75-character limit.
					if (lineCount > 72)
					{
						writer.Write("=\r\n");
						lineCount = 0;
					}
					encoding[0] = '=';
					// Writes the high nibble, then the low nibble, in uppercase hex; byte 0xE9
					// becomes "=E9".
					encoding[1] = UpperCaseHexDigit[(b >> 4) & 0xf];
					encoding[2] = UpperCaseHexDigit[b & 0xf];
					lineCount += 3;
					writer.Write(encoding);
				}
			}
		}
	}
}
