using System;
using System.IO;
using System.IO.Compression;

namespace C1.Zip
{
	// reads the uncompressed data of a zip entry: inflates at most sizeCompressed bytes
	// of deflate data from the base stream, which sits at the start of the entry data.
	internal class C1ZStreamReader : Stream
	{
		Stream _baseStream;
		DeflateStream _inflater;
		long _position;

		// zip: raw deflate data as zip entries hold it (false: zlib data with its 2-byte header).
		// headerLength: size of the local header that precedes the data in the zip file.
		public C1ZStreamReader(Stream baseStream, bool zip, long sizeCompressed, int headerLength)
		{
			_baseStream = baseStream;
			var input = new BoundedInput(baseStream, sizeCompressed);
			if (!zip)
			{
				input.ReadByte();
				input.ReadByte();
			}
			_inflater = new DeflateStream(input, CompressionMode.Decompress, true);
		}

		// closes the base stream when this reader is closed.
		public bool OwnsBaseStream { get; set; }

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position
		{
			get { return _position; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = _inflater.Read(buffer, offset, count);
			_position += read;
			return read;
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && _inflater != null)
			{
				_inflater.Dispose();
				_inflater = null;
				if (OwnsBaseStream)
				{
					_baseStream.Close();
				}
			}
			base.Dispose(disposing);
		}

		// lets the inflater read no further than the entry's compressed data.
		class BoundedInput : Stream
		{
			Stream _stream;
			long _left;

			public BoundedInput(Stream stream, long length)
			{
				_stream = stream;
				_left = length;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int read = _stream.Read(buffer, offset, (int)Math.Min(count, _left));
				_left -= read;
				return read;
			}

			public override bool CanRead { get { return true; } }
			public override bool CanSeek { get { return false; } }
			public override bool CanWrite { get { return false; } }
			public override long Length { get { throw new NotSupportedException(); } }
			public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
			public override void SetLength(long value) { throw new NotSupportedException(); }
			public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		}
	}
}
