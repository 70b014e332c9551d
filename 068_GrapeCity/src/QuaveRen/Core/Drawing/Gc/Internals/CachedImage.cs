/*
 * Represents an image by a cache key and fetches it from the image manager on every access, so
 * this object holds no pixel data of its own. Clone gives another handle to the same cache entry.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Drawing;
    using Documents.Drawing;
    using GrapeCity.QuaveRen.Drawing.Core;

    internal sealed class CachedImage : GrapeCity.QuaveRen.Drawing.ImageEx
    {
        private readonly ImageManager _imageManager;
        public readonly string CacheId;

        public CachedImage(ImageManager imageManager, string cacheId)
        {
            _imageManager = imageManager;
            CacheId = cacheId;
        }

        public IImage Image => _imageManager.GetImage(CacheId);

        public override SizeF Size
        {
            get
            {
                // Pixels × 1440 / DPI gives twips: 300 pixels at 96 DPI gives 4500. A missing
                // cache entry gives an empty size.
                var img = _imageManager.GetImage(CacheId);
                return img is null
                    ? SizeF.Empty
                    : new SizeF(
                        img.Width * 1440 / img.HorizontalResolution,
                        img.Height * 1440 / img.VerticalResolution);
            }
        }

        public override object Clone()
        {
            return new CachedImage(_imageManager, CacheId);
        }
    }
}
