/*
 * Adapts an image or metafile record of a page to the viewer's image-item interface. It keeps the
 * record's bounds and index and renders the record on request as a bitmap sized for a given
 * resolution. The constructor rejects records of other types, and each GetImage call draws the
 * record's image afresh into a new bitmap.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rendering.ImageItems;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal class ImageItemAdapter : IImageItem
	{
		readonly Rect _bounds;
		readonly int _index;
		readonly Func<float, float, Image> _imageGetter;

		public ImageItemAdapter(ResourcedCanvasItem record, int index)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (!Acceptable(record))
				throw new ArgumentException("Unacceptable record type:" + record.GetType());
			
			_bounds = record.Bounds.ToRect();
			// The bitmap size is the bounds scaled by the horizontal and vertical dpi and rounded
			// to whole pixels, and the source image is stretched to fill it. The caller owns the
			// returned bitmap and must dispose it.
			this._imageGetter = (dpiX, dpiY) =>
			                    	{
			                    		System.Drawing.Size outSize = _bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
			                    		var tmpImage = new Bitmap(outSize.Width, outSize.Height);
			                    		using (Graphics g = Graphics.FromImage(tmpImage))
			                    		{
			                    			Image image = record.GetImage().Image;
			                    			g.DrawImage(image, new Rectangle(System.Drawing.Point.Empty, outSize));
			                    		}
			                    		return tmpImage;
			                    	};
			_index = index;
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

		/// <summary>
		/// Accepts JPEG, PNG and enhanced metafile records, both embedded and linked. The
		/// constructor throws for anything else.
		/// </summary>
		public static bool Acceptable(ResourcedCanvasItem item)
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
