using System;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Extensions for <see cref="Stream"/>
	/// </summary>
	public static class StreamExtension
	{
		/// <summary>
		/// Reads stream content to byte array
		/// </summary>
		/// <param name="stream">The stream to read</param>
		/// <returns>stream copy</returns>
		public static byte[] ToArray(this Stream stream)
		{
			// A MemoryStream returns its whole buffer whatever its Position is. Any other stream
			// is copied from its current position to the end, so a partly read stream yields only
			// the rest.
			if (stream is MemoryStream sourceStream)
				return sourceStream.ToArray();

			using (var memoryStream = new MemoryStream())
			{
				stream.CopyTo(memoryStream);
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Reads all characters from the current position to the end of the stream.
		/// </summary>
		/// <param name="stream">The stream to read</param>
		/// <returns>A string containing all characters from the current position to the end of the stream.</returns>
		public static string ReadToEnd(this Stream stream)
		{
			// Disposing the reader also closes the stream passed in. Text is decoded as UTF-8
			// unless a byte order mark says otherwise.
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Returns an undisposable version of the current stream. When code A constructs some stream and code B (that A calls) uses this stream, code A must dispose that stream. For safety, you may use this method from code B without having to control the call from A.
		/// </summary>
		public static Stream MakeUndisposable(this Stream stream)
		{
			return new Core.Rendering.Charts.StreamWrapper(stream);
		}
	}
}
