/*
 * Lays out and draws a multi-row stacked barcode from fallbackData, where each run of 21 values
 * holds the element widths of one character. GetRowModules chooses the row split and may lower
 * RowCount. FitModuleSize and GetContentSize both call it, while DrawBars reuses the lowered
 * RowCount without calling it, so sizing must run before drawing. When no stacked layout applies,
 * every step defers to the base class: that is the case with no characters, or with a composite on
 * one row or with at most two characters. Rows are separated by strips drawn in the gaps.
 */
using System.Drawing;
using System.Resources;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class StackedBarcode : BarcodeLayoutBase
    {
        /// <summary>
        /// This is the requested row count. GetRowModules may lower it, and the lowered value
        /// persists between calls.
        /// </summary>
        public int RowCount = 2;

        /// <summary>
        /// Returns the row width in modules, 49 per character plus 4, or 0 to mean the base layout.
        /// Five characters over 2 rows give 3 per row and 3*49+4 = 151.
        /// </summary>
        double GetRowModules()
        {
            int barsPerChar = 21;
            int charCount = fallbackData.Length / barsPerChar;
            if (charCount == 0)
                return 0;
            // Without a composite, surplus rows are dropped before the per-row count is derived.
            if ((int)this.Gs1Composite == (int)(BarCodeCaptionPosition.None))
                if (this.RowCount > charCount)
                    this.RowCount = charCount;

            int charsPerRow = charCount / this.RowCount;
            // Ceiling division, so 5 characters over 2 rows gives 3 per row.
            charsPerRow += (charCount % this.RowCount != 0) ? 1 : 0;

            if ((int)this.Gs1Composite != (int)(BarCodeCaptionPosition.None))
            {
                if (this.RowCount == 1 || charCount <= 2)
                    return 0;

                // A composite needs at least two characters per row.
                charsPerRow = (charsPerRow > 2) ? charsPerRow : 2;

                if (this.RowCount > charCount)
                    this.RowCount = charCount;
            }

            // Drops rows that would stay empty. For a composite with 3 characters and RowCount 4,
            // the per-row count becomes 2 and RowCount is clamped to 3; then 2*3-3 = 3 ≥ 2 lowers
            // it to 2.
            while (charsPerRow * this.RowCount - charCount >= charsPerRow)
                this.RowCount--;

            return charsPerRow * 49 + 4;
        }

        protected override void FitModuleSize()
        {

            double modules = this.GetRowModules();
            if (modules == 0)
            {
                base.FitModuleSize();
                return;
            }

            // BarHeight holds the module width here, and 0.250 (possibly DPI-scaled) is its floor.
            this.BarHeight = 0.250;
            if (this.Resolution != -1)
                ApplyDpiScaling();

            double moduleSize;
            double width = this.MinimumSize.Width;
            if (width < 0) width = 0;
            double height = this.MinimumSize.Height;
            if (height < 0) height = 0;

            // A value of -1 means that dimension is unconstrained. Each row is 10 modules tall and
            // each gap 3, so width 302 over 151 modules and height 46 over 2 rows (divisor 23)
            // both give 2. The smaller candidate wins, but never below the floor.
            moduleSize = (this.MinimumSize.Width != -1) ? width * 10 / modules / 10 : this.BarHeight;
            if (this.MinimumSize.Height != -1)
            {
                double rowModule = height * 10 / ((this.RowCount - 1) * 3 + 10 * this.RowCount) / 10;
                if (rowModule < moduleSize) moduleSize = rowModule;
            }
            if (moduleSize < this.BarHeight) moduleSize = this.BarHeight;
            this.BarHeight = moduleSize;
        }

        protected override SizeF GetContentSize()
        {
            int captionRows = ((int)this.Gs1Composite != (int)(BarCodeCaptionPosition.None)) ? 1 : 0;
            double modules = this.GetRowModules();
            if (modules == 0)
                return base.GetContentSize();
            minimumWidth = modules * this.BarHeight;
            double width = minimumWidth;

            // maximumWidth is the module in output units, at least 1, and it is the height of each
            // separator strip.
            maximumWidth = this.BarHeight;

            if (this.Resolution != -1)
                maximumWidth = maximumWidth * TargetResolution / this.Resolution;

            if (maximumWidth < 1) maximumWidth = 1;

            // ScaleFactor is the row height. A value of -1 selects 34 modules, and it is raised to
            // at least 10 modules, or 34 with a composite.
            double defaultHeight = maximumWidth * 34;
            double minHeight = maximumWidth * ((int)this.Gs1Composite == (int)(BarCodeCaptionPosition.None) ? 10 : 34);
            if (this.ScaleFactor == -1)
                this.ScaleFactor = defaultHeight;

            if (this.ScaleFactor < minHeight)
                this.ScaleFactor = minHeight;

            // Each gap between rows takes three strips, and a composite adds one more on top. With
            // maximumWidth 2, ScaleFactor 68 and 2 rows, the height is 136 + 6 = 142.
            double height = this.ScaleFactor * this.RowCount + (this.RowCount - 1) * 3 * maximumWidth + maximumWidth * captionRows;
            return new SizeF((int)width, (int)height);

        }

        protected override void DrawBars(IDrawingDevice device, Color color)
        {
            double startX = 0;
            double startY = 0;

            int barsPerChar = 21;
            int charCount = fallbackData.Length / barsPerChar;

            // Relies on RowCount as GetRowModules left it; the final row takes whatever characters
            // remain.
            int charsPerRow = charCount / this.RowCount;
            charsPerRow += (charCount % this.RowCount != 0) ? 1 : 0;
            // With a composite, every y shifts down by one scaled module to make room for the
            // strip above the rows.
            double captionOffset = (int)this.Gs1Composite == (int)(BarCodeCaptionPosition.None) ? 0 : this.ScalePercent(this.BarHeight);


            if ((int)this.Gs1Composite != (int)(BarCodeCaptionPosition.None))
            {
                // Matches the zero return of GetRowModules, so these layouts use the base drawing.
                if (this.RowCount == 1 || charCount <= 2)
                {
                    base.DrawBars(device, color);
                    return;
                }
                charsPerRow = (charsPerRow > 2) ? charsPerRow : 2;
            }

            // Alternates bar and space and is never reset between rows, so each row continues from
            // the state the previous row ended in.
            bool barDrawn = false;
            for (int generation = 0; generation < this.RowCount; generation++)
            {
                int rowChars = (generation + 1 < this.RowCount) ? charsPerRow : charCount - generation * charsPerRow;
                // A row with an odd index and an even character count is drawn right to left. Its
                // step is negative, and it starts at the row's right edge, (rowChars*49+4)
                // modules.
                bool reversed = generation % 2 == 1 && rowChars % 2 == 0;
                int index = generation * barsPerChar * charsPerRow;
                int endIndex = index + rowChars * barsPerChar;

                double step = reversed ? -this.BarHeight : this.BarHeight;
                double startXsep = reversed ? (rowChars * 49 + 4) * this.BarHeight : 0;
                // These bounds clip the solid separator fills so they stay clear of both row ends.
                double minX = this.BarHeight * 4;// minimal x
                double maxX = this.BarHeight * (rowChars * 49);// maximum x

                // The two one-module elements before the data are drawn as bar or space according
                // to barDrawn.
                if (barDrawn)
                    this.DrawRectangle(device, color, startX + startXsep, startY + captionOffset, startX + startXsep + this.ScalePercent(step), startY + this.ScaleFactor + captionOffset);

                barDrawn = !barDrawn;
                startXsep += step;

                if (barDrawn)
                    this.DrawRectangle(device, color, startX + startXsep, startY + captionOffset, startX + startXsep + this.ScalePercent(step), startY + this.ScaleFactor + captionOffset);

                barDrawn = !barDrawn;
                startXsep += step;

                for (; index < endIndex; index++)
                {
                    // Each value is an element width in modules; bars span the full row height.
                    int barWidth = fallbackData[index];

                    if (barDrawn)
                    {
                        this.DrawRectangle(device, color, startX + startXsep, startY + captionOffset, startX + startXsep + this.ScalePercent(step * barWidth), startY + this.ScaleFactor + captionOffset);
                    }
                    else
                    {
                        // Spaces are filled in the separator strips instead. Positions 8–12 within
                        // a character get a dashed fill, one module on and one module off.
                        int position = index % barsPerChar;

                        double fillStart = 0;
                        double fillEnd = 0;
                        if (position >= 8 && position < 13)
                        {
                            double fillX = startXsep;
                            for (int k = 0; k < barWidth; k += 2)
                            {
                                // The strip below the row is drawn on every row except the last,
                                // plus a strip above when there is a composite. The strip above
                                // the row is drawn on every row except the first.
                                if (generation + 1 < this.RowCount)
                                {
                                    this.DrawRectangle(device, color, startX + fillX, startY + this.ScaleFactor + captionOffset, startX + fillX + step, startY + this.ScaleFactor + maximumWidth + captionOffset);

                                    if ((int)this.Gs1Composite != (int)(BarCodeCaptionPosition.None))
                                        this.DrawRectangle(device, color, startX + fillX, startY + captionOffset - this.ScalePercent(this.BarHeight), startX + fillX + step, startY + captionOffset);
                                }

                                if (generation > 0)
                                    this.DrawRectangle(device, color, startX + fillX, startY - maximumWidth + captionOffset, startX + fillX + step, startY + captionOffset);

                                fillX += step * 2;
                            }
                        }
                        else
                        {
                            fillStart = startXsep;
                            fillEnd = startXsep + step * barWidth;
                            // In reversed rows the span runs leftward, so the ends are swapped to
                            // keep fillStart the smaller.
                            if (fillEnd < fillStart)
                            {
                                double swap = fillStart;
                                fillStart = fillEnd;
                                fillEnd = swap;
                            }
                        }

                        // fillStart stays 0 in the dashed case, so 0 means no solid fill; the span
                        // is clipped to [minX, maxX].
                        if (fillStart != 0)
                        {
                            if (fillStart < minX)
                                fillStart = minX;
                            if (fillEnd > maxX)
                                fillEnd = maxX;

                            if (fillEnd > fillStart)
                            {
                                if (generation + 1 < this.RowCount)
                                {
                                    this.DrawRectangle(device, color, startX + fillStart, startY + this.ScaleFactor + captionOffset, startX + fillEnd, startY + this.ScaleFactor + maximumWidth + captionOffset);
                                    if ((int)this.Gs1Composite != (int)(BarCodeCaptionPosition.None))
                                        this.DrawRectangle(device, color, startX + fillStart, startY - this.ScalePercent(this.BarHeight) + captionOffset, startX + fillEnd, startY + captionOffset);
                                }

                                if (generation > 0)
                                    this.DrawRectangle(device, color, startX + fillStart, startY - maximumWidth + captionOffset, startX + fillEnd, startY + captionOffset);
                            }
                        }
                    }
                    startXsep += step * barWidth;
                    barDrawn = !barDrawn;
                }

                // The row ends with a one-module bar, preceded by a one-module space if the last
                // data element was a bar.
                if (!barDrawn)
                    startXsep += step;

                this.DrawRectangle(device, color, startX + startXsep, startY + captionOffset, startX + startXsep + this.ScalePercent(step), startY + this.ScaleFactor + captionOffset);

                // Moves past the row and its lower strip. Between rows, alternating one-module
                // bars fill the middle strip, and the extra 2*maximumWidth covers it and the next
                // row's upper strip, which gives the three strips per gap that GetContentSize
                // allows for.
                startY += this.ScaleFactor + maximumWidth;

                if (generation + 1 < this.RowCount)
                {
                    startXsep = minX + this.BarHeight;
                    while (startXsep < maxX)
                    {
                        this.DrawRectangle(device, color, startX + startXsep, startY + captionOffset, startX + startXsep + this.BarHeight, startY + maximumWidth + captionOffset);
                        startXsep += this.BarHeight * 2;
                    }
                }

                startY += 2 * maximumWidth;
            }
        }
    }
}
