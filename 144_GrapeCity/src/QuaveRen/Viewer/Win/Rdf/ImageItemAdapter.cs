/*
 * Adapts an image record on a page canvas to the viewer's image item and renders it into a new
 * bitmap at the requested resolution. The visible area is the narrowest of the record's own bounds
 * and any rectangle or intersect-clip items found when walking back from the record's index to the
 * nearest ControlInfo. GetImage draws the record into a bitmap sized to that area and hands the
 * bitmap to the caller, who disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Rect = GrapeCity.Viewer.Common.Rect;
using SectionRect = GrapeCity.QuaveRen.Document.Section.Rect;
using Point = System.Drawing.Point;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal class ImageItemAdapter: IImageItem
	{
		private readonly Rect _bounds;
		private readonly int _index;
		private readonly Func<float, float, Image> _imageGetter;

		public ImageItemAdapter(ResourcedCanvasItem record, int index)
		{
			if(record == null)
				throw new ArgumentNullException("record");
			// Only the six image record types listed in Acceptable are wrapped, and any other
			// record type throws.
			if(!Acceptable(record))
				throw new ArgumentException("Unacceptable record type:" + record.GetType());
			_bounds = record.Bounds.ToRect();
			_index = index;
			_bounds = GetBounds(record, ItemIndex);
			// The record is captured, so record.GetImage() runs on every call. The bitmap size is
			// the clip size times dpi, so a 2 by 1 clip at 96 dpi gives 192 by 96 pixels.
			_imageGetter = (dpiX, dpiY) =>
			{
				var size = _bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
				var image = new Bitmap(size.Width, size.Height);
				using(var g = Graphics.FromImage(image))
				{
						var img = record.GetImage().Image;
						var recBounds = record.Bounds.ToRect();
						// When the image is wider or taller than the clip, it is drawn at its own
						// bounds scaled by dpi and offset so only the clipped part lands in the
						// bitmap. For example, record X 1 and clip X 1.5 at 96 dpi give x = -48.
						// Otherwise it is stretched to fill.
						if(recBounds.Width > _bounds.Width || recBounds.Height > _bounds.Height)
						{
							int x = (int)((recBounds.X - _bounds.X)*dpiX);
							int y = (int)((recBounds.Y - _bounds.Y)*dpiY);
							var point = new Point(x, y);
							g.DrawImage(img, new Rectangle(point, recBounds.Size.Scale(dpiX, dpiY).ToSystemRound()));
						}
						else
							g.DrawImage(img, new Rectangle(Point.Empty, size));
				}
				return image;
			};
		}

		internal static Rect GetBounds(ResourcedCanvasItem record, int itemIndex)
		{
			var candidates = new List<Rect>();
			var items = record.Page.CanvasItems;
			// The walk runs backwards from the record's own index, so only items after the nearest
			// preceding ControlInfo are considered.
			for(int i = itemIndex; i >= 0; i--)
			{
				if(items[i] is ControlInfo)
					break;
				var r = items[i] as SectionRect;
				var ic = items[i] as IntersectClip;
				if(r != null)
					candidates.Add(r.Bounds.ToRect());
				if(ic != null)
					candidates.Add(ic.Bounds.ToRect());
			}
			candidates.Add(record.Bounds.ToRect());
			// The choice is made by width alone. The record's own bounds are always a candidate,
			// so the list is never empty; for example, a clip 1.5 wide wins over a record 2 wide.
			return candidates.OrderBy(r => r.Width).First();
		}

		public static bool Acceptable(ResourcedCanvasItem item)
		{
			return item is JPEGImage || item is PngImage || item is EnhMeta || item is JPEGLink || item is PngLink || item is EnhMetaLink;
		}

		public int ItemIndex => _index;
		public Rect Bounds => _bounds;
		public IDisposable GetImage(float dpiX, float dpiY)
		{
			return _imageGetter(dpiX, dpiY);
		}
	}
}
