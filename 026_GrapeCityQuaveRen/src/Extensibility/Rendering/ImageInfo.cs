using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents information about an image stored as a secondary stream in the output.
	/// </summary>
	public class ImageInfo
	{
		#region Contracts
		private readonly Stream _stream;
		private readonly string _mimeType;
		#endregion //Contracts

		#region Constructors
		/// <summary>
		/// Initializes an instance of <see cref="ImageInfo"/>.
		/// </summary>
		/// <param name="stream">Pointer to the image.</param>
		/// <param name="mimeType">MimeType of the image.</param>
		public ImageInfo(Stream stream, string mimeType)
		{ 
			_stream = stream;
			_mimeType = mimeType;
		}
		/// <summary>
		/// Initializes an instance of <see cref="ImageInfo"/> pointing to the default image.
		/// </summary>
		public ImageInfo()
		{ }
		#endregion //Constructors

		#region Public API
		/// <summary>
		/// Gets tje mime type of this image.
		/// </summary>
		public string MimeType => _mimeType;

		public Stream Stream => _stream;

		// Checks equality of streams by comparing the whole contents of the streams.
		// When there are a lot of streams with the same dimensions (same length), the pixels of the streams must be compared.
		public bool Equals(ImageInfo other)
		{
			// Throws NullReferenceException when other is null; the object overload checks for
			// null first.
			return string.Equals(_mimeType, other._mimeType) && CompareStreams(_stream, other._stream);
		}

		private static bool CompareStreams(Stream s1, Stream s2)
		{
			// Two streams that are the same object, or both null, count as equal without being
			// read.
			if (s1 == s2)
				return true;
			if (s1 == null)
				return false;
			if (s2 == null)
				return false;
			// Different lengths settle inequality without reading any bytes.
			if (s1.Length != s2.Length)
				return false;
			var bytes1 = new byte[s1.Length];
			// Rewinds to zero before reading and afterwards, so unseekable streams throw. A single
			// Read may return fewer bytes than asked, leaving the rest zero. Lengths above
			// int.MaxValue overflow the cast.
			s1.Position = 0;
			s1.Read(bytes1, 0, (int)s1.Length);
			s1.Position = 0;
			var bytes2 = new byte[s2.Length];
			s2.Position = 0;
			s2.Read(bytes2, 0, (int)s2.Length);
			s2.Position = 0;
			return bytes1.SequenceEqual(bytes2);
		}

		// This is to avoid: "warning CS0659: 'ImageInfo' overrides Object.Equals(object o) but does not override Object.GetHashCode()"
		public override int GetHashCode()
		{
			// Hashes only the mime type, which Equals also compares, so equal instances always
			// share a hash code.
			return (_mimeType ?? string.Empty).GetHashCode();
		}

		/// <summary>
		/// Overrides see <see cref="M:System.Object.Equals(System.Object)"/>.
		/// </summary>
		public override bool Equals(object other)
		{
			if (null == other)
				return false;
			if (ReferenceEquals(this, other))
				return true;

			if (other is ImageInfo)
				return Equals((ImageInfo)other);

			return false;
		}
		#endregion //Public API
	}
}
