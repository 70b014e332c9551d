/*
 * Lays out a list of options inside a cell, each drawn as a marker plus its text, and marks the
 * options whose value matches the cell's Visible2 value. Every setting comes from the ColumnSpec
 * in HitTestEnabled, through small getters that supply defaults. OnUpdateLayout drives the work:
 * it resolves alignment and padding, then asks GetSizeInfo for the per-line widths, the wrap
 * counts and the placed block bounds. It then walks the options, stepping text and marker
 * rectangles with DrawRect and drawing them through DrawText and DrawImage. CellFormat and
 * CellSizeInfo are computed on first use and cached, so later measurements share one font and
 * marker size. Identifier "13" switches on padded labels, background fills for matched options and
 * extra spacing between lines.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Drawing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Identifier picks the marker style: "12" draws a StrokeShape outline with CreateFilterIcon
    /// inside when matched, "11" draws a ScaledShape with a half-size ScaledShape centred inside
    /// when matched, and "13" draws no outline but fills matched options with the selected back
    /// color.
    /// </summary>
    internal class CheckListLayout : CellRenderer
    {
        /// <summary>
        /// Built lazily by CellFormat; null means not built yet.
        /// </summary>
        private CellFormat3 _cellFormat;

        /// <summary>
        /// Zero in both dimensions means CellSizeInfo has not measured the marker yet; the
        /// constructor starts it that way.
        /// </summary>
        private DoubleSize _cellSize;

        /// <summary>
        /// Source of every layout setting: Index text side, Ordinal direction, X and Y fixed
        /// counts, Value marker size, Background gaps, Suffix and Format selected colors, Prefix
        /// padding, Cells options, Selected fit mode and Identifier drawing mode. It hides the base
        /// member of the same name.
        /// </summary>
        public new ColumnSpec HitTestEnabled { get; set; }

        /// <summary>
        /// Left puts the text before the marker; any other value, including the Right default when
        /// Index is unset, takes the marker-first branches in OnUpdateLayout.
        /// </summary>
        private CellTypeTextAlign GetTextAlign()
        {
            if (!HitTestEnabled.Index.HasValue) return CellTypeTextAlign.Right;
            return (CellTypeTextAlign)HitTestEnabled.Index.Value;
        }

        /// <summary>
        /// When Value is the text "auto", CellSizeInfo sizes the marker from the font line height
        /// and never consults GetWidth.
        /// </summary>
        private bool IsAutoWidth() 
        {
            return HitTestEnabled.Value != null && HitTestEnabled.Value.TextValue == "auto";
        }

        /// <summary>
        /// Marker size in points, 12 when Value is unset; CellSizeInfo converts it to pixels.
        /// </summary>
        private int GetWidth() 
        {
            if (HitTestEnabled.Value == null) 
            {
                return 12;
            }

            return Convert.ToInt32(DoubleOrTextValue.ToDouble(HitTestEnabled.Value));
        }

        /// <summary>
        /// Horizontal gap after each option: Background.Width rounded to an integer, default 20,
        /// times 0.71, so the default gap is 14.2 and a width of 10 gives 7.1. Measurements add it
        /// once per option and block totals subtract it once to drop the trailing gap.
        /// </summary>
        private double GetCellWidth() 
        {
            int spaceCellWidth;
            if (HitTestEnabled.Background == null || !HitTestEnabled.Background.Width.HasValue) 
            {
                spaceCellWidth = 20;
            }
            else 
            {
                spaceCellWidth = Convert.ToInt32(HitTestEnabled.Background.Width.Value);
            }

            return spaceCellWidth * 0.71;
        }
        /// <summary>
        /// Vertical gap between lines: Background.Height rounded to an integer, default 5.
        /// DrawString adds it to every line height and block heights subtract one, so n lines span
        /// n pitches minus one gap.
        /// </summary>
        private double GetCellHeight()
        {
            int cellHeight;
            if (HitTestEnabled.Background == null || !HitTestEnabled.Background.Height.HasValue)
            {
                cellHeight = 5;
            }
            else
            {
                cellHeight = Convert.ToInt32(HitTestEnabled.Background.Height.Value);
            }

            return cellHeight;
        }

        /// <summary>
        /// Horizontal by default; any other value stacks options top to bottom and continues in
        /// further columns to the right.
        /// </summary>
        private CellTypeDirection GetDirection() 
        {
            if (!HitTestEnabled.Ordinal.HasValue) 
            {
                return CellTypeDirection.Horizontal;
            }

            return (CellTypeDirection)HitTestEnabled.Ordinal.Value;
        }

        /// <summary>
        /// Fixed options per line, read by GetSizeInfo only when Selected is false; defaults to 1.
        /// </summary>
        private int GetColumn() 
        {
            if (!HitTestEnabled.X.HasValue) 
            {
                return 1;
            }

            return Convert.ToInt32(HitTestEnabled.X);
        }

        /// <summary>
        /// Fixed options per vertical column, read only when Selected is false; defaults to 1.
        /// </summary>
        private int GetRow() 
        {
            if (!HitTestEnabled.Y.HasValue) 
            {
                return 1;
            }

            return Convert.ToInt32(HitTestEnabled.Y);
        }

        /// <summary>
        /// Fill color behind a matched option, taken from Suffix.
        /// </summary>
        private ExcelColor GetSelectedBackColor() 
        {
            if (string.IsNullOrEmpty(HitTestEnabled.Suffix)) 
            {
                return ExcelColor.FromString("");
            }

            return ExcelColor.FromString(HitTestEnabled.Suffix);
        }

        /// <summary>
        /// Label color of a matched option in mode "13", taken from Format.
        /// </summary>
        private ExcelColor GetSelectedForeColor()
        {
            if (string.IsNullOrEmpty(HitTestEnabled.Format))
            {
                return ExcelColor.FromString("");
            }

            return ExcelColor.FromString(HitTestEnabled.Format);
        }

        /// <summary>
        /// Padding read only in mode "13"; with no Prefix all four sides are 5.
        /// </summary>
        private PaddingValues GetImgPadding() 
        {
            if (string.IsNullOrEmpty(HitTestEnabled.Prefix)) 
            {
                return PaddingValues.Parse("5 5 5 5");
            }

            return PaddingValues.Parse(HitTestEnabled.Prefix);
        }

        /// <summary>
        /// Never returns null, so callers take Count and index without checks; a missing Cells list
        /// yields an empty one.
        /// </summary>
        private IReadOnlyList<ConditionalSpec> GetResultOptions() 
        {
            if (HitTestEnabled.Cells != null)
            {
                return HitTestEnabled.Cells;
            }
            return new List<ConditionalSpec>() { };
        }

        /// <summary>
        /// The zero marker size makes CellSizeInfo measure on first use; SyncCells runs on the spec
        /// before it is stored, ahead of any read of Cells.
        /// </summary>
        public CheckListLayout(ColumnSpec validation, PrintSheetPage context, PageSettings pageSettings) : base(context, pageSettings)
        {
            _cellSize = new DoubleSize(0, 0);
            validation?.SyncCells();
            HitTestEnabled = validation;
        }

        /// <summary>
        /// Builds Content as an outer container holding an optional border container and the
        /// clipped option group. Options are placed with a cursor rectangle: each step derives the
        /// next rectangle from the previous one with DrawRect, and a wrap restarts it from the
        /// block origin.
        /// </summary>
        protected override void OnUpdateLayout()
        {
            DrawingContainer tCellTypeGroup = new DrawingContainer();

            DoubleRect customRect = ((ViewModelItem)this).LocalBounds;

            DrawingContainer viewCellTypeRect = new DrawingContainer();

            // Without an explicit alignment the block sits at the bottom, and General is then
            // treated as Left.
            HorizontalAlignment stringAlignment = HorizontalAlignment.General;
            VerticalAlignment stringLineAlignment = VerticalAlignment.Bottom;
            int indentLevel = 0;
            if (CellFormat.Alignment != null)
            {
                stringAlignment = CellFormat.Alignment.HorizontalAlign;
                stringLineAlignment = CellFormat.Alignment.VerticalAlign;
                indentLevel = CellFormat.Alignment.IndentLevel;
            }
            if (stringAlignment == HorizontalAlignment.General)
            {
                stringAlignment = HorizontalAlignment.Left;
            }

            // Border space is reserved, and the border container added to the output, only when
            // Padding is set.
            viewCellTypeRect.Clip = customRect;
            if (Padding != null)
            {
                customRect = ReserveBorderSpace(viewCellTypeRect, customRect, this);

                customRect = GetContentBounds(customRect);
                tCellTypeGroup.Elements.Add(viewCellTypeRect);
            }
            // Indentation shifts the content area only for a positive indent level.
            if (indentLevel > 0)
            {
                customRect = AdjustForAlignment(customRect, CreateLayout(CellFormat.Font), stringAlignment, stringLineAlignment, 0, indentLevel, false);
            }

            DrawingContainer tGroupCellType = new DrawingContainer();
            tGroupCellType.Clip = customRect;

            DoubleRect contentRect = customRect;
            // Negative amounts derived from the marker width go to InflateEdges: a tenth at left
            // and right, a quarter at top and bottom, e.g. -1.6 and -4 for a 16 pixel marker.
            double verticalInset = -CellSizeInfo.Width / 4;
            double horizontalInset = -CellSizeInfo.Width / 10;
            contentRect.InflateEdges(horizontalInset, verticalInset, horizontalInset, verticalInset);
            ListLayoutInfo tBasicSize = GetSizeInfo(contentRect, stringAlignment, stringLineAlignment);
            // Line pitch for every step down: the height of a measured single-space slot, which
            // already includes the GetCellHeight gap. Mode "13" uses the marker height instead,
            // which carries its padding.
            double currentLineHeightForStringCheck = DrawString(" ", true).Height;

            if (HitTestEnabled.Identifier == "13")
            {
                currentLineHeightForStringCheck = CellSizeInfo.Height;
            }

            // The first cursor is the text slot when text comes first, its width being the first
            // line width minus marker and gap; otherwise it is the marker slot.
            DoubleRect uiDrawCustomRect;
            if (GetTextAlign() == CellTypeTextAlign.Left)
            {
                uiDrawCustomRect = new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, tBasicSize.Widths[0] - CellSizeInfo.Width - GetCellWidth(), currentLineHeightForStringCheck);
            }
            else 
            {
                uiDrawCustomRect = new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, CellSizeInfo.Width, CellSizeInfo.Height);
            }

            DoubleRect viewDrawRect;
            // currentCol and currentRow track horizontal flow; currentIndex (vertical column) and
            // currentIndex2 (position within it) track vertical flow.
            int currentIndex = 0;
            int currentIndex2 = 0;
            int currentCol = 0;
            int currentRow = 0;

            for (int i = 0; i < GetResultOptions().Count; i++)
            {
                ConditionalSpec result = GetResultOptions()[i];
                if (GetDirection() == CellTypeDirection.Horizontal)
                {
                    // Widths are indexed modulo their count, so options on later lines reuse the
                    // slot widths of the first line.
                    var width = tBasicSize.Widths[i % tBasicSize.Widths.Count];
                    if (GetTextAlign() == CellTypeTextAlign.Left)
                    {
                        DrawText(uiDrawCustomRect, tGroupCellType, result, CellTypeTextAlign.Left);

                        // The marker sits 3 pixels after the text slot, and the next text slot
                        // starts after the marker plus the GetCellWidth gap.
                        viewDrawRect = DrawRect(uiDrawCustomRect, uiDrawCustomRect.Width + 3, 0, CellSizeInfo.Width, CellSizeInfo.Height);

                        DrawImage(viewDrawRect, tGroupCellType, Visible2, result);

                        double cellWidth = width - CellSizeInfo.Width - GetCellWidth();
                        if (HitTestEnabled.Identifier == "13")
                        {
                            cellWidth = width;
                        }
                        uiDrawCustomRect = DrawRect(viewDrawRect, viewDrawRect.Width + GetCellWidth(), 0, cellWidth, currentLineHeightForStringCheck);
                        currentCol++;
                        // After ItemsPerColumn options the cursor returns to the block's left edge
                        // one pitch lower per finished line; mode "13" adds one more GetCellHeight
                        // to that offset.
                        if (currentCol == tBasicSize.ItemsPerColumn)
                        {
                            currentCol = 0;
                            currentRow++;
                            if (HitTestEnabled.Identifier == "13")
                            {
                                uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), 0, currentLineHeightForStringCheck * currentRow + GetCellHeight(), cellWidth, currentLineHeightForStringCheck);
                            }
                            else
                            {
                                uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), 0, currentLineHeightForStringCheck * currentRow, cellWidth, currentLineHeightForStringCheck);
                            }
                        }
                    }
                    else 
                    {
                        // Marker first: the text slot starts right after the marker, and the next
                        // marker starts right after the text slot.
                        DrawImage(uiDrawCustomRect, tGroupCellType, Visible2, result);

                        double cellWidth = width - CellSizeInfo.Width;
                        if (HitTestEnabled.Identifier == "13")
                        {
                            cellWidth = width;
                        }
                        viewDrawRect = DrawRect(uiDrawCustomRect, uiDrawCustomRect.Width, 0, cellWidth, currentLineHeightForStringCheck);
                        DrawText(viewDrawRect, tGroupCellType, result, CellTypeTextAlign.Right);
                        uiDrawCustomRect = DrawRect(viewDrawRect, viewDrawRect.Width, 0, CellSizeInfo.Width, CellSizeInfo.Height);

                        currentCol++;
                        if (currentCol == tBasicSize.ItemsPerColumn)
                        {
                            currentCol = 0;
                            currentRow++;
                            if (HitTestEnabled.Identifier == "13")
                            {
                                uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), 0, currentLineHeightForStringCheck * currentRow + GetCellHeight(), CellSizeInfo.Width, CellSizeInfo.Height);
                            }
                            else
                            {
                                uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), 0, currentLineHeightForStringCheck * currentRow, CellSizeInfo.Width, CellSizeInfo.Height);
                            }
                        }
                       
                    }
                }
                else
                {
                    // In vertical flow every option of a column shares Widths[currentIndex], the
                    // widest option of that column.
                    double rectWidth = tBasicSize.Widths[currentIndex];
                    double cellWidth = rectWidth - CellSizeInfo.Width - GetCellWidth();
                    if (HitTestEnabled.Identifier == "13")
                    {
                        cellWidth = rectWidth;
                    }

                    if (GetTextAlign() == CellTypeTextAlign.Left)
                    {
                        DrawText(uiDrawCustomRect, tGroupCellType, result, CellTypeTextAlign.Left);

                        viewDrawRect = DrawRect(uiDrawCustomRect, uiDrawCustomRect.Width + 3, 0, CellSizeInfo.Width, CellSizeInfo.Height);

                        DrawImage(viewDrawRect, tGroupCellType, Visible2, result);

                        // Moving back by the text width plus 3 returns to the column's left edge,
                        // one pitch lower.
                        uiDrawCustomRect = DrawRect(viewDrawRect, -uiDrawCustomRect.Width - 3, currentLineHeightForStringCheck, cellWidth, currentLineHeightForStringCheck);
                        if (HitTestEnabled.Identifier == "13")
                        {
                            uiDrawCustomRect.Y += GetCellHeight();
                        }
                        currentIndex2++;
                        // A full column sends the cursor to the top of the next one, whose x
                        // offset is the sum of the earlier column widths from GetRowHeight; mode
                        // "13" adds one GetCellWidth.
                        if (currentIndex2 == tBasicSize.ItemsPerRow)
                        {
                            currentIndex2 = 0;
                            currentIndex++;
                            double width = GetRowHeight(tBasicSize.Widths, currentIndex);
                            if (HitTestEnabled.Identifier == "13")
                            {
                                width += GetCellWidth();
                            }
                            uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), width, 0, cellWidth, currentLineHeightForStringCheck);
                        }
                    }
                    else 
                    {
                        DrawImage(uiDrawCustomRect, tGroupCellType, Visible2, result);

                        viewDrawRect = DrawRect(uiDrawCustomRect, uiDrawCustomRect.Width, 0, cellWidth, currentLineHeightForStringCheck);

                        DrawText(viewDrawRect, tGroupCellType, result, CellTypeTextAlign.Right);

                        // Stepping back by the marker width returns to the column's left edge, one
                        // pitch lower.
                        uiDrawCustomRect = DrawRect(viewDrawRect, -uiDrawCustomRect.Width, currentLineHeightForStringCheck, CellSizeInfo.Width, CellSizeInfo.Height);
                        if (HitTestEnabled.Identifier == "13") 
                        {
                            uiDrawCustomRect.Y += GetCellHeight();
                        }
                        currentIndex2++;
                        if (currentIndex2 == tBasicSize.ItemsPerRow)
                        {
                            currentIndex2 = 0;
                            currentIndex++;
                            double width = GetRowHeight(tBasicSize.Widths, currentIndex);
                            if (HitTestEnabled.Identifier == "13")
                            {
                                width += GetCellWidth();
                            }
                            uiDrawCustomRect = DrawRect(new DoubleRect(tBasicSize.Bounds.X, tBasicSize.Bounds.Y, 1, 1), width, 0, CellSizeInfo.Width, CellSizeInfo.Height);
                        }
                    }
                }
            }
            tCellTypeGroup.Elements.Add(tGroupCellType);
            Content = tCellTypeGroup;
        }

        /// <summary>
        /// Sums the first index widths, giving the x offset of vertical column index; widths 40, 60
        /// and 50 with index 2 give 100.
        /// </summary>
        private double GetRowHeight(List<double> currentWidth,int index) 
        {
            double width = 0;
            for (int i = 0;i < index; i++) 
            {
                width += currentWidth[i];
            }
            return width;
        }

        /// <summary>
        /// Built once: a clone of base.X when present, else defined style 0, with the font size
        /// reduced by 1; caching keeps that reduction from repeating on later reads.
        /// </summary>
        internal CellFormat3 CellFormat
        {
            get
            {
                if (_cellFormat != null)
                    return _cellFormat;

                if (base.X != null)
                    _cellFormat = base.X.Clone();
                else
                    _cellFormat = Workbook.Book.GetDefinedStyle(0);

                var fontSize = _cellFormat.Font.Size - 1;

                _cellFormat.Font.Size = fontSize;

                return _cellFormat;
            }
        }

        /// <summary>
        /// Marker width and height in pixels, computed once. For "auto" it is a square of the font
        /// line height; otherwise GetWidth is converted from points and scaled by DrawingScale.
        /// Mode "13" overrides both: width becomes the left padding and height the line height plus
        /// top and bottom padding, e.g. 5 and 16 + 5 + 5 = 26 with default padding and a 16 pixel
        /// line. A result of zero in both dimensions is measured again on the next read.
        /// </summary>
        internal DoubleSize CellSizeInfo
        {
            get
            {
                if (_cellSize.Width != 0 ||  _cellSize.Height != 0)
                    return this._cellSize;

                var basic = CreateLayout(CellFormat.Font);

                if (IsAutoWidth())
                {
                    this._cellSize = new DoubleSize(basic.Height, basic.Height);
                }
                else
                {
                    var wid = FormulaUtil.PointsToPixels(GetWidth(), -1) * CellRenderer.DrawingScale;
                    this._cellSize = new DoubleSize(wid, wid);
                }
                if (HitTestEnabled.Identifier == "13")
                {
                    PaddingValues imagePadding = GetImgPadding();
                    this._cellSize.Width = imagePadding.Left;
                    this._cellSize.Height = basic.Height + imagePadding.Bottom + imagePadding.Top;
                }

                return this._cellSize;
            }
        }


        /// <summary>
        /// Measures one option slot: marker width plus text width, plus the GetCellWidth gap when
        /// isMargin, and the taller of marker and text plus the GetCellHeight gap. A 16 by 16
        /// marker, text 40 by 14 and default gaps give 70.2 by 21.
        /// </summary>
        private DoubleSize DrawString(string str, bool isMargin = true) 
        {
            var wordSize = base.Size.CreateTypedValue(str, CellFormat.Font, null, false, 0);

            double width = CellSizeInfo.Width + wordSize.Width;
            if (isMargin)
            {
                width += GetCellWidth();
            }

            double hight = Math.Max(CellSizeInfo.Height, wordSize.Height) + GetCellHeight();
            return new DoubleSize(width, hight);
        }


        /// <summary>
        /// Measures every option, then decides wrapping. Horizontal flow packs lines to the area
        /// width when Selected is unset or true, else uses GetColumn; vertical flow fits as many
        /// lines as the height allows, else uses GetRow. MarginJSON or TransverseJson then give the
        /// block size, and GetPosition places it by the cell alignment.
        /// </summary>
        private ListLayoutInfo GetSizeInfo(DoubleRect cellTypeRect, HorizontalAlignment textAlign, VerticalAlignment textLineAlign) 
        {
            ListLayoutInfo tCellTypeSize = new ListLayoutInfo();

            double rectWidth, rectHeight;

            double cellHeight = DrawString(" ", true).Height;
            List<double> resultOptinosWidths = new List<double>();

            foreach (ConditionalSpec result in GetResultOptions())
            {
                DoubleSize tSize = DrawString(result?.Rule?.Text, true);
                // Mode "13" widens each option slot by the right padding.
                if (HitTestEnabled.Identifier == "13")
                {
                    tSize.Width += GetImgPadding().Right;
                }
                 
                resultOptinosWidths.Add(tSize.Width);
            }

            // Width of two spaces, kept back from the right edge when the block is right aligned.
            DoubleSize wordSizeString = base.Size.CreateTypedValue("  ", CellFormat.Font, null, false, 0);

            if (GetDirection() == CellTypeDirection.Horizontal)
            {

                if (!HitTestEnabled.Selected.HasValue || HitTestEnabled.Selected.Value)
                {
                    tCellTypeSize.Widths = GetLimitWidths(resultOptinosWidths, cellTypeRect.Width);
                    // Each packed width is one slot on a line, so a line holds as many options as
                    // there are widths.
                    tCellTypeSize.ItemsPerColumn = tCellTypeSize.Widths.Count;
                }
                else 
                {
                    tCellTypeSize.ItemsPerColumn = GetColumn();
                    // With 5 options and 2 per line rowCount is 3, so GetBreakLineWidth groups
                    // options 0 to 2 and 3 to 4 and yields 2 widths.
                    int rowCount =(int)Math.Ceiling((double)(resultOptinosWidths.Count) / GetColumn());
                    tCellTypeSize.Widths = GetBreakLineWidth(resultOptinosWidths, rowCount);
                }
                MarginJSON(tCellTypeSize, cellHeight, out rectWidth, out rectHeight);
            }
            else 
            {
                if (!HitTestEnabled.Selected.HasValue || HitTestEnabled.Selected.Value)
                {
                    // Lines that fit: the height plus one gap over the pitch, at least 1; height
                    // 50, gap 5 and pitch 21 give floor(55 / 21) = 2.
                    tCellTypeSize.ItemsPerRow = Math.Max(1, (int)Math.Floor((cellTypeRect.Height + GetCellHeight())/ cellHeight));
                }
                else 
                {
                    tCellTypeSize.ItemsPerRow = GetRow();
                }
                // Each run of ItemsPerRow consecutive options forms one vertical column, as wide
                // as its widest option.
                tCellTypeSize.Widths = GetBreakLineWidth(resultOptinosWidths, tCellTypeSize.ItemsPerRow);
                TransverseJson(tCellTypeSize, cellHeight, out rectWidth, out rectHeight);
            }
        
            GetPosition(out double rectStartX, out double rectStartY, rectWidth, rectHeight,cellTypeRect,wordSizeString,textAlign,textLineAlign);
                
            DoubleRect roRect = new DoubleRect(rectStartX, rectStartY, rectWidth, rectHeight);
            tCellTypeSize.Bounds = roRect;
            return tCellTypeSize;
        }

        /// <summary>
        /// Packs option widths into one line. When packing yields nothing, it retries with widths
        /// measured without the trailing gap; if that also yields nothing, every option keeps its
        /// own width, which puts all options on one line.
        /// </summary>
        private List<double> GetLimitWidths(IList<double> resultOptinosWidths, double cellTypeRectWidth) 
        {
            var outData = PreGetLimitWidths(resultOptinosWidths, cellTypeRectWidth);
            if (outData.Count == 0)
            {
                List<double> tTMPFontWidthOptions = new List<double>();
                foreach (ConditionalSpec result in GetResultOptions())
                {
                    DoubleSize wordSizeString = DrawString(result?.Rule?.Text, false);
                    tTMPFontWidthOptions.Add(wordSizeString.Width);
                }
                var endOut = PreGetLimitWidths(tTMPFontWidthOptions, cellTypeRectWidth);
                if (endOut.Count == 0)
                {
                    outData.AddRange(resultOptinosWidths);
                }
                else 
                {
                    outData = endOut;
                }
            }
            return outData;
        }

        /// <summary>
        /// Greedily fills a line from the left, then for the remaining options tries to raise the
        /// slot at index modulo slot count so each slot becomes as wide as the widest option mapped
        /// to it, dropping slots from the end when the line would overflow. Any single width above
        /// the limit returns an empty list. With widths 30, 40, 50 and limit 100: 30 and 40 fit, 50
        /// would overflow, and since 100 - 70 + 30 = 60 is at least 50 it replaces slot 0, giving
        /// 50 and 40.
        /// </summary>
        private List<double> PreGetLimitWidths(IList<double> resultOptinosWidths, double cellTypeRectWidth)
        {
            List<double> outData = new List<double>();
            int index = 0;
            bool isOut = false;
            while (index < resultOptinosWidths.Count)
            {
                double width = resultOptinosWidths[index];
                if (width > cellTypeRectWidth)
                {
                    outData.Clear();
                    break;
                }
                double outSize = (outData.ToArray()).Sum();
                if (!isOut && width + outSize <= cellTypeRectWidth)
                {
                    outData.Add(width);
                    outSize = (outData.ToArray()).Sum();
                    if (index == resultOptinosWidths.Count - 1 || resultOptinosWidths[index + 1] + outSize > cellTypeRectWidth)
                    {
                        isOut = true;
                    }
                    index++;
                }
                else
                {
                    int tmpIndex = index % outData.Count;
                    if (width > outData[tmpIndex])
                    {
                        while (outData.Count > 0)
                        {
                            int tmpIndex2 = (outData.Count > 0) ? (index % outData.Count) : 0;
                            // A smaller option stops widening and restarts the scan at the index
                            // equal to the current slot count, revisiting options against the
                            // reduced set of slots.
                            if (width < outData[tmpIndex2])
                            {
                                index = outData.Count;
                                break;
                            }
                            else if ((cellTypeRectWidth - (outData.ToArray()).Sum() + outData[tmpIndex2]) >= width)
                            {
                                outData[tmpIndex2] = width;
                                break;
                            }
                            else
                            {
                                // Dropping the last slot frees width; once none are left the outer
                                // loop ends with an empty result.
                                outData.RemoveAt(outData.Count - 1);
                            }
                        }
                        if (outData.Count == 0) break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            return outData;
        }

        /// <summary>
        /// Splits widths into consecutive groups of cellTypeRectRow and keeps the largest of each;
        /// widths 10, 30, 20, 5, 8 in groups of 2 give 30, 20 and 8.
        /// </summary>
        private List<double> GetBreakLineWidth(IList<double> resultOptinosWidths, int cellTypeRectRow) 
        {
            List<double> widths = new List<double>();
            int rowCount = (int)Math.Ceiling((double)resultOptinosWidths.Count / cellTypeRectRow);
            for (int j = 0; j < rowCount; j++)
            {
                double maxWidth = -1;
                for (int k = 0; k < cellTypeRectRow; k++)
                {
                    if (j * cellTypeRectRow + k >= resultOptinosWidths.Count)
                    {
                        break;
                    }
                    maxWidth = Math.Max(maxWidth, resultOptinosWidths[j * cellTypeRectRow + k]);
                }
                widths.Add(maxWidth);
            }
            return widths;
        }

        /// <summary>
        /// Left and Right align to the area edges, Right also keeping back wordSizeString's width;
        /// any other value centres. Top and Bottom work the same way vertically, anything else
        /// centres. A negative start, such as a bottom-aligned block taller than the space above
        /// the area's bottom, is reset to the area's top.
        /// </summary>
        private void GetPosition(out double rectStartX, out double rectStartY, double rectWidth, double rectHeight,DoubleRect cellTypeRect,DoubleSize wordSizeString, HorizontalAlignment textAlign, VerticalAlignment textLineAlign)
        {
            if (textAlign == HorizontalAlignment.Left)
            {
                rectStartX = cellTypeRect.X;
            }
            else if (textAlign == HorizontalAlignment.Right)
            {
                rectStartX = cellTypeRect.X + cellTypeRect.Width - rectWidth - wordSizeString.Width;
            }
            else
            {
                rectStartX = cellTypeRect.X + (cellTypeRect.Width - rectWidth) / 2;
            }

            if (textLineAlign == VerticalAlignment.Top) 
            {
                rectStartY = cellTypeRect.Y;
            }
            else if (textLineAlign == VerticalAlignment.Bottom)
            {
                rectStartY = cellTypeRect.Y + cellTypeRect.Height - rectHeight;
            }
            else
            {
                rectStartY = cellTypeRect.Y + (cellTypeRect.Height - rectHeight) / 2;
            }

            if (rectStartY < 0)
            {
                rectStartY = cellTypeRect.Y;
            }
        }

        /// <summary>
        /// Horizontal block size. ColumnCount becomes the number of lines, e.g. 5 options at 2 per
        /// line give 3. Width is the sum of one line's slot widths minus the trailing gap; height
        /// is lines times the pitch minus one gap.
        /// </summary>
        private void MarginJSON(ListLayoutInfo input, double cellHeight, out double outW, out double outH) 
        {
            input.ColumnCount = (int)Math.Ceiling((double)GetResultOptions().Count / input.ItemsPerColumn);
            if (input.ItemsPerColumn >= GetResultOptions().Count)
            {
                outW = (input.Widths.ToArray()).Sum() - GetCellWidth();
            }
            else 
            {
                outW = 0;
                for (int j = 0; j < input.ItemsPerColumn; j++)
                {
                    outW += input.Widths[j];
                }
                outW -= GetCellWidth();
            }

            if (input.ColumnCount > 1)
            {
                outH = cellHeight * input.ColumnCount - GetCellHeight();
            }
            else 
            {
                outH = cellHeight - GetCellHeight();
            }
        }

        /// <summary>
        /// Vertical block size. RowCount becomes the number of columns. With several columns the
        /// width is the sum of their widths minus the trailing gap; with one it is that column's
        /// width. Height is the pitch times the options in a full column, capped by the option
        /// count, minus one gap.
        /// </summary>
        private void TransverseJson(ListLayoutInfo input, double cellHeight, out double outW,out double outH) 
        {
            input.RowCount = (int)Math.Ceiling((double)GetResultOptions().Count / input.ItemsPerRow);
            if (input.RowCount > 1)
            {
                outW = 0;
                for (int j = 0; j < input.Widths.Count; j++)
                {
                    outW += input.Widths[j];
                }
                outW -= GetCellWidth();

            }
            else 
            {
                outW = (input.Widths.ToArray()).Max();
            }

            if (input.ItemsPerRow >= GetResultOptions().Count)
            {
                outH = cellHeight * GetResultOptions().Count - GetCellHeight();
            }
            else 
            {
                outH = cellHeight * input.ItemsPerRow - GetCellHeight();
            }
        }

        /// <summary>
        /// Adds one option label, with a trailing space when it precedes the marker and a leading
        /// space when it follows it.
        /// </summary>
        private void DrawText(DoubleRect rect, DrawingContainer group, ConditionalSpec resultOption, CellTypeTextAlign align)
        {
           
            string str =  resultOption?.Rule?.Text;

            // Mode "13" decides selection itself by comparing the string form of Visible2, or of
            // each element when it is an array, with the option's Rule.Value.
            if (HitTestEnabled.Identifier == "13") 
            {
                var tmpCellTypeText = new TextElement();
                if (align == CellTypeTextAlign.Left)
                {
                    tmpCellTypeText.Text = str + " ";
                }
                else
                {
                    tmpCellTypeText.Text = " " + str;
                }

                object resultValue = Visible2;
                bool isExist = false;
                if (resultValue != null) 
                {
                    if (resultValue is Array)
                    {
                        object[] tIndex = (object[])resultValue;
                        foreach (object o in tIndex)
                        {
                            if (Object.Equals(o?.ToString(), resultOption?.Rule?.Value?.ToString()))
                            {
                                isExist = true;
                            }
                        }
                    }
                    else
                    {
                        if (Object.Equals(resultValue.ToString(), resultOption?.Rule?.Value?.ToString()))
                        {
                            isExist = true;
                        }
                        if (resultValue is ValueType) 
                        {
                            if (Object.Equals(resultValue.ToString(), resultOption?.Rule?.Value?.ToString()))
                            {
                                isExist = true;
                            }
                        }
              
                    }
                }
          
                // The label is inset by the top and bottom padding and centred; its width also
                // gives back the right padding and the gap.
                var patding = GetImgPadding();

                DoubleRect textRect = default(DoubleRect);
                textRect.X = rect.X;
                textRect.Y = rect.Y + patding.Top;
                textRect.Height = rect.Height - patding.Bottom - patding.Top;
                textRect.Width = rect.Width - patding.Right - GetCellWidth();
                tmpCellTypeText.TextBounds = textRect;
                tmpCellTypeText.Format = CellRenderBase.CreateCellInfo(CellFormat.Font);
                tmpCellTypeText.FontSize = CellFormat.Font.Size;
                tmpCellTypeText.HorizontalAlign = HorizontalAlignment.Center;
                tmpCellTypeText.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(CellFormat.Font.Color));

                // A matched option gets the Format color and a Suffix-colored fill across the slot
                // minus the gap; if anything in this block throws, the fill is skipped and the
                // label is still added.
                if (isExist) {
                    try
                    {
                        tmpCellTypeText.Foreground = Workbook.Book.GetFontInfo(GetSelectedForeColor());
                        DoubleRect fillRect = default(DoubleRect);
                        fillRect.X = rect.X;
                        fillRect.Y = rect.Y;
                        fillRect.Height = rect.Height;
                        fillRect.Width = rect.Width - GetCellWidth();
                        BackgroundFill tmpTextOption = new BackgroundFill(fillRect, Workbook.Book.GetFontInfo(GetSelectedBackColor()), null);
                        group.Elements.Add(tmpTextOption);
                    }
                    catch (Exception) { }
                }
                group.Elements.Add(tmpCellTypeText);
            }
            else
            {
                // Other modes draw the label across the whole slot in the cell font color.
                var tmpCellTypeText = new TextElement();
                if (align == CellTypeTextAlign.Left)
                {
                    tmpCellTypeText.Text = str + " ";
                }
                else 
                {
                    tmpCellTypeText.Text = " " + str;
                }
                tmpCellTypeText.TextBounds = rect;
                tmpCellTypeText.Format = CellRenderBase.CreateCellInfo(CellFormat.Font);
                tmpCellTypeText.FontSize = CellFormat.Font.Size;
                tmpCellTypeText.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(CellFormat.Font.Color));
                group.Elements.Add(tmpCellTypeText);
            }
        }

        /// <summary>
        /// Draws the outline for modes "12" and "11", then adds the selected mark when resultValue
        /// matches the option.
        /// </summary>
        private void DrawImage(DoubleRect customRect, DrawingContainer group, object resultValue, ConditionalSpec resultOption)
        {
            if (HitTestEnabled.Identifier == "12")
            {
                StrokeShape box = new StrokeShape(customRect, Color2.w, 1);
                group.Elements.Add(box);
            }
            else if (HitTestEnabled.Identifier == "11")
            {
                ScaledShape circle = new ScaledShape(customRect, 1, Color2.w);
                group.Elements.Add(circle);
            }

            bool isExist = false;

            // Any one of several string comparisons counts as a match. An array element matches
            // when, as a string, it equals Rule.Value.TextValue, or when its JSON text equals
            // Rule.Value's string form. A scalar also matches through its own string, its JSON
            // text or the JSON text of its string: the string a serializes with quotes as "a", and
            // the integer 3 as 3.
            if (resultValue != null)
            {
                if (resultValue is Array)
                {
                    object[] tIndex = (object[])resultValue;
                    foreach (object o in tIndex)
                    {
                        if (o is string)
                        {
                            if ((string)o == resultOption?.Rule?.Value?.TextValue)
                            {
                                isExist = true;
                            }
                        }
                        if (  JsonConvert.SerializeObject(o) == resultOption?.Rule?.Value?.ToString())
                        {
                            isExist = true;
                        }
                    }
                }
                else
                {
                    if (resultValue is string)
                    {
                        if ((string)resultValue == resultOption?.Rule?.Value?.ToString())
                        {
                            isExist = true;
                        }
                    }
                    if (resultOption?.Rule?.Value?.ToString() == resultValue.ToString())
                    {
                        isExist = true;
                    }

                    if (resultOption?.Rule?.Value?.ToString() == JsonConvert.SerializeObject(resultValue))
                    {
                        isExist = true;
                    }

                    if (resultOption?.Rule?.Value?.ToString() == JsonConvert.SerializeObject(resultValue.ToString()))
                    {
                        isExist = true;
                    }

                    if (resultValue is ValueType)
                    {
                        if (Object.Equals(resultOption?.ToString(), resultValue.ToString()))
                        {
                            isExist = true;
                        }
                    }

                }
            }

            if (isExist && HitTestEnabled.Identifier == "12")
            {
                FreeformScaler path = CellRenderer.CreateFilterIcon(customRect);
                group.Elements.Add(path);
            }
            else if (isExist && HitTestEnabled.Identifier == "11")
            {
                // The inner mark is half the marker width, offset a quarter inward on both axes; a
                // 16 pixel marker gets an 8 pixel mark at 4, 4. Both offsets use the width.
                ScaledShape center = new ScaledShape(new DoubleRect(customRect.X + customRect.Width / 4, customRect.Y + customRect.Width / 4, customRect.Width / 2, customRect.Width / 2), 1, Color2.w, true);
                group.Elements.Add(center);
            }
            else if (isExist && HitTestEnabled.Identifier == "13") 
            {
                BackgroundFill cellTypeImage = new BackgroundFill(customRect, Workbook.Book.GetFontInfo(GetSelectedBackColor()), null);
                group.Elements.Add(cellTypeImage);
            }
        }

        /// <summary>
        /// Shifts the origin of viewDrawRect by x and y and replaces its size; the input width and
        /// height are not kept.
        /// </summary>
        private DoubleRect DrawRect(DoubleRect viewDrawRect, double x, double y, double width, double height)
        {
            return new DoubleRect(viewDrawRect.X + x, viewDrawRect.Y + y, width, height);
        }

    }

    /// <summary>
    /// Result of GetSizeInfo: Bounds is the placed block, Widths the slot or column widths, and the
    /// count fields the wrap points read by OnUpdateLayout.
    /// </summary>
    internal class ListLayoutInfo
    {
        public DoubleRect Bounds;

        /// <summary>
        /// Number of lines in horizontal flow, set by MarginJSON.
        /// </summary>
        public int ColumnCount;

        /// <summary>
        /// Number of vertical columns, set by TransverseJson.
        /// </summary>
        public int RowCount;

        /// <summary>
        /// Options per line in horizontal flow.
        /// </summary>
        public int ItemsPerColumn;

        /// <summary>
        /// Options per vertical column in vertical flow.
        /// </summary>
        public int ItemsPerRow;
        public List<double> Widths;
        public ListLayoutInfo()
        {
        }
    }
}
