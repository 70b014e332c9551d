using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Chart.Drawing.Imaging;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Drawing
{
	/// <summary>
	/// Provides methods for converting rdf images
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ImageConverterFactory
	{
		/// <summary>
		/// A single converter for the whole process. Registering again replaces it, and registering
		/// null removes it.
		/// </summary>
		private static Action<byte[], Stream, ImageFormat> _converter;

		/// <summary>
		/// Registers converter for rdf images in files with different format than metafile (e.g. image format is PNG and saves to file with BMP format)
		/// </summary>
		/// <param name="converter"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RegisterImageConverter(Action<byte[], Stream, ImageFormat> converter)
		{
			_converter = converter;
		}

		/// <summary>
		/// Throws NotSupportedException until a converter is registered. The converter writes its
		/// result straight into the stream.
		/// </summary>
		internal static void ConvertImage(byte[] imageData, Stream stream, ImageFormat format)
		{
			if (_converter == null)
				throw new NotSupportedException(ResourceStrings.dwz(14220));
			_converter(imageData, stream, format);
		}
	}
}
