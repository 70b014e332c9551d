/*
 * Adapts a page's JPEG, PNG or enhanced-metafile item, whether embedded or linked, to the viewer's
 * image item interface. The constructor rejects other record types. It picks display bounds from
 * the record and from the rectangles and clips that come before it on the page. It also captures a
 * closure that draws the picture into a new bitmap at a requested dpi scale. GetImage runs that
 * closure on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using imgio = GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal class ImageItemAdapter : GrapeCity.Viewer.Common.Model.DocumentModel.IImageItem
    {
        private readonly GrapeCity.Viewer.Common.Rect _bounds;
        private readonly int _index;
        /// <summary>
        /// Captures the record, so the source image is fetched from it again on every call.
        /// </summary>
        private readonly Func<float, float, System.Drawing.Image> _imageGetter;

        public ImageItemAdapter(GrapeCity.QuaveRen.Document.Section.ResourcedCanvasItem record, int index)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (!Acceptable(record))
            {
                throw new ArgumentException($"Unacceptable record type:{record.GetType()}");
            }
            _bounds = record.Bounds.ToRect();
            _index = index;
            // Needs _index to be set first, because ItemIndex reads it.
            _bounds = GetBounds(record, ItemIndex);
            _imageGetter = (dpiX, dpiY) =>
            {
                var bounds = _bounds;
                // Size of the output bitmap: the chosen bounds scaled by the two dpi factors and
                // rounded.
                var dstSize = bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
                var bmp = new System.Drawing.Bitmap(dstSize.Width, dstSize.Height);
                using (var gr = System.Drawing.Graphics.FromImage(bmp))
                {
                    var image = record.GetImage().Image;

                    var imgBounds = record.Bounds.ToRect();
                    // A picture wider or taller than its clip is drawn at its own bounds scaled by
                    // dpi, offset so only the clipped part lands in the bitmap; otherwise it is
                    // stretched to fill the bitmap.
                    if (imgBounds.Width > bounds.Width || imgBounds.Height > bounds.Height)
                    {
                        var pos = new System.Drawing.Point((int)((imgBounds.X - bounds.X) * dpiX), (int)((imgBounds.Y - bounds.Y) * dpiX));
                        gr.DrawImage(image, new System.Drawing.Rectangle(pos, imgBounds.Size.Scale(dpiX, dpiY).ToSystemRound()));
                    }
                    else
                    { 
                        gr.DrawImage(image, new System.Drawing.Rectangle(System.Drawing.Point.Empty, dstSize));
                    }
                }
                
                return bmp;
            };
        }

        /// <summary>
        /// Walks backwards from itemIndex, including the item at that index, and stops before the
        /// first ControlInfo. It collects the bounds of each Rect and IntersectClip item, adds the
        /// record's own bounds, and returns the narrowest. For example, take the list [ControlInfo,
        /// IntersectClip width 5, Rect width 8, image width 10] with index 3: it collects 8 and 5,
        /// adds 10, and returns the width-5 clip.
        /// </summary>
        internal static GrapeCity.Viewer.Common.Rect GetBounds(GrapeCity.QuaveRen.Document.Section.ResourcedCanvasItem record, int itemIndex)
        {
            var l = new List<GrapeCity.Viewer.Common.Rect>();
            var list = record.Page.CanvasItems;
            for (var i = itemIndex; i >= 0; --i)
            {
                var item = list[i];
                var r = item as imgio.Rect;
                var c = item as IntersectClip;
                if (item is ControlInfo)
                    break;
                if (r != null)
                    l.Add(r.Bounds.ToRect());
                if (c != null)
                    l.Add(c.Bounds.ToRect());
            }
            l.Add(record.Bounds.ToRect());
            return l.OrderBy(r => r.Width).First();
        }

        public int ItemIndex => _index;
        public GrapeCity.Viewer.Common.Rect Bounds => _bounds;
        /// <summary>
        /// Each call returns a new Bitmap, which the caller owns and should dispose.
        /// </summary>
        public IDisposable GetImage(float dpiX, float dpiY)
        {
            return _imageGetter(dpiX, dpiY);
        }

        /// <summary>
        /// Only these six record types are accepted; the constructor throws for any other.
        /// </summary>
        public static bool Acceptable(GrapeCity.QuaveRen.Document.Section.ResourcedCanvasItem item)
        {
            return item is JPEGImage 
                || item is PngImage 
                || item is EnhMeta 
                || item is JPEGLink 
                || item is PngLink 
                || item is EnhMetaLink;
        }
    }
}
