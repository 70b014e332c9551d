/*
 * Provides debugging and diagnostic helpers for the Excel section export. A static table of
 * spreadsheet column letters is built once, when the class is first used, and is read later by the
 * statistics writer. That writer lists each layout column on a target sheet with its position,
 * width and page items. Two drawing helpers size a bitmap in pixels from layout extents given in
 * inches, then draw rows, columns and page items onto it, asserting the debug constant first. The
 * flag tests combine a tweak value with a mask by bitwise AND.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Export.Excel.Section.InternalC;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using System.Collections;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
    internal sealed class TweakTools
    {
        /// <summary>
        /// Holds letters for column indexes 0 to 255, A through IV, and is read by index when the
        /// statistics sheet is written.
        /// </summary>
        private static readonly string[] _ColumnLetterTable;
        private const float DEFAULTPIXELSPERINCH = 96f;                 // .Net image mgmt default value

        static TweakTools()
        {
            // The array is sized before filling because the fill loop reads earlier entries, and
            // the static constructor runs before any member can use the table.
            _ColumnLetterTable = new string[256];
            InitColumnLetterTable();
        }

        internal static bool IsTweakSet(TweakFlags tweakToCheck, TweakFlags tweakValue)
        {
            return (tweakToCheck & tweakValue) != 0;
        }

        internal static bool IsTweakSet(TweakFlags tweakToCheck, int tweakValue)
        {
            return ((int)tweakToCheck & tweakValue) != 0;
        }

        private static void InitColumnLetterTable()
        {
            _ColumnLetterTable[0] = "A";
            _ColumnLetterTable[1] = "B";
            _ColumnLetterTable[2] = "C";
            _ColumnLetterTable[3] = "D";
            _ColumnLetterTable[4] = "E";
            _ColumnLetterTable[5] = "F";
            _ColumnLetterTable[6] = "G";
            _ColumnLetterTable[7] = "H";
            _ColumnLetterTable[8] = "I";
            _ColumnLetterTable[9] = "J";
            _ColumnLetterTable[10] = "K";
            _ColumnLetterTable[11] = "L";
            _ColumnLetterTable[12] = "M";
            _ColumnLetterTable[13] = "N";
            _ColumnLetterTable[14] = "O";
            _ColumnLetterTable[15] = "P";
            _ColumnLetterTable[16] = "Q";
            _ColumnLetterTable[17] = "R";
            _ColumnLetterTable[18] = "S";
            _ColumnLetterTable[19] = "T";
            _ColumnLetterTable[20] = "U";
            _ColumnLetterTable[21] = "V";
            _ColumnLetterTable[22] = "W";
            _ColumnLetterTable[23] = "X";
            _ColumnLetterTable[24] = "Y";
            _ColumnLetterTable[25] = "Z";

            int value1 = 0;
            for (int index = 26; index < _ColumnLetterTable.Length; index++)
            {
                // Each later entry is a prefix letter plus a final letter. For example, 26 gives
                // prefix 0 and suffix 0, so AA; 52 gives prefix 1, so BA; 255 gives 255 / 26 - 1 =
                // 8 and 255 % 26 = 21, so IV. The prefix index is always lower than the current
                // index, so that entry is already filled.
                value1 = index / 26 - 1;
                _ColumnLetterTable[index] = _ColumnLetterTable[value1] + _ColumnLetterTable[index % 26];
            }
        }

        /// <summary>
        /// Draws layout rows, columns and the items held by the rows into an in-memory bitmap for
        /// visual checking.
        /// </summary>
        public static void GraphicalDebugLayoutRowsAndColumns(IList<LayoutRow> rows, List<LayoutColumn> columns)
        {
            // The assertion runs before the empty-input return, so it is checked even when there
            // is nothing to draw.
            Debug.Assert(AR_CONSTANTS.DEBUG);

            List<PageItem> dbgAllItems = new List<PageItem>();
            // Nothing is drawn when either list is empty, and this return also keeps the
            // last-element reads below in range.
            if (rows.Count < 1 || columns.Count < 1)
                return;

            float height = 0;
            float width = 0;

            // The image extent comes from the last row and the last column only, so a row or
            // column lying beyond those falls outside the bitmap.
            var lastr = rows[rows.Count - 1];
            height = lastr.Position + lastr.Height;
            var lastc = columns[columns.Count - 1];
            width = lastc.Position + lastc.Width;

            // Inches become pixels at 96 per inch, so a layout 8.5 inches wide gives 816 pixels.
            var bmp = new GrapeCity.Documents.Imaging.GcBitmap(InchesToPixels(width), InchesToPixels(height), false, DEFAULTPIXELSPERINCH, DEFAULTPIXELSPERINCH,
                false);
            string licence = "YOUR-LICENSE-KEY";
            bmp.ApplyLicenseKey(licence);
            var g = bmp.CreateGraphics(Color.White);


            GrapeCity.Documents.Drawing.Pen pen = new GrapeCity.Documents.Drawing.Pen(Color.DarkBlue, 0.01f);
            GrapeCity.Documents.Drawing.SolidBrush brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.FromArgb(25, Color.LightBlue));

            // Each row is outlined across the full layout width, and each column below it is
            // outlined down the full height, both with thin pens.
            foreach (var r in rows)
            {
                g.DrawRectangle(new RectangleF(0, r.Position, width, r.Height), pen);
            }

            pen = new GrapeCity.Documents.Drawing.Pen(Color.LightGreen, 0.01f);
            brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.FromArgb(25, Color.LightGreen));

            foreach (var c in columns)
            {
                g.DrawRectangle(new RectangleF(c.Position, 0, c.Width, height), pen);
            }

            brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.FromArgb(25, Color.Red));

            // Page items are taken from the rows only. Each item is filled translucent red (alpha
            // 25 of 255), and text items also get their text drawn, clipped to the item bounds.
            foreach (var r in rows)
            {
                foreach (var pi in r.PageItems)
                {
                    dbgAllItems.Add(pi);
                    g.FillRectangle(pi.Bounds, brush);

                    if (pi is PageItemText)
                    {
                        PageItemText pit = (PageItemText)pi;

                        g.PushClip(pi.Bounds);
                        g.DrawString(pit.Text, new GrapeCity.Documents.Text.TextFormat(), pit.Bounds, GrapeCity.Documents.Text.TextAlignment.Leading, GrapeCity.Documents.Text.ParagraphAlignment.Near, true);
                    }
                }
            }

            g.Dispose();
        }

        private static int InchesToPixels(float inches, float dpi)
        {
            // Convert.ToInt32 rounds to the nearest integer with ties going to even, so 0.1 inch
            // at 96 gives 9.6 and then 10.
            return Convert.ToInt32(inches * dpi);
        }
        private static int InchesToPixels(float inches)
        {
            return InchesToPixels(inches, DEFAULTPIXELSPERINCH);
        }

        /// <summary>
        /// Draws any set of page items into a bitmap sized to their combined extent.
        /// </summary>
        public static void GraphicalDebugPageItems(IEnumerable pageItems, string caption)
        {
            Debug.Assert(AR_CONSTANTS.DEBUG);

            // The extent starts at zero and grows to the largest right and bottom edge. An empty
            // sequence therefore gives a 0 by 0 size, and negative coordinates lie outside the
            // image.
            float height = 0;
            float width = 0;

            // The sequence is enumerated twice and each element is cast to PageItem. It must
            // therefore be re-enumerable and hold only page items, or an InvalidCastException is
            // thrown.
            foreach (PageItem pi in pageItems)
            {
                width = Math.Max(pi.Bounds.Right, width);
                height = Math.Max(pi.Bounds.Bottom, height);
            }

            var bmp = new GrapeCity.Documents.Imaging.GcBitmap(InchesToPixels(width), InchesToPixels(height), false, DEFAULTPIXELSPERINCH, DEFAULTPIXELSPERINCH, false);
            string licence = "YOUR-LICENSE-KEY";
            bmp.ApplyLicenseKey(licence);
            var g = bmp.CreateGraphics(Color.White);
            GrapeCity.Documents.Drawing.SolidBrush brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.FromArgb(25, Color.Red));

            // Here the text is drawn first and the translucent fill goes over it, inside the clip
            // pushed for that item.
            foreach (PageItem pi in pageItems)
            {
                PageItemText pit = pi as PageItemText;
                g.PushClip(pi.Bounds);
                if (pit != null)
                {
                    g.DrawString(pit.Text, new GrapeCity.Documents.Text.TextFormat(), pit.Bounds, GrapeCity.Documents.Text.TextAlignment.Leading, GrapeCity.Documents.Text.ParagraphAlignment.Near, true);
                }
                g.FillRectangle(pi.Bounds, brush);

            }
            g.Dispose();
        }

        public static void OutputColumnStatisticsSheet(IList<LayoutColumn> cols, DDSheet destSheet, string sheetName)
        {
            // Row 0 holds column headings and row 1 holds item headings in sheet columns 1 to 6.
            // After that, each layout column gets a summary row followed by one row per item, so
            // two columns with 3 and 0 items fill rows 2 to 6.
            int row = 0;
            int colsUsed = 0;

            destSheet.Name = sheetName;

            DDCell c;
            c = destSheet.Cell(row, 0);
            c.SetValue("Column");
            StyleCellH1(c, true);
            c = destSheet.Cell(row, 1);
            c.SetValue("Col Position");
            StyleCellH1(c, true);
            c = destSheet.Cell(row, 2);
            c.SetValue("Col Width");
            StyleCellH1(c, true);
            c = destSheet.Cell(row, 3);
            c.SetValue("# of Items Begining at Col");
            StyleCellH1(c, true);
            row++;

            c = destSheet.Cell(row, 1);
            c.SetValue("Item X");
            StyleCellH2(c, true);
            c = destSheet.Cell(row, 2);
            c.SetValue("Item Y");
            StyleCellH2(c, true);
            c = destSheet.Cell(row, 3);
            c.SetValue("Item Width");
            StyleCellH2(c, true);
            c = destSheet.Cell(row, 4);
            c.SetValue("Item Height");
            StyleCellH2(c, true);
            c = destSheet.Cell(row, 5);
            c.SetValue("Item Type");
            StyleCellH2(c, true);
            c = destSheet.Cell(row, 6);
            c.SetValue("Item Value/Color");
            StyleCellH2(c, true);
            row++;

            for (int i = 0; i < cols.Count; i++)
            {
                var col = cols[i];

                c = destSheet.Cell(row, 0);
                // The letter comes from the 256-entry table, so a list of more than 256 columns
                // throws an index error here.
                c.SetValue(_ColumnLetterTable[i]);
                StyleCellH1(c, false);
                c = destSheet.Cell(row, 1);
                c.SetValue((double)col.Position);
                StyleCellH1(c, false);
                c = destSheet.Cell(row, 2);
                c.SetValue((double)col.Width);
                StyleCellH1(c, false);
                c = destSheet.Cell(row, 3);
                c.SetValue((double)col.PageItems.Count);
                StyleCellH1(c, false);
                row++;

                colsUsed++;

                for (int j = 0; j < col.PageItems.Count; j++)
                {
                    PageItem pi = col.PageItems[j];

                    c = destSheet.Cell(row, 1);
                    c.SetValue((double)pi.Bounds.X);
                    StyleCellH2(c, false);
                    c = destSheet.Cell(row, 2);
                    c.SetValue((double)pi.Bounds.Y);
                    StyleCellH2(c, false);
                    c = destSheet.Cell(row, 3);
                    c.SetValue((double)pi.Bounds.Width);
                    StyleCellH2(c, false);
                    c = destSheet.Cell(row, 4);
                    c.SetValue((double)pi.Bounds.Height);
                    StyleCellH2(c, false);
                    string typeText = "unknown";
                    string valueString = "";
                    c = destSheet.Cell(row, 5);
                    // Types are tested in the order text, back color, image. Image items and
                    // unmatched items leave the value cell empty.
                    if (pi is PageItemText)
                    {
                        typeText = "text";
                        valueString = ((PageItemText)pi).Text;
                    }
                    else if (pi is PageItemBackColor)
                    {
                        typeText = "backcolor";
                        // A back color is written in the color's ToString form.
                        valueString = ((PageItemBackColor)pi).Style.BackColor.ToString();
                    }
                    else if (pi is PageItemImage)
                    {
                        typeText = "image";
                    }
                    else
                    {
                        typeText = "unknown?";
                    }
                    c.SetValue(typeText);
                    StyleCellH2(c, false);

                    c = destSheet.Cell(row, 6);
                    c.SetValue(valueString);
                    StyleCellH2(c, false);

                    row++;
                }
            }
        }

        /// <summary>
        /// Headings and column summary rows use bold 12 point, with wrapping switched on only for
        /// the heading row.
        /// </summary>
        private static void StyleCellH1(DDCell cell, bool wrap)
        {
            cell.FontBold = true;
            cell.FontSize = 12;
            cell.WrapText = wrap;
        }

        /// <summary>
        /// Item rows use bold 10 point, with wrapping switched on only for the item heading row.
        /// </summary>
        private static void StyleCellH2(DDCell cell, bool wrap)
        {
            cell.FontBold = true;
            cell.FontSize = 10;
            cell.WrapText = wrap;
        }



    }  // class TweakTools

} // end of namespace GrapeCity.QuaveRen.Export.Excel.Section
