/*
 * Gives a renderer one caller-supplied stream as its only output. CreatePrimaryStream records a
 * stream info whose OpenStream wraps the caller's stream; no secondary streams are created. The
 * wrapper forwards every operation except Close, which only flushes, so a renderer closing its
 * output leaves the caller's stream open for further use.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class SingleStreamStreamProvider : StreamProvider
	{
		private readonly Stream _stream;
		private StreamInfo _primaryStream;

		public SingleStreamStreamProvider(Stream stream)
		{
			_stream = stream;
		}

		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// The info is stored so GetPrimaryStream returns it; before this call that method
			// returns null.
			return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			// Secondary outputs are refused by returning null rather than a stream.
			return null;
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			return new StreamInfo[0];
		}

		private Uri GetStreamUri(string extension)
		{
			// The provider's hash code plus an underscore forms the name: hash 1234 and extension
			// "pdf" give the relative URI "1234_.pdf".
			string baseName = GetHashCode().ToString() + "_";
			if (!extension.StartsWith("."))
				extension = "." + extension;
			return new Uri(baseName + extension, UriKind.Relative);
		}

		private sealed class SingleStreamInfo : StreamInfo
		{
			public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner) : base(uri, mimeType)
			{
				Owner = owner;
			}

			private SingleStreamStreamProvider Owner { get; set; }

			public override Stream OpenStream()
			{
				// Each call returns a new wrapper over the same underlying stream, so the position
				// is shared between them.
				return new NotClosingStream(Owner._stream);
			}

			private class NotClosingStream : Stream
			{
				private readonly Stream _stream;

				public NotClosingStream(Stream stream)
				{
					_stream = stream;
				}

				public override void Close()
				{
					// Only flushes; since Stream.Dispose calls Close, disposing the wrapper also
					// leaves the underlying stream open.
					_stream.Flush();
				}

				public override void Flush()
				{
					_stream.Flush();
				}

				public override long Seek(long offset, SeekOrigin origin)
				{
					return _stream.Seek(offset, origin);
				}

				public override void SetLength(long value)
				{
					_stream.SetLength(value);
				}

				public override int Read(byte[] buffer, int offset, int count)
				{
					return _stream.Read(buffer, offset, count);
				}

				public override void Write(byte[] buffer, int offset, int count)
				{
					_stream.Write(buffer, offset, count);
				}
                
				public override bool CanRead
				{
					get { return _stream.CanRead; }
				}

				public override bool CanSeek
				{
					get { return _stream.CanSeek; }
				}

				public override bool CanWrite
				{
					get { return _stream.CanWrite; }
				}

				public override long Length
				{
					get { return _stream.Length; }
				}

				public override long Position
				{
					get { return _stream.Position; }
					set { _stream.Position = value; }
				}
			}
		}
	}
}
