/*
 * Keeps a worksheet's print settings: flags, margins, paper setup, header and footer text, picture
 * settings, and row and column page-break lists sorted by index. AddRowBreak and AddColumnBreak
 * read the owning worksheet's print area to narrow a new break to the blocks it touches, then
 * insert it in index order or return an identical existing break. GetPrintableArea takes the paper
 * size from GetPaperSize, which looks up the paper in GetPaperSizeOf and applies orientation, and
 * subtracts the margins, with inches multiplied by 72 to give points. The shift and remove methods
 * keep break indexes in step with inserted or deleted rows and columns, and CloneForSheet copies
 * everything for another sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Worksheet printing configuration 
    /// </summary>
    internal class PageLayout : IPageSetup2
    {
        /// <summary>
        /// Creates an instance for an internal worksheet object.
        /// </summary>
        /// <param name="ws">The internal worksheet that own this object.</param>
        public PageLayout(Worksheet3 ws)
        {
            this.worksheet = ws;
        }


        /// <summary>
        /// Creates an instance.
        /// </summary>
        public PageLayout()
        {
        }
       
        /// <summary>
        /// Gets the internal worksheet that owns this object.
        /// </summary>
        public Worksheet3 PrintArea{get{return worksheet;}}
        private Worksheet3 worksheet;
        
        /// <summary>
        /// Gets/Sets the print flags.
        /// </summary>
        public PrintFlags Margins
        {
            get => printFlags;
            set => printFlags = value;
        }
        private PrintFlags printFlags;
        
        /// <summary>
        /// Gets/Sets the margins.
        /// </summary>
        public PageMargins HeaderFooter2
        {
            get
            {
                // Created on first read with PageMargins defaults (0.7 in left and right, 0.75 in
                // top and bottom), so GetPrintableArea always has margins to subtract.
                if (pageMargins == null)
                {
                    pageMargins = new PageMargins();
                }
                return pageMargins;
            }

            set
            {
                pageMargins = value;
            }
        }
        /// <summary>
        /// Stays null until read or set; CloneForSheet checks this field directly, so margins that
        /// were never read stay unset in the copy.
        /// </summary>
        private PageMargins pageMargins;
        
        /// <summary>
        /// Gets/Sets the page setting.
        /// </summary>
        public PageSetup Setup
        {
            // May be null: GetPaperSize then falls back to Letter portrait, and GetPageCount to
            // 100.
            get => pageSetup;
            set => pageSetup = value;
        }
        private PageSetup pageSetup;
        
        /// <summary>
        /// Gets/Sets the header and footers.
        /// </summary>
        public HeaderFooterText HeaderFooter
        {
            get => headerFooter;
            set => headerFooter = value;
        }
        private HeaderFooterText headerFooter;
        
        /// <summary>
        /// Gets/Sets the picture settings.
        /// </summary>
        public PictureSettings Picture
        {
            get => picture;
            set => picture = value;
        }
        private PictureSettings picture;

        /// <summary>
        /// Gets/Sets row breaks.
        /// </summary>
        public IList<PageBreak> RowBreaks
        {
            get
            {
                // Created empty on first read. AddRowBreak keeps it ordered by Index, and its
                // search stops early on that assumption.
                if (rowBreaks == null)
                {
                    rowBreaks = new List<PageBreak>();
                }
                return rowBreaks;
            }

            // A list assigned here replaces the stored one and should already be sorted by Index
            // for AddRowBreak's ordered insert.
            set
            {
                rowBreaks = value;
            }
        }

        private IList<PageBreak> rowBreaks;
        
        /// <summary>
        /// Gets/Sets column breaks.
        /// </summary>
        public IList<PageBreak> ColumnBreaks
        {
            get
            {
                // Created empty on first read and kept ordered by Index by AddColumnBreak.
                if (columnBreaks == null)
                {
                    columnBreaks = new List<PageBreak>();
                }
                return columnBreaks;
            }

            set
            {
                columnBreaks = value;
            }
        }

        private IList<PageBreak> columnBreaks;

        /// <summary>
        /// When true, ShiftRowBreaks, RemoveRowBreaks, ShiftColumnBreaks and RemoveColumnBreaks
        /// leave every break unchanged.
        /// </summary>
        public bool CenterOnPage
        {
            get => centerOnPage;
            set => centerOnPage = value;
        }
        private bool centerOnPage;


        /// <summary>
        /// Adds a row break at the specified row, or returns the existing equal one.
        /// </summary>
        public PageBreak AddRowBreak(int rowIndex, int columnIndex)
        {
            // Starts as a manual, unlocked break across all columns 0 to 16383; a print area may
            // narrow that span below.
            PageBreak pageBreak = new PageBreak();
            pageBreak.Index = rowIndex;
            pageBreak.IsManual = true;
            pageBreak.FirstColumn = 0;
            pageBreak.LastColumn = 16383;

            // The print area is a comma-separated list of ranges; when it is null or empty, the
            // full-width span stays.
            var prm = worksheet.CalculationOptions.PrintArea;
            if (!string.IsNullOrEmpty(prm))
            {
                RangeList ranges = RangeList.Parse(prm, RangeSeparator.Comma);
                // first and last start at columnIndex and grow to cover each print-area block on
                // this row that overlaps them.
                int first = columnIndex;
                int last = columnIndex;
                bool changed = true;
                bool found = false;
                // Repeats until a pass changes nothing, so blocks that overlap only after an
                // earlier widening still join, whatever their order. E.g. with blocks covering
                // columns 2–5 and 5–8 on this row and columnIndex 3, the first block gives 2–5,
                // then last (5) lies in the second block, giving 2–8.
                while (changed)
                {
                    changed = false;
                    foreach (CellRange4 range in ranges)
                    {
                        // EndRow and EndColumn are used as exclusive ends here, hence the < tests
                        // and EndColumn - 1 for the inclusive last column.
                        if (rowIndex >= range.FirstRow && rowIndex < range.EndRow)
                        {
                            if (first >= range.FirstColumn && first < range.EndColumn || last >= range.FirstColumn && last < range.EndColumn)
                            {
                                if (first != Math.Min(first, range.FirstColumn))
                                {
                                    first = Math.Min(first, range.FirstColumn);
                                    changed = true;
                                }

                                if (last != Math.Max(last, range.EndColumn - 1))
                                {
                                    last = Math.Max(last, range.EndColumn - 1);
                                    changed = true;
                                }
                                // found is set even when the span did not grow, so a break inside
                                // a single block still takes exactly that block's width.
                                found = true;
                            }
                        }
                    }
                }

                // If no block on this row contains columnIndex, the break keeps the full width.
                if (found)
                {
                    pageBreak.FirstColumn = first;
                    pageBreak.LastColumn = last;
                }
            }

            // Scans the sorted list: an identical break (same index, span, manual and locked
            // flags) is returned instead of being duplicated. Otherwise the new break goes before
            // the first one with a higher Index, after any with the same Index; e.g. with breaks
            // at 3 and 9, a new break at 5 is inserted at position 1.
            var dataIndex = 0;
            for(dataIndex = 0; dataIndex < this.RowBreaks.Count; dataIndex++)
            {
                if(this.RowBreaks[dataIndex].Index == pageBreak.Index
                    && this.RowBreaks[dataIndex].LastColumn == pageBreak.LastColumn
                    && this.RowBreaks[dataIndex].FirstColumn == pageBreak.FirstColumn
                    && this.RowBreaks[dataIndex].IsManual == pageBreak.IsManual
                    && this.RowBreaks[dataIndex].IsLocked == pageBreak.IsLocked)
                {
                    return this.RowBreaks[dataIndex];
                }

                if (this.RowBreaks[dataIndex].Index > pageBreak.Index)
                {
                    break;
                }
            }
            // When no later break was found, dataIndex equals Count and Insert appends.
            this.RowBreaks.Insert(dataIndex, pageBreak);
            return pageBreak;
        }

        /// <summary>
        /// Adds a column break at the specified column, or returns the existing equal one.
        /// </summary>
        public PageBreak AddColumnBreak(int columnIndex, int rowIndex)
        {
            // Same steps as AddRowBreak with rows and columns swapped; here FirstColumn and
            // LastColumn hold the first and last row of the span, starting at 0 to 1048575.
            PageBreak pageBreak = new PageBreak();
            pageBreak.Index = columnIndex;
            pageBreak.IsManual = true;
            pageBreak.FirstColumn = 0;
            pageBreak.LastColumn = 1048575;

            var prm = worksheet.CalculationOptions.PrintArea;
            if (!string.IsNullOrEmpty(prm))
            {
                RangeList ranges = RangeList.Parse(prm, RangeSeparator.Comma);
                int first = rowIndex;
                int last = rowIndex;
                bool changed = true;
                bool found = false;
                while (changed)
                {
                    changed = false;
                    foreach (CellRange4 range in ranges)
                    {
                        // Only print-area blocks that contain this column can widen the row span,
                        // and only if they overlap first or last.
                        if (columnIndex >= range.FirstColumn && columnIndex < range.EndColumn)
                        {
                            if (first >= range.FirstRow && first < range.EndRow || last >= range.FirstRow && last < range.EndRow)
                            {
                                if (first != Math.Min(first, range.FirstRow))
                                {
                                    first = Math.Min(first, range.FirstRow);
                                    changed = true;
                                }

                                if (last != Math.Max(last, range.EndRow - 1))
                                {
                                    last = Math.Max(last, range.EndRow - 1);
                                    changed = true;
                                }
                                // As for rows, a break inside a single block takes exactly that
                                // block's height.
                                found = true;
                            }
                        }
                    }
                }

                if (found)
                {
                    pageBreak.FirstColumn = first;
                    pageBreak.LastColumn = last;
                }
            }

            // Same ordered insert as for row breaks, with an identical existing break returned as
            // is.
            var dataIndex = 0;
            for (dataIndex = 0; dataIndex < this.ColumnBreaks.Count; dataIndex++)
            {
                if (this.ColumnBreaks[dataIndex].Index == pageBreak.Index
                    && this.ColumnBreaks[dataIndex].LastColumn == pageBreak.LastColumn
                    && this.ColumnBreaks[dataIndex].FirstColumn == pageBreak.FirstColumn
                    && this.ColumnBreaks[dataIndex].IsManual == pageBreak.IsManual
                    && this.ColumnBreaks[dataIndex].IsLocked == pageBreak.IsLocked)
                {
                    return this.ColumnBreaks[dataIndex];
                }

                if (this.ColumnBreaks[dataIndex].Index > pageBreak.Index)
                {
                    break;
                }
            }
            this.ColumnBreaks.Insert(dataIndex, pageBreak);
            return pageBreak;
        }

        /// <summary>
        /// Paper size in points minus the margins (inches × 72), floored at 0 so oversized margins
        /// give an empty area rather than a negative one. With no setup and default margins: 612 −
        /// 50.4 − 50.4 = 511.2 wide and 792 − 54 − 54 = 684 high.
        /// </summary>
        public DoubleSize GetPrintableArea()
        {
            var paperSize = this.GetPaperSize();
            // Reading HeaderFooter2 creates default margins if none exist yet.
            var margins = this.HeaderFooter2;
            double marginLeft = margins.Left * 72; 
            double marginTop = margins.Top * 72;
            double marginRight = margins.Right * 72;
            double marginBottom = margins.Bottom * 72;

            var width = Math.Max(0, paperSize.Width - marginLeft - marginRight);
            var height = Math.Max(0, paperSize.Height - marginTop - marginBottom);

            return new DoubleSize(width, height);
        }
        
        /// <summary>
        /// Returns the setup's scale, or 100 when there is no setup or the scale is 0.
        /// </summary>
        public int GetPageCount()
        {
            if (this.Setup == null)
            {
                return 100;
            }
            if (this.Setup.scale == 0)
            {
                return 100;
            }
            return this.Setup.scale;
        }
        
        /// <summary>
        /// Result in points: inches from the table, or Setup.width and Setup.height for User paper,
        /// multiplied by 72, then swapped for landscape. Without a setup it is Letter portrait, 612
        /// × 792.
        /// </summary>
        private DoubleSize GetPaperSize()
        {
            double width = 0;
            double height = 0;
            if (this.Setup != null)
            {
                // User paper takes its dimensions from the setup, in inches.
                if (this.Setup.paper == PaperSize.User)
                {
                    width = this.Setup.width;
                    height = this.Setup.height;
                }
                else
                {
                    // pixels false asks the table for inches.
                    var size = this.GetPaperSizeOf(this.Setup.paper, false);
                    width = size.Width;
                    height = size.Height;
                }
            }
            else
            {
                var size = this.GetPaperSizeOf(PaperSize.Letter, false);
                width = size.Width;
                height = size.Height;
            }
            width = width * 72;
            height = height * 72;
            // Orientation is applied only when a setup exists; landscape swaps the sides, e.g.
            // Letter becomes 792 × 612.
            if (this.Setup != null && this.Setup.orientation == PageOrientation2.Landscape)
            {
                var t = width;
                width = height;
                height = t;
            }
            return new DoubleSize(width, height);
        } 
        
        /// <summary>
        /// Maps a paper size to its dimensions, each entry given in inches or millimetres. With
        /// pixels false the result is in inches; with pixels true it is multiplied by 100. E.g. A4,
        /// 210 × 297 mm, gives about 8.27 × 11.69, or about 826.8 × 1169.3 with pixels.
        /// </summary>
        public DoubleSize GetPaperSizeOf(PaperSize paperSize, bool pixels)
        {
            switch (paperSize)
            {
                case PaperSize.Letter:
                    return this.FromInches(8.5, 11, pixels);
                case PaperSize.Legal:
                    return this.FromInches(8.5, 14, pixels);
                case PaperSize.A4:
                    return this.FromMillimeters(210, 297, pixels);
                case PaperSize.Csheet:
                    return this.FromInches(17, 22, pixels);
                case PaperSize.Dsheet:
                    return this.FromInches(22, 34, pixels);
                case PaperSize.Esheet:
                    return this.FromInches(34, 44, pixels);
                case PaperSize.LetterSmall:
                    return this.FromInches(8.5, 11, pixels);
                case PaperSize.Tabloid:
                    return this.FromInches(11, 17, pixels);
                // Ledger lists the same sides as Tabloid in the other order, 17 × 11 against 11 ×
                // 17.
                case PaperSize.Ledger:
                    return this.FromInches(17, 11, pixels);
                case PaperSize.Statement:
                    return this.FromInches(5.5, 8.5, pixels);
                case PaperSize.Executive:
                    return this.FromInches(7.25, 10.5, pixels);
                case PaperSize.A3:
                    return this.FromMillimeters(297, 420, pixels);
                case PaperSize.A4Small:
                    return this.FromMillimeters(210, 297, pixels);
                case PaperSize.A5:
                    return this.FromMillimeters(148, 210, pixels);
                case PaperSize.B4:
                    return this.FromMillimeters(250, 353, pixels);
                case PaperSize.B5:
                    return this.FromMillimeters(176, 250, pixels);
                case PaperSize.Folio:
                    return this.FromInches(8.5, 13, pixels);
                case PaperSize.Quarto:
                    return this.FromMillimeters(215, 275, pixels);
                case PaperSize.Size10x14:
                    return this.FromInches(10, 14, pixels);
                case PaperSize.Size11x17:
                    return this.FromInches(11, 17, pixels);
                case PaperSize.Note:
                    return this.FromInches(8.5, 11, pixels);
                case PaperSize.Envelope9:
                    return this.FromInches(3.875, 8.875, pixels);
                case PaperSize.Envelope10:
                    return this.FromInches(4.125, 9.5, pixels);
                case PaperSize.Envelope11:
                    return this.FromInches(4.5, 10.375, pixels);
                case PaperSize.Envelope12:
                    return this.FromInches(4.75, 11, pixels);
                case PaperSize.Envelope14:
                    return this.FromInches(5, 11.5, pixels);
                case PaperSize.EnvelopeDL:
                    return this.FromMillimeters(110, 220, pixels);
                case PaperSize.EnvelopeC5:
                    return this.FromMillimeters(162, 229, pixels);
                case PaperSize.EnvelopeC3:
                    return this.FromMillimeters(324, 458, pixels);
                case PaperSize.EnvelopeC4:
                    return this.FromMillimeters(229, 324, pixels);
                case PaperSize.EnvelopeC6:
                    return this.FromMillimeters(114, 162, pixels);
                case PaperSize.EnvelopeC65:
                    return this.FromMillimeters(114, 229, pixels);
                case PaperSize.EnvelopeB4:
                    return this.FromMillimeters(250, 353, pixels);
                case PaperSize.EnvelopeB5:
                    return this.FromMillimeters(176, 250, pixels);
                case PaperSize.EnvelopeB6:
                    return this.FromMillimeters(176, 125, pixels);
                case PaperSize.EnvelopeItaly:
                    return this.FromMillimeters(110, 230, pixels);
                case PaperSize.EnvelopeMonarch:
                    return this.FromInches(3.875, 7.5, pixels);
                case PaperSize.EnvelopePersonal:
                    return this.FromInches(3.625, 6.5, pixels);
                case PaperSize.FanfoldUS:
                    return this.FromInches(14.875, 11, pixels);
                case PaperSize.FanfoldStdGerman:
                    return this.FromInches(8.5, 12, pixels);
                case PaperSize.FanfoldLegalGerman:
                    return this.FromInches(8.5, 13, pixels);
                case PaperSize.ISOB4:
                    return this.FromMillimeters(250, 353, pixels);
                case PaperSize.JapanesePostcard:
                    return this.FromMillimeters(100, 148, pixels);
                case PaperSize.Size9x11:
                    return this.FromInches(9, 11, pixels);
                case PaperSize.Size10x11:
                    return this.FromInches(10, 11, pixels);
                case PaperSize.Size15x11:
                    return this.FromInches(15, 11, pixels);
                case PaperSize.EnvelopeInvite:
                    return this.FromMillimeters(220, 220, pixels);
                case PaperSize.LetterExtra:
                    return this.FromInches(9.275, 12, pixels);
                case PaperSize.LegalExtra:
                    return this.FromInches(9.275, 15, pixels);
                case PaperSize.TabloidExtra:
                    return this.FromInches(11.69, 18, pixels);
                case PaperSize.A4Extra:
                    return this.FromMillimeters(236, 322, pixels);
                case PaperSize.LetterTransverse:
                    return this.FromInches(8.275, 11, pixels);
                case PaperSize.A4Transverse:
                    return this.FromMillimeters(210, 297, pixels);
                case PaperSize.LetterExtraTransverse:
                    return this.FromInches(9.275, 12, pixels);
                case PaperSize.SuperA:
                    return this.FromMillimeters(227, 356, pixels);
                case PaperSize.SuperB:
                    return this.FromMillimeters(305, 487, pixels);
                case PaperSize.LetterPlus:
                    return this.FromInches(8.5, 12.69, pixels);
                case PaperSize.A4Plus:
                    return this.FromMillimeters(210, 330, pixels);
                case PaperSize.A5Transverse:
                    return this.FromMillimeters(148, 210, pixels);
                case PaperSize.JISB5Transverse:
                    return this.FromMillimeters(182, 257, pixels);
                case PaperSize.A3Extra:
                    return this.FromMillimeters(322, 445, pixels);
                case PaperSize.A5Extra:
                    return this.FromMillimeters(174, 235, pixels);
                case PaperSize.ISOB5Extra:
                    return this.FromMillimeters(201, 276, pixels);
                case PaperSize.A2:
                    return this.FromMillimeters(420, 594, pixels);
                case PaperSize.A3Transverse:
                    return this.FromMillimeters(297, 420, pixels);
                case PaperSize.A3ExtraTransverse:
                    return this.FromMillimeters(322, 445, pixels);
                case PaperSize.JapaneseDoublePostcard:
                    return this.FromMillimeters(200, 148, pixels);
                case PaperSize.A6:
                    return this.FromMillimeters(105, 148, pixels);
                case PaperSize.JapaneseEnvelopeKaku2:
                    return this.FromMillimeters(240, 332, pixels);
                case PaperSize.JapaneseEnvelopeKaku3:
                    return this.FromMillimeters(216, 277, pixels);
                case PaperSize.JapaneseEnvelopeChou3:
                    return this.FromMillimeters(120, 235, pixels);
                case PaperSize.JapaneseEnvelopeChou4:
                    return this.FromMillimeters(90, 205, pixels);
                // LetterRotated lists Letter's sides swapped, 11 × 8.5.
                case PaperSize.LetterRotated:
                    return this.FromInches(11, 8.5, pixels);
                case PaperSize.A3Rotated:
                    return this.FromMillimeters(420, 297, pixels);
                case PaperSize.A4Rotated:
                    return this.FromMillimeters(297, 210, pixels);
                case PaperSize.A5Rotated:
                    return this.FromMillimeters(210, 148, pixels);
                case PaperSize.JISB4Rotated:
                    return this.FromMillimeters(364, 257, pixels);
                case PaperSize.JISB5Rotated:
                    return this.FromMillimeters(257, 182, pixels);
                case PaperSize.JapanesePostcardRotated:
                    return this.FromMillimeters(148, 100, pixels);
                case PaperSize.JapaneseDoublePostcardRotated:
                    return this.FromMillimeters(148, 200, pixels);
                case PaperSize.A6Rotated:
                    return this.FromMillimeters(148, 105, pixels);
                case PaperSize.JapaneseEnvelopeKaku2Rotated:
                    return this.FromMillimeters(332, 240, pixels);
                case PaperSize.JapaneseEnvelopeKaku3Rotated:
                    return this.FromMillimeters(277, 216, pixels);
                case PaperSize.JapaneseEnvelopeChou3Rotated:
                    return this.FromMillimeters(235, 120, pixels);
                case PaperSize.JapaneseEnvelopeChou4Rotated:
                    return this.FromMillimeters(205, 90, pixels);
                case PaperSize.JISB6:
                    return this.FromMillimeters(128, 182, pixels);
                case PaperSize.JISB6Rotated:
                    return this.FromMillimeters(182, 128, pixels);
                case PaperSize.Size12x11:
                    return this.FromInches(12, 11, pixels);
                case PaperSize.JapaneseEnvelopeYou4:
                    return this.FromMillimeters(235, 105, pixels);
                case PaperSize.JapaneseEnvelopeYou4Rotated:
                    return this.FromMillimeters(105, 235, pixels);
                case PaperSize.PRC16K:
                    return this.FromMillimeters(146, 215, pixels);
                case PaperSize.PRC32K:
                    return this.FromMillimeters(97, 151, pixels);
                case PaperSize.PRCBig32K:
                    return this.FromMillimeters(97, 151, pixels);
                case PaperSize.PRCEnvelope1:
                    return this.FromMillimeters(102, 165, pixels);
                case PaperSize.PRCEnvelope2:
                    return this.FromMillimeters(102, 176, pixels);
                case PaperSize.PRCEnvelope3:
                    return this.FromMillimeters(125, 176, pixels);
                case PaperSize.PRCEnvelope4:
                    return this.FromMillimeters(110, 208, pixels);
                case PaperSize.PRCEnvelope5:
                    return this.FromMillimeters(110, 220, pixels);
                case PaperSize.PRCEnvelope6:
                    return this.FromMillimeters(120, 230, pixels);
                case PaperSize.PRCEnvelope7:
                    return this.FromMillimeters(160, 230, pixels);
                case PaperSize.PRCEnvelope8:
                    return this.FromMillimeters(120, 309, pixels);
                case PaperSize.PRCEnvelope9:
                    return this.FromMillimeters(229, 324, pixels);
                case PaperSize.PRCEnvelope10:
                    return this.FromMillimeters(324, 458, pixels);
                case PaperSize.PRC16KRotated:
                    return this.FromMillimeters(146, 215, pixels);
                case PaperSize.PRC32KRotated:
                    return this.FromMillimeters(97, 151, pixels);
                case PaperSize.PRCBig32KRotated:
                    return this.FromMillimeters(97, 151, pixels);
                case PaperSize.PRCEnvelope1Rotated:
                    return this.FromMillimeters(165, 102, pixels);
                case PaperSize.PRCEnvelope2Rotated:
                    return this.FromMillimeters(176, 102, pixels);
                case PaperSize.PRCEnvelope3Rotated:
                    return this.FromMillimeters(176, 125, pixels);
                case PaperSize.PRCEnvelope4Rotated:
                    return this.FromMillimeters(208, 110, pixels);
                case PaperSize.PRCEnvelope5Rotated:
                    return this.FromMillimeters(220, 110, pixels);
                case PaperSize.PRCEnvelope6Rotated:
                    return this.FromMillimeters(230, 120, pixels);
                case PaperSize.PRCEnvelope7Rotated:
                    return this.FromMillimeters(230, 160, pixels);
                case PaperSize.PRCEnvelope8Rotated:
                    return this.FromMillimeters(309, 120, pixels);
                case PaperSize.PRCEnvelope9Rotated:
                    return this.FromMillimeters(324, 229, pixels);
                case PaperSize.PRCEnvelope10Rotated:
                    return this.FromMillimeters(458, 324, pixels);
                // Any size not listed, User included, falls back to 210 × 297 mm, the same as A4;
                // GetPaperSize handles User before reaching this table.
                default:
                    return this.FromMillimeters(210, 297, pixels);
            }
        }
        
        /// <summary>
        /// Both sides go through ToInches with isInches true, so inch values pass through unchanged
        /// unless pixels scales them.
        /// </summary>
        private DoubleSize FromInches(double width, double height, bool pixels)
        {
            return new DoubleSize(ToInches(width, true, pixels), ToInches(height, true, pixels));
        }

        private DoubleSize FromMillimeters(double width, double height, bool pixels)
        {
            return new DoubleSize(ToInches(width, false, pixels), ToInches(height, false, pixels));
        }

        /// <summary>
        /// Millimetre values are divided by the constant, just under 25.4, to give inches; pixels
        /// then multiplies by 100. E.g. 297 mm gives about 11.69, or about 1169.3 with pixels.
        /// </summary>
        private static double ToInches(double value, bool isInches, bool pixels)
        {
            if (pixels)
            {
                if (!isInches)
                {
                    return value / 25.399999618530273 * 100d;
                }
                return value * 100d;
            }
            if (!isInches)
            {
                return value / 25.399999618530273;
            }
            return value;
        }
        
        /// <summary>
        /// For inserted rows: each break at or after rowIndex moves down by rowCount. E.g.
        /// inserting 2 rows at 4 moves a break at 4 to 6 and leaves one at 3. The list stays sorted
        /// because every moved break shifts by the same amount.
        /// </summary>
        public void ShiftRowBreaks(int rowIndex, int rowCount)
        {
            if (!this.centerOnPage)
            {
                foreach (var pageBreak in this.RowBreaks)
                {
                    if(pageBreak.Index >= rowIndex)
                    {
                        pageBreak.Index += rowCount;
                    }
                }
            }
        }

        /// <summary>
        /// For deleted rows: breaks inside rowIndex to rowIndex + rowCount - 1 are dropped and
        /// later ones move up by rowCount. E.g. deleting 3 rows at 5 drops breaks at 5–7 and moves
        /// a break at 10 to 7.
        /// </summary>
        public void RemoveRowBreaks(int rowIndex, int rowCount)
        {
            if (!this.centerOnPage)
            {
                var toRemove = new List<PageBreak>();
                foreach (var pageBreak in this.RowBreaks)
                {
                    if (pageBreak.Index >= rowIndex && pageBreak.Index < rowIndex + rowCount)
                    {
                        toRemove.Add(pageBreak);
                    }
                    else if (rowIndex + rowCount <= pageBreak.Index)
                    {
                        pageBreak.Index -= rowCount;
                    }
                }
                // Removal waits until after enumeration, because changing a List while a foreach
                // walks it throws InvalidOperationException.
                foreach (var pageBreak in toRemove)
                {
                    // PageBreak does not override Equals, so Remove matches the exact object
                    // collected above.
                    this.RowBreaks.Remove(pageBreak);
                }
            }
        }

        /// <summary>
        /// Column counterpart of ShiftRowBreaks: breaks at or after columnIndex move right by
        /// columnCount.
        /// </summary>
        public void ShiftColumnBreaks(int columnIndex, int columnCount)
        {
            if (!this.centerOnPage)
            {
                foreach (var pageBreak in this.ColumnBreaks)
                {
                    if (pageBreak.Index >= columnIndex)
                    {
                        pageBreak.Index += columnCount;
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of RemoveRowBreaks: breaks inside the deleted columns are dropped,
        /// and later ones move left by columnCount.
        /// </summary>
        public void RemoveColumnBreaks(int columnIndex, int columnCount)
        {
            if (!this.centerOnPage)
            {
                var toRemove = new List<PageBreak>();
                foreach (var pageBreak in this.ColumnBreaks)
                {
                    if (pageBreak.Index >= columnIndex && pageBreak.Index < columnIndex + columnCount)
                    {
                        toRemove.Add(pageBreak);
                    }
                    else if (columnIndex + columnCount <= pageBreak.Index)
                    {
                        pageBreak.Index -= columnCount;
                    }
                }
                foreach (var pageBreak in toRemove)
                {
                    this.ColumnBreaks.Remove(pageBreak);
                }
            }
        }

        public void SetPrintRange(int rowIndex, int rowCount, int columnIndex, int columnCount, bool noFill)
        {

        }

        public void SetPrintTitles(int rowIndex, int rowCount, int columnIndex, int columnCount, bool noFill)
        {

        }

        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <param name="ws"> The owner worksheet of the clone.</param>
        /// <returns>A clone.</returns>
        public PageLayout CloneForSheet(Worksheet3 ws)
        {
            // MemberwiseClone copies every field, including references and centerOnPage; the steps
            // below replace each reference with a copy so the two layouts do not share settings
            // objects or break lists.
            PageLayout clone = (PageLayout)this.MemberwiseClone();
            clone.worksheet = ws;

            // The fields are checked, not the lazy getters, so margins or break lists that were
            // never created stay null in the clone.
            if (this.pageMargins != null)
            {
                clone.pageMargins = this.pageMargins.Clone();
            }
            if (this.rowBreaks != null)
            {
                clone.rowBreaks = new List<PageBreak>();
                // Each break is cloned, because a new list holding the same PageBreak objects
                // would let the shift methods change both layouts' indexes.
                foreach (var pageBreak in this.rowBreaks)
                {
                    clone.rowBreaks.Add(pageBreak.Clone());
                }
            }
            if (this.columnBreaks != null)
            {
                clone.columnBreaks = new List<PageBreak>();
                foreach (var pageBreak in this.columnBreaks)
                {
                    clone.columnBreaks.Add(pageBreak.Clone());
                }
            }
            // Margins returns the PrintFlags object; it, Setup, HeaderFooter and Picture are
            // copied only when set.
            if (this.Margins != null) { clone.Margins = this.Margins.Clone(); }
            if (this.Setup != null) { clone.Setup = this.Setup.Clone(); }
            if (this.HeaderFooter != null) { clone.HeaderFooter = this.HeaderFooter.Clone(); }
            if (this.Picture != null) { clone.Picture = this.Picture.Clone(); }
            return clone;
        }
    }
}
