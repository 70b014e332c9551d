/*
 * Copies a document selection to the clipboard. Text items become one line each in a text entry,
 * and image items are drawn stacked vertically into a single bitmap. Both entries go into one data
 * object set with copy enabled, so the data stays on the clipboard after the application exits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using GrapeCity.QuaveRen;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using IDataObject = System.Windows.IDataObject;
using DF = System.Windows.DataFormats;
using Clipboard = System.Windows.Clipboard;
using DataObject = System.Windows.DataObject;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    internal sealed class ClipboardCopySelectionService : ICopySelectionService
    {
        public void CopySelection(DocumentSelection selection)
        {
            // An empty selection leaves the clipboard untouched.
            if (selection.IsEmpty)
                return;
            var dataObject = new DataObject();
            AppendText(dataObject, selection.Items.OfType<TextItem>());
            AppendImage(dataObject, selection.Items.OfType<IImageItem>());
            Clipboard.SetDataObject(dataObject, copy: true);
        }

        public void CopyToClipBoard(string text)
        {
            System.Windows.Clipboard.SetText(text);
        }

        private static void AppendText(IDataObject storage, IEnumerable<TextItem> items)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var ti in items.Where(ti => ti != null))
                sb.AppendLine(ti.Text);
            // The text entry is skipped only when there are no non-null text items, so an
            // image-only selection carries just a bitmap.
            if (sb.Length > 0)
                storage.SetData(DF.Text, sb.ToString(), autoConvert: true);
        }

        private static void AppendImage(IDataObject storage, IEnumerable<IImageItem> items)
        {
            var imgItems = items.Where(i => i != null);
            // An item's pixel size is its bounds size scaled by the screen DPI and truncated to
            // integers. The same function sizes both the canvas and each drawn item.
            Func<IImageItem, System.Drawing.Size> itemSize = item =>
            {
                var s = item.Bounds.Size.Scale(RenderGlobals.ScreenDpi, RenderGlobals.ScreenDpi);
                return new System.Drawing.Size((int)s.Width, (int)s.Height);
            };

            // Width is the widest item plus 2, and height starts at 1 with each item adding its
            // height plus 1. For example, items of 100x20 and 50x30 give a 102x53 bitmap with
            // 1-pixel gaps.
            var bmpW = 0;
            var bmpH = 1;
            foreach (var is1 in imgItems.Select(itemSize))
            {
                bmpW = Math.Max(is1.Width + 2, bmpW);
                bmpH += is1.Height + 1;
            }
            Bitmap bmp = null;
            var curH = 1;
            foreach (var item in imgItems)
            {
                // The bitmap is created only once an image item is met, so no image entry is set
                // when there are none.
                if (bmp == null)
                    bmp = new Bitmap(bmpW, bmpH);
                var size = itemSize(item);
                using (var gr = Graphics.FromImage(bmp))
                using (var img = item.GetImage(RenderGlobals.ScreenDpi, RenderGlobals.ScreenDpi))
                    gr.DrawImage(img, new System.Drawing.Rectangle(1, curH, size.Width, size.Height), new System.Drawing.Rectangle(System.Drawing.Point.Empty, size), GraphicsUnit.Pixel);
                curH += size.Height + 1;
            }
            if (bmp != null)
                storage.SetData(DF.Bitmap, bmp, autoConvert: true);
        }
        
    }
}
