/*
 * Adapts an image record on a section page to the viewer's image item by finding the record's
 * visible bounds and rendering the image into a new bitmap at a requested resolution. The visible
 * bounds are the narrowest of the record's own bounds and the rectangles and clips drawn before it
 * on the page, back to the nearest ControlInfo item. Only JPEG, PNG and enhanced metafile records,
 * embedded or linked, are accepted.
 */
using GrapeCity.Documents.Drawing.Internal;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal class ImageItemAdapter : DocumentModel.IImageItem
	{
		private readonly Func<float, float, Image> _imageGetter;
		private readonly int _index;
		private readonly GrapeCity.Viewer.Common.Rect _bounds;

		public ImageItemAdapter(ResourcedCanvasItem record, int index)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			if (!Acceptable(record))
				throw new ArgumentException("Unacceptable record type:" + record.GetType());

			_bounds = record.Bounds.ToRect();
			_index = index;
			// Needs _index set first, because ItemIndex reads it.
			_bounds = GetBounds(record, ItemIndex);
			_imageGetter = (dpiX, dpiY) =>
			{
				var si = _bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
				// Each call makes a new bitmap sized to the visible bounds at the given dpi, and
				// the caller owns and disposes it.
				var image = new Bitmap(si.Width, si.Height);

				using (var g = Graphics.FromImage(image))
				{
					var imageSource = record.GetImage(GdiImagePersistenceService.Instance).Image;

					var realSize = record.Bounds.ToRect();

					// A clipped image is drawn at its own bounds scaled by dpi, offset by its position
					// relative to the clip; otherwise it is stretched to fill the bitmap.
					if (realSize.Width > _bounds.Width || realSize.Height > _bounds.Height)
					{
						// E.g. record X 1 and visible X 1.5 at 96 dpi give offsetX -48, so the
						// hidden part falls left of the bitmap's edge.
						var offsetX = (int) ((realSize.X - _bounds.X)*dpiX);
						var offsetY = (int) ((realSize.Y - _bounds.Y)*dpiY);
						var dp = new Point(offsetX, offsetY);
						g.DrawImage(imageSource, new Rectangle(dp, realSize.Size.Scale(dpiX, dpiY).ToSystemRound()));
					}
					else
						g.DrawImage(imageSource, new Rectangle(Point.Empty, si));
				}
				return image;
			};
		}

		internal static GrapeCity.Viewer.Common.Rect GetBounds(ResourcedCanvasItem record, int itemIndex)
		{
			var result = new List<GrapeCity.Viewer.Common.Rect>();
			var items = record.Page.CanvasItems;
			for (int i = itemIndex; i >= 0; i--)
			{
				var ci = items[i];
				if (ci is ControlInfo)
					break;
				var rect = ci as Rect;
				var clip = ci as IntersectClip;
				if (rect != null)
					result.Add(rect.Bounds.ToRect());
				if (clip != null)
					result.Add(clip.Bounds.ToRect());
			}
			result.Add(record.Bounds.ToRect());
			// Picks by width alone; e.g. record width 200 and a clip of width 120 yield the clip's
			// rectangle.
			return result.OrderBy(r => r.Width).First();
		}

		public int ItemIndex => _index;

		public GrapeCity.Viewer.Common.Rect Bounds { get { return _bounds; } }

		public IDisposable GetImage(float dpiX, float dpiY) => _imageGetter(dpiX, dpiY);

		public static bool Acceptable(ResourcedCanvasItem item)
		{
			return item is JPEGImage || item is PngImage || item is EnhMeta ||
				   item is JPEGLink || item is PngLink || item is EnhMetaLink;
		}
	}
}
