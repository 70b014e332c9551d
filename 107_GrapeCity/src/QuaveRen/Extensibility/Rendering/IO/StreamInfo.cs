using System;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
	/// <summary>
	/// Provides information about a stream generated during rendering.
	/// </summary>
	public abstract class StreamInfo
	{
		private readonly Uri _uri;
		private readonly string _mimeType;

		/// <summary>
		/// Initializes a new instance of the StreamInfo class.
		/// </summary>
		/// <param name="uri">
		/// The stream name.
		/// </param>
		/// <param name="mimeType">
		/// <para>MIME type of the stream.</para>
		/// <para>Can be null or empty string if the file type is controlled by the URI.</para>
		/// </param>
		public StreamInfo(Uri uri, string mimeType)
		{
			// The URI is required because it identifies the stream, while a null or empty MIME
			// type is accepted as-is and left for the URI to determine.
			if (uri == null)
			{
				throw new ArgumentNullException(nameof(uri));
			}
			// Both values are fixed at construction, so a StreamInfo always reports the same
			// stream identity.
			_uri = uri;
			_mimeType = mimeType;
		}

		/// <summary>
		/// Gets the URI of the stream.
		/// </summary>
		public Uri Uri => _uri;

		/// <summary>
		/// Gets the MIME type of the stream.
		/// </summary>
		public string MimeType => _mimeType;

		/// <summary>
		/// Opens the stream for writing.
		/// </summary>
		/// <returns>A stream for writing.</returns>
		/// <remarks>
		/// Caller is responsible for calling <see cref="Stream.Dispose()"/>.
		/// </remarks>
		public abstract Stream OpenStream();
	}
}
