using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// An image handed to a PDF page together with its raw resource form, which tells whether
	/// it is a metafile (drawn as vector records) and holds the metafile's bytes.
	/// </summary>
	internal sealed class RawImageData : IResourcedImage
	{
		private RawImageData(Image image, RawImageResourceData imageData, int innerResourceKey)
		{
			Image = image;
			ImageData = imageData;
			InnerResourceKey = innerResourceKey;
		}

		public Image Image { get; private set; }

		/// <summary>The image cache's key; a negative key is not tracked.</summary>
		public int InnerResourceKey { get; private set; }

		public RawImageResourceData ImageData { get; private set; }

		public bool IsMetafile
		{
			get { return ImageData.IsMetafile; }
		}

		public static RawImageData FromImage(Image image)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			return new RawImageData(image, RawImageResourceData.FromImage(image), -1);
		}
	}
}
