/*
 * Copies a viewer selection to the Windows clipboard as one DataObject. Text items become plain
 * text, one line each. Image items are stacked top to bottom into a single bitmap requested at 96
 * DPI. Passing true to SetDataObject keeps the data on the clipboard after the application exits.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	internal sealed class ClipboardCopySelectionService: ICopySelectionService
	{
		/// <summary>
		/// Used both as the DPI for fetching images and as the factor that turns bounds into
		/// pixels: bounds of 2 by 1 become 192 by 96 pixels.
		/// </summary>
		readonly GrapeCity.Viewer.Common.Point _imagesResolution;

		public ClipboardCopySelectionService()
		{
			_imagesResolution = new GrapeCity.Viewer.Common.Point(96, 96);
		}

		public void CopySelection(DocumentSelection selection)
		{
			if (selection.IsEmpty)
				return;

			var dataObject = new DataObject();
			AppendText(dataObject, selection.Items.OfType<DocumentModel.TextItem>());
			AppendImage(dataObject, selection.Items.OfType<DocumentModel.IImageItem>());
			Clipboard.SetDataObject(dataObject, true);
		}

		public void CopyToClipBoard(string text)
		{
			if (!string.IsNullOrEmpty(text))
				Clipboard.SetText(text);
		}

		private static void AppendText(IDataObject storage, System.Collections.Generic.IEnumerable<DocumentModel.TextItem> items)
		{
			var sb = new StringBuilder();
			foreach (var textItem in items.Where(ti => ti != null))
				sb.AppendLine(textItem.Text);

			// With no non-null text items, no text format is added.
			if (sb.Length > 0)
				storage.SetData(DataFormats.Text, true, sb.ToString());
		}

		private void AppendImage(IDataObject storage, System.Collections.Generic.IEnumerable<DocumentModel.IImageItem> items)
		{
			var imageItems = items.Where(i => i != null);
			var dpi = _imagesResolution.ToSystem();
			System.Func<DocumentModel.IImageItem, System.Drawing.Size> getImageSize = item =>
			{
				var bounds = item.Bounds;
				var boundsSize = bounds.Size;
				return boundsSize.Scale(_imagesResolution.X, _imagesResolution.Y).ToSystemRound();
			};

			// The layout keeps a 1-pixel border and gap. Width is the widest image plus 2; height
			// starts at 1 and grows by each height plus 1. For 100x50 and 80x30, that gives 102 by
			// 83.
			var width = 0;
			var height = 1;

			foreach (var size in imageItems.Select(i =>
			{
				i.GetImage(dpi.X, dpi.Y).Dispose();
				return getImageSize(i);
			}))
			{
				width = Math.Max(size.Width + 2, width);
				height += size.Height + 1;
			}

			// Created lazily, so a selection without images adds no bitmap format.
			Bitmap bitmap = null;
			var top = 1;
			foreach (var imageItem in imageItems)
			{
				if (bitmap == null)
					bitmap = new Bitmap(width, height);

				var size = getImageSize(imageItem);
				using (var graphics = Graphics.FromImage(bitmap))
				{
					using (var image = (Image)imageItem.GetImage(dpi.X, dpi.Y))
					{
						var rcDst = new Rectangle(1, top, size.Width, size.Height);
						// The source rectangle has the same size as the destination, so the
						// top-left region is copied without scaling.
						graphics.DrawImage(image, rcDst, new Rectangle(System.Drawing.Point.Empty, size), GraphicsUnit.Pixel);
						top = top + size.Height + 1;
					}
				}
			}
			if (bitmap != null)
				storage.SetData(DataFormats.Bitmap, true, bitmap);
		}
	}
}
