/*
 * Wraps an image kept by an ImageManager under a cache id and fetches it again on each access
 * instead of holding it. Size is reported in twips, worked out from the image's pixels and
 * resolution. Clones share the same manager and id.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes
{
    internal sealed class CachedImageEx : ImageEx
    {
        private readonly ImageManager imageManager;
        public readonly string CacheId;

        public CachedImageEx(ImageManager imageManager, string cacheId)
        {
            this.imageManager = imageManager;
            CacheId = cacheId;
        }

        public IImage Image => imageManager.GetImage(CacheId);

        public override System.Drawing.SizeF Size
        {
            get
            {
                IImage Image = this.imageManager.GetImage(this.CacheId);
                // Pixels times 1440 divided by DPI gives twips, so 300 px at 96 DPI is 4500 twips.
                // If GetImage returns null, the size is SizeF.Empty.
                return (Image != null) ? new System.Drawing.SizeF((Image.Width * 1440) / Image.HorizontalResolution, (Image.Height * 1440) / Image.VerticalResolution) : System.Drawing.SizeF.Empty;
            }
        }

        public override object Clone() => new CachedImageEx(imageManager, CacheId);
    }
}
