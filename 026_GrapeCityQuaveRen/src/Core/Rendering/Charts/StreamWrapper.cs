/*
 * Passes every Stream member straight to the wrapped stream, so reads, writes, seeks and length
 * changes act on it directly. Disposal is the only member that differs: it flushes the inner
 * stream but does not dispose or close it, so the inner stream stays open for whoever holds it.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class StreamWrapper : Stream
	{
		/// <summary>
		/// Set once in the constructor and never checked for null; if it is null, the first
		/// forwarded call throws NullReferenceException.
		/// </summary>
		private Stream internalStream;

		public StreamWrapper(Stream internalStream)
		{
			this.internalStream = internalStream;
		}

		public override void Flush()
		{
			this.internalStream.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.internalStream.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.internalStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			this.internalStream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.internalStream.Write(buffer, offset, count);
		}

		public override bool CanRead
		{
			get
			{
				return this.internalStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return this.internalStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.internalStream.CanWrite;
			}
		}

		public override long Length
		{
			get
			{
				return this.internalStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return this.internalStream.Position;
			}
			set
			{
				this.internalStream.Position = value;
			}
		}

		/// <summary>
		/// Neither base.Dispose nor the inner stream's Dispose is called. Buffered data is only
		/// flushed, and because every member still forwards, the wrapper keeps working after
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.internalStream.Flush();
		}
	}
}
