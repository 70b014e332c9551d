using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents an image with a specified MIME type.
	/// </summary>
	public struct ImageInfo
	{
		/// <summary>
		/// Image data
		/// </summary>
		private readonly Stream _stream;

		/// <summary>
		/// MIME type of data
		/// </summary>
		private readonly string _mimeType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageInfo">ImageInfo</see> struct.
		/// </summary>
		/// <param name="stream">Contents of image.</param>
		/// <param name="mimeType">The MIME type of the image.</param>
		public ImageInfo(Stream stream, string mimeType)
		{
			// The struct keeps the caller's stream as is, so its position and lifetime stay the
			// caller's concern.
			this._stream = stream;
			this._mimeType = mimeType;
		}

		/// <summary>
		/// Gets the MIME type for this image.
		/// </summary>
		public string MimeType => _mimeType;

		/// <summary>
		/// Gets the <see cref="Stream"/> for this <see cref="ImageInfo">ImageInfo</see> instance.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "audited")]
		public Stream Stream => _stream;
	}
}
