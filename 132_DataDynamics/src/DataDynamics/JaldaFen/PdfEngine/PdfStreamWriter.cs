using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Export.Pdf.Enums;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// Writes the body of a PDF file: lines of PDF syntax (one byte a character, CR LF line ends),
	/// numbered indirect objects ("n 0 obj" ... "endobj") and raw stream data. It keeps the start of
	/// each object it writes, so the caller can build the cross-reference table from the object sizes.
	/// An object's number is taken at StartObj and the next number is reserved at EndObj, so inside an
	/// object GetCurrentObjectID is the object's own number and between objects the number of the next one.
	/// </summary>
	internal sealed class PdfStreamWriter
	{
		private const string NewLine = "\r\n";
		private readonly Stream _stream;
		private readonly List<long> _objectStarts = new List<long>();
		private long _position;
		private long _lastObjectEnd;
		private int _currentObjectId = 1;

		public PdfStreamWriter(Stream stream, PdfVersion version)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			_stream = stream;
			Version = version;
		}

		public PdfVersion Version { get; }

		/// <summary>Numbers the objects of this writer from <paramref name="id"/> on.</summary>
		public void SetStartingObjectID(int id)
		{
			_currentObjectId = id;
		}

		public int GetCurrentObjectID()
		{
			return _currentObjectId;
		}

		public int GetObjectCount()
		{
			return _objectStarts.Count;
		}

		/// <summary>Bytes from the start of object <paramref name="index"/> to the start of the next one.</summary>
		public int GetObjectSize(int index)
		{
			long end = index + 1 < _objectStarts.Count ? _objectStarts[index + 1] : _lastObjectEnd;
			return (int)(end - _objectStarts[index]);
		}

		/// <summary>Bytes written so far: the offset of the next byte in the file.</summary>
		public long GetStreamPosition()
		{
			return _position;
		}

		public int StartObj()
		{
			_objectStarts.Add(_position);
			WriteRaw(_currentObjectId.ToString(CultureInfo.InvariantCulture) + " 0 obj" + NewLine);
			return _currentObjectId;
		}

		public void EndObj()
		{
			WriteRaw("endobj" + NewLine);
			_lastObjectEnd = _position;
			_currentObjectId++;
		}

		/// <summary>Ends the data of a stream object: the end of line that precedes "endstream", then "endstream".</summary>
		public void WriteEndStreamLine()
		{
			WriteRaw(NewLine + "endstream" + NewLine);
		}

		public void Write(string text)
		{
			WriteRaw(text);
		}

		public void Write(char c)
		{
			WriteRaw(c.ToString());
		}

		public void Write(string format, params object[] args)
		{
			WriteRaw(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public void Write(byte[] data)
		{
			Write(data, 0, data.Length);
		}

		public void Write(byte[] data, int offset, int count)
		{
			_stream.Write(data, offset, count);
			_position += count;
		}

		public void WriteLine()
		{
			WriteRaw(NewLine);
		}

		public void WriteLine(string text)
		{
			WriteRaw(text + NewLine);
		}

		public void WriteLine(string format, params object[] args)
		{
			Write(format, args);
			WriteRaw(NewLine);
		}

		/// <summary>
		/// Copies what <paramref name="other"/> wrote (its stream must be seekable, e.g. a memory stream)
		/// to the end of this writer. Its objects become this writer's objects, and numbering goes on after them.
		/// </summary>
		public void Append(PdfStreamWriter other)
		{
			if (other == null)
				throw new ArgumentNullException(nameof(other));
			other.Flush();
			long basePosition = _position;
			var source = other._stream;
			source.Position = 0;
			var buffer = new byte[81920];
			long left = other._position;
			while (left > 0)
			{
				int read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
				if (read <= 0)
					throw new EndOfStreamException();
				Write(buffer, 0, read);
				left -= read;
			}
			if (other._objectStarts.Count > 0)
			{
				foreach (var start in other._objectStarts)
					_objectStarts.Add(basePosition + start);
				_lastObjectEnd = basePosition + other._lastObjectEnd;
				_currentObjectId = other._currentObjectId;
			}
		}

		public void Flush()
		{
			_stream.Flush();
		}

		/// <summary>PDF syntax is written one byte a character (ISO 8859-1).</summary>
		private void WriteRaw(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			var bytes = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
				bytes[i] = unchecked((byte)text[i]);
			Write(bytes, 0, bytes.Length);
		}
	}

	/// <summary>A memory stream for page content that may grow large.</summary>
	internal sealed class MemoryTributary : MemoryStream
	{
	}
}
