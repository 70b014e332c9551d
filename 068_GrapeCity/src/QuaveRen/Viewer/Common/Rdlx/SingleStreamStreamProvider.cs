/*
 * Sends a renderer's output into one caller-supplied stream: the primary stream info opens
 * wrappers over that stream, while secondary streams are not supported, with creation returning
 * null and the list always empty. The wrapper passes each operation through but only flushes on
 * Close, so the underlying stream stays open and owned by the caller.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal sealed class SingleStreamStreamProvider : StreamProvider
	{
		private readonly Stream _stream;
		/// <summary>
		/// Null until CreatePrimaryStream is called, and replaced by each call.
		/// </summary>
		private StreamInfo _primaryStream;

		public SingleStreamStreamProvider(Stream stream)
		{
			_stream = stream;
		}

		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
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

		private System.Uri GetStreamUri(string extension)
		{
			// E.g. a hash code of 42 and extension "pdf" give the relative URI "42_.pdf".
			string pageFilenameBase = GetHashCode() + "_";
			if (!extension.StartsWith("."))
			{
				extension = "." + extension;
			}

			return new System.Uri(pageFilenameBase + extension, System.UriKind.Relative);
		}

		private sealed class SingleStreamInfo : StreamInfo
		{
			public SingleStreamInfo(System.Uri uri, string mimeType, SingleStreamStreamProvider owner)
				: base(uri, mimeType)
			{
				Owner = owner;
			}

			private SingleStreamStreamProvider Owner { get; set; }

			public override Stream OpenStream()
			{
				// Every opened wrapper shares the provider's stream and its position.
				return new NotClosingStream(Owner._stream);
			}

			private class NotClosingStream : Stream
			{
				private readonly Stream _stream;

				public NotClosingStream(Stream stream)
				{
					_stream = stream;
				}

				/// <summary>
				/// Disposing the wrapper ends here, since Stream.Dispose calls Close, so the
				/// caller's stream is flushed but left open.
				/// </summary>
				public override void Close()
				{
					// ignore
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

				public override bool CanRead => _stream.CanRead;

				public override bool CanSeek => _stream.CanSeek;

				public override bool CanWrite => _stream.CanWrite;

				public override long Length => _stream.Length;

				public override long Position { get => _stream.Position; set => _stream.Position = value; }
			}
		}
	}
}
