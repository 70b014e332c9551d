/*
 * Wraps an image record from a page canvas as an image item. The constructor accepts only the six
 * JPEG, PNG and metafile record kinds, takes the visible bounds from GetBounds and keeps a closure
 * that renders on demand. GetImage runs that closure for a given dpi and returns a new bitmap
 * sized to those bounds. GetBounds walks back from the item through earlier canvas items to the
 * nearest ControlInfo. It collects Rect and IntersectClip bounds and picks the narrowest of them,
 * or the record's own bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.QuaveRen.Document.Section;
using Rect = GrapeCity.Viewer.Common.Rect;


namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	using Point = System.Drawing.Point;
	internal class ImageItemAdapter : IImageItem
	{
		private readonly Rect _bounds;
		private readonly int _index;
		private readonly Func<float, float, Image> _imageGetter;
		
		public ImageItemAdapter(ResourcedCanvasItem record, int index)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (!Acceptable(record))
			 	throw new ArgumentException("Unacceptable record type:" + record.GetType());
			_bounds = record.Bounds.ToRect();
			_index = index;
			// The visible area, which may be narrower than the record itself.
			_bounds = GetBounds(record, ItemIndex);
			_imageGetter = (dpiX, dpiY) =>
			{
				// For example, bounds 2 by 1 at dpi 96 give a 192 by 96 bitmap.
				var targetSize = _bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
				var image = new Bitmap(targetSize.Width, targetSize.Height);
				using (var graphics = Graphics.FromImage(image))
				{
					var originalImage = record.GetImage().Image;
					var originalBounds = record.Bounds.ToRect();
					// A record wider or taller than the clip area is cropped: it is drawn at its own
					// bounds scaled by dpi at the offset of its origin from the clip origin, so only
					// the part inside the clip area shows. Otherwise it is stretched to fill the
					// target size.
					if (originalBounds.Width > _bounds.Width || originalBounds.Height > _bounds.Height)
					{
						// Negative when the record starts before the clip area; with record X 0.5,
						// clip X 1 and dpi 100 this gives -50, so 50 pixels fall left of the
						// bitmap.
						var offsetX = (int)((originalBounds.X - _bounds.X) * dpiX);
						var offsetY = (int)((originalBounds.Y - _bounds.Y) * dpiY);
						var imageRect = new Point(offsetX, offsetY);
						graphics.DrawImage(originalImage, new Rectangle(imageRect, originalBounds.Size.Scale(dpiX, dpiY).ToSystemRound()));
					}
					else
					{
						graphics.DrawImage(originalImage, new Rectangle(Point.Empty, targetSize));
					}
					
				}
				return image;
			};
		}

		internal static Rect GetBounds(ResourcedCanvasItem record, int itemIndex)
		{
			var rects = new List<Rect>();
			var items = record.Page.CanvasItems;
			// The walk stops at index 0 or at the first ControlInfo, so clips before that control
			// do not apply.
			for (int j = itemIndex; j >= 0 && !(items[j] is ControlInfo); j--)
			{
				var item = items[j];
				var rect = item as GrapeCity.QuaveRen.Document.Section.Rect;
				var ic = item as IntersectClip;
				if (rect != null)
				{
					rects.Add(rect.Bounds.ToRect());
				}
				if (ic != null)
				{
					rects.Add(ic.Bounds.ToRect());
				}
			}
			rects.Add(record.Bounds.ToRect());
			// Only width is compared. The list runs from the nearest preceding item back, with the
			// record last, and OrderBy is stable, so among equal widths the earliest added wins.
			var inner = rects.OrderBy(r =>  r.Width).First();
            return inner;
        }

        public int ItemIndex
		{
			get { return _index; }
		}
		public Rect Bounds
		{
			get { return _bounds; }
		}
		
		public IDisposable GetImage(float dpiX, float dpiY)
		{
			return _imageGetter(dpiX, dpiY);
		}

		public static bool Acceptable(ResourcedCanvasItem item)
		{
			return item is JPEGImage || item is PngImage || item is EnhMeta || item is JPEGLink || item is PngLink || item is EnhMetaLink;
		}
	}
}
