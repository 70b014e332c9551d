using System.IO;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX
{
	/// <summary>A picture read from an image part: its encoded bytes as an <see cref="ExcelImage"/>, and its format.</summary>
	internal sealed class ImageHolder
	{
		private readonly ImageData _imageData;
		private ExcelImage _image;

		internal ImageHolder(ImageData imageData)
		{
			_imageData = imageData;
		}

		/// <summary>The picture, kept in the encoding the part has.</summary>
		internal ExcelImage Image
		{
			get
			{
				if (_image == null)
					_image = new ExcelImage(_imageData.Format, new MemoryStream(_imageData.Data));

				return _image;
			}
		}

		/// <summary>The format of the part, to write the picture back in.</summary>
		internal Infragistics.Imaging.ImageFormat PreferredFormat { get { return _imageData.Format; } }
	}

	internal static partial class XlsxUtilities
	{
		internal static ImageHolder GetImageHolder(ImageData imageData)
		{
			return new ImageHolder(imageData);
		}
	}
}
