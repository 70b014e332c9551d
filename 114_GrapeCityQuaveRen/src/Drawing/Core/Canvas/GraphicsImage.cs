/*
 * Wraps an image held by an ImageManager, keeping only its cache id, so each access looks the
 * image up again; Size turns its pixels and resolution into a physical size.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
	internal sealed class GraphicsImage : ImageEx
	{
		private readonly ImageManager _imageManager;
		public readonly string CacheId;

		public GraphicsImage(ImageManager imageManager, string cacheId)
		{
			_imageManager = imageManager;
			CacheId = cacheId;
		}

		public IImage Image => _imageManager.GetImage(CacheId);

		public override SizeF Size
		{
			get
			{
				var image = _imageManager.GetImage(CacheId);
				if (image != null)
					return new SizeF(image.Width * 1440 / image.HorizontalResolution, image.Height * 1440 / image.VerticalResolution);
				return SizeF.Empty;
			}
		}

		public override object Clone()
		{
			return new GraphicsImage(_imageManager, CacheId);
		}
	}
}
