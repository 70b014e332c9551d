/*
 * Wraps another stream buffer so that data written through OpenWrite is Deflate-compressed at the
 * optimal level and data read through OpenRead is decompressed. OpenReadDeflate returns the stored
 * compressed bytes unchanged. Because leaveOpen is false, disposing a returned write stream also
 * disposes the wrapped buffer's stream.
 */
using System.IO;
using System.IO.Compression;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class CompressingStreamBuffer : IStreamBuffer, System.IDisposable
	{
		public CompressingStreamBuffer(IStreamBuffer original)
		{
			_original = original ?? throw new System.ArgumentNullException(nameof(original));
		}

		public Stream OpenWrite(string name)
		{
			return new DeflateStream(_original.OpenWrite(name), CompressionLevel.Optimal, leaveOpen:false);
		}

		public Stream OpenRead(string name)
		{
			var stream = _original.OpenRead(name);
			// If the wrapped buffer has no entry, the null it returns is passed on as null instead
			// of being wrapped.
			if (stream == null)
				return null;
			return new DeflateStream(stream, CompressionMode.Decompress);
		}

		public Stream OpenReadDeflate(string name)
		{
			return _original.OpenRead(name);
		}

		public void Dispose()
		{
			(_original as System.IDisposable)?.Dispose();
		}

		private readonly IStreamBuffer _original;
	}
}
