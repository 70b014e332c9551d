/*
 * Copies a document selection to the clipboard. Text items become newline-separated plain text,
 * and image items are stacked vertically into one bitmap. Both formats go into a single data
 * object. Plain text can also be copied directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal sealed class ClipboardCopyService : ICopySelectionService
	{
		public void CopySelection(DocumentSelection selection)
		{
			if (selection.IsEmpty)
			{
				return;
			}

			var data = new DataObject();
			AppendText(data, selection.Items.OfType<TextItem>());
			AppendImage(data, selection.Items.OfType<IImageItem>());
			// The true argument keeps the data on the clipboard after the application exits.
			Clipboard.SetDataObject(data, true);
		}

		public void CopyToClipBoard(string text)
		{
			Clipboard.SetText(text);
		}

		private static void AppendText(IDataObject storage, IEnumerable<TextItem> items)
		{
			var sb = new StringBuilder();
			foreach (var textItem in items.Where(ti => ti != null))
			{
				sb.AppendLine(textItem.Text);
			}
			// The text format is set only if some non-null text item was found.
			if (sb.Length > 0)
			{
				storage.SetData(DataFormats.Text, sb.ToString(), true);
			}
		}

		private static void AppendImage(IDataObject storage, IEnumerable<IImageItem> items)
		{
			var images = items.Where(i => i != null);
			// Scales item bounds by the screen DPI and truncates them to whole pixels.
			Func<IImageItem, Size> sizeSelector = item =>
			{
				var sizef = ((IPageItem)item).Bounds.Size.Scale(DpiInfo.ScreenDpi, DpiInfo.ScreenDpi);
				return new Size((int)sizef.Width, (int)sizef.Height);
			};
			var sizes = images.Select(sizeSelector);

			// Width is the widest image plus a 1-pixel margin on each side. Height starts at 1 and
			// adds each image height plus a 1-pixel gap, so heights 10 and 20 give 1+11+21 = 33.
			var width = 0;
			var height = 1;
			foreach (var size in sizes)
			{
				width = Math.Max(size.Width + 2, width);
				height += size.Height + 1;
			}

			Bitmap canvas = null;
			var currentY = 1;
			foreach (var image in images)
			{
				if (canvas == null)
				{
					canvas = new Bitmap(width, height);
				}
				var size = sizeSelector(image);
				using (var g = Graphics.FromImage(canvas))
				using (var bmp = (Image)image.GetImage(DpiInfo.ScreenDpi, DpiInfo.ScreenDpi))
				{
					var dest = new Rectangle(1, currentY, size.Width, size.Height);
					g.DrawImage(bmp, dest, new Rectangle(Point.Empty, size), GraphicsUnit.Pixel);
					currentY += size.Height + 1;
				}
			}
			if (canvas != null)
			{
				storage.SetData(DataFormats.Bitmap, canvas, true);
			}
		}
	}
}
