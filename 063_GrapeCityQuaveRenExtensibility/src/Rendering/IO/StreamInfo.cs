using System;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
	/// <summary>
	/// The StreamInfo class contains information about created streams.  Primarily this is just
	/// the URI but we also keep track of the mimeType for the data in the stream.
	/// </summary>
	public abstract class StreamInfo
	{
		/// <summary>
		/// Location of the stream
		/// </summary>
		private readonly Uri _uri;

		/// <summary>
		/// Mime-Type of the data in the stream
		/// </summary>
		private readonly string _mimeType;

		/// <summary>
		/// Opens a stream for reading.
		/// </summary>
		/// <remarks>Callers should dispose the stream object when they are done reading to free 
		/// up resources.</remarks>
		/// <returns><see cref="System.IO.Stream">Stream</see> instance</returns>
		public abstract Stream OpenStream();

		/// <summary>
		/// Initializes a new instance of <see cref="StreamInfo">StreamInfo</see> class.
		/// </summary>
		/// <param name="uri">URI for this stream</param>
		/// <param name="mimeType">MIME type of the data in the stream.</param>
		public StreamInfo(Uri uri, string mimeType)
		{
			// Only the URI is required; a null MIME type is accepted and passed on as is.
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}
			_uri = uri;
			_mimeType = mimeType;
		}

		/// <summary>
		/// Gets the URI for this <see cref="StreamInfo">StreamInfo</see> instance.
		/// </summary>
		public Uri Uri => _uri;

		/// <summary>
		/// Gets the MIME type of the data in the stream.
		/// </summary>
		public string MimeType => _mimeType;
	}
}
