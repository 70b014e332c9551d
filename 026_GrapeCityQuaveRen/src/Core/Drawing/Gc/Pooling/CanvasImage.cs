/*
 * Stands for an image by its cache key: the image itself is fetched from the ImageManager on every
 * access, and clones share the same manager and key.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class CanvasImage : GrapeCity.QuaveRen.Drawing.ImageEx
    {
        private readonly ImageManager _imageManager;
        public readonly string CacheId;

        public CanvasImage(ImageManager imageManager, string cacheId)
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
                if (image is IImage img)
                    return new SizeF(img.Width * 1440 / image.HorizontalResolution, img.Height * 1440 / image.VerticalResolution);
                return SizeF.Empty;
            }
        }

        public override object Clone()
        {
            return new CanvasImage(_imageManager, CacheId);
        }
    }
}
