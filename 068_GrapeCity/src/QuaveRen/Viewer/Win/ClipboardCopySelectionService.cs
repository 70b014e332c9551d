/*
 * Copies a document selection to the Windows clipboard as one data object that can hold two
 * formats. Text items are joined one per line into a Text entry. Image items are stacked top to
 * bottom into a single bitmap, with a one-pixel border and a one-pixel gap between images. The
 * object is then placed on the clipboard so that it stays there after the application exits. A
 * plain string can also be copied on its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;

using IDataObject = System.Windows.Forms.IDataObject;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using DataFormats = System.Windows.Forms.DataFormats;
using Point = GrapeCity.Viewer.Common.Point;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal sealed class ClipboardCopySelectionService : ICopySelectionService
  {
    /// <summary>
    /// Resolution used both to render each image and to turn item bounds into pixel sizes; the
    /// constructor fixes it at 96 by 96.
    /// </summary>
    private readonly Point _imagesResolution;

    public ClipboardCopySelectionService()
    {
      _imagesResolution = new Point(96, 96);
    }

    public void CopySelection(DocumentSelection selection)
    {
      // An empty selection leaves whatever is already on the clipboard untouched.
      if (selection.IsEmpty)
      {
        return;
      }

      IDataObject storage = new DataObject();

      IDataObject textStorage = storage;

      var textItems = selection.Items.OfType<TextItem>();

      AppendText(textStorage, textItems);

      var imageItems = selection.Items.OfType<IImageItem>();

      AppendImage(storage, imageItems);

      // Passing true keeps the data on the clipboard after this process exits.
      Clipboard.SetDataObject(storage, true);
    }

    public void CopyToClipBoard(string text)
    {
      // Null or empty text does not clear or replace the clipboard contents.
      if (!string.IsNullOrEmpty(text))
        Clipboard.SetText(text);
    }

    private static void AppendText(IDataObject storage, IEnumerable<TextItem> items)
    {
      StringBuilder builder = new StringBuilder();

      // Null items are skipped, and each text ends with a line break, so the result always ends
      // with a newline.
      foreach (var textItem in from ti in items where ti != null let textItem = ti select textItem)
      {
        builder.AppendLine(textItem.Text);
      }

      // The Text format is set only when at least one non-null item exists; an item with empty
      // text still adds a newline, which is enough.
      if (builder.Length > 0)
      {
        storage.SetData(DataFormats.Text, true, builder.ToString());
      }
    }

    private void AppendImage(IDataObject storage, IEnumerable<IImageItem> items)
    {
      // This query is lazy and is enumerated twice below, once to measure and once to draw.
      var imageItems = items.Where((i) => i != null);
      var dpi = _imagesResolution.ToSystem();
      // Pixel size comes from the item bounds scaled by the X and Y resolution and then rounded to
      // whole pixels.
      var getImageSize = new Func<IImageItem, Size>(item => item.Bounds.Size.Scale(_imagesResolution.X, _imagesResolution.Y).ToSystemRound());

      var allSizes = imageItems.Select(i => {
        i.GetImage(dpi.X, dpi.Y).Dispose();
        return getImageSize(i);
      });

      // Width is the widest image plus one pixel on each side. Height starts with a one-pixel top
      // margin and adds each image height plus a one-pixel gap. For images of 100x50 and 80x30,
      // maxWidth is 102 and height is 1+51+31=83.
      int maxWidth = 0;
      int height = 1;
      foreach (Size size in allSizes)
      {
        maxWidth = Math.Max(size.Width + 2, maxWidth);
        height += size.Height + 1;
      }

      // The bitmap is created inside the loop, so when there are no images no bitmap is allocated.
      Bitmap result = null;
      int currentPos = 1;
      foreach (var item in imageItems)
      {
        if (result == null)
        {
          result = new Bitmap(maxWidth, height);
        }

        var size = getImageSize(item);
        using (Graphics g = Graphics.FromImage(result))
        {
          using (var image = (Image)item.GetImage(dpi.X, dpi.Y))
          {
            // Each image is drawn one pixel from the left at the running offset; in the example
            // above, the second image lands at y=52.
            Rectangle destRect = new Rectangle(1, currentPos, size.Width, size.Height);
            // The source rectangle starts at the origin and has the target size, so the copy is
            // pixel for pixel; a larger rendered image is cropped rather than scaled.
            g.DrawImage(image, destRect, new Rectangle(System.Drawing.Point.Empty, size), GraphicsUnit.Pixel);
          }
        }
        currentPos += size.Height + 1;
      }

      // The Bitmap format is set only when at least one image was drawn.
      if (result != null)
      {
        storage.SetData(DataFormats.Bitmap, true, result);
      }
    }
  }
}
