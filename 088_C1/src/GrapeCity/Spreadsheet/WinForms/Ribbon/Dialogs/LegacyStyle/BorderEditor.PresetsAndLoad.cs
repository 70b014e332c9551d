/*
 * Runs the legacy border dialog for a spreadsheet selection. It loads DPI-scaled image lists for
 * its buttons and style list, reads the first selected range of the host control, and uses the
 * range's size to pick a preview layout and decide which inner-border buttons apply.
 * SetRowsColumns copies the borders of the range's corner cells into the RalraNo1 preview sheet
 * and merges any diagonal settings it finds there. The preset and edge handlers edit shared
 * per-edge style and color fields (nTop, clrTop and so on), push them to prvw through
 * PreviewUpdate, and then call the matching btn handler. The chosen line style comes from
 * ListView_Style, whose item positions are cast straight to LineStyle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
    using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    using IBorder = FarPoint.Win.IBorder;
    using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment; // not GrapeCity.Spreadsheet.HorizontalAlignment
    internal partial class BorderEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds each of the three resource-backed image managers once; an existing manager is
        /// kept, so repeated calls add no duplicate images. Each image name is a prefix plus the
        /// loop index plus ImageListImageExtension, read from the assembly that defines RalraNo.
        /// </summary>
        private void InitImageData()
        {

            int i = 0;
            if (ImageListManager1 == null)
            {
                ImageListManager1 = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new Size(36, 36), ColorDepth.Depth32Bit, false);
                // The inclusive bound gives four 36x36 images, indexes 0 to 3, for the preset
                // buttons; SetRowsColumns switches Preset_Inside between indexes 2 and 3 of this
                // list.
                for (i = 0; i <= 3; i++)
                {
                    ImageListManager1.AddImage(typeof(FarPoint.Win.Spread.RalraNo).Assembly, ImageList1Prefix + i.ToString() + ImageListImageExtension);
                }
            }
            if (ImageListManager2 == null)
            {
                ImageListManager2 = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false);
                // Ten 16x16 images, indexes 0 to 9, for the edge buttons; SetRowsColumns uses
                // indexes 1, 4, 6 and 7 of this list.
                for (i = 0; i <= 9; i++)
                {
                    ImageListManager2.AddImage(typeof(FarPoint.Win.Spread.RalraNo).Assembly, ImageList2Prefix + i.ToString() + ImageListImageExtension);
                }
            }
            if (ImageListManager3 == null)
            {
                ImageListManager3 = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new Size(38, 12), ColorDepth.Depth32Bit, false);
                // Fourteen 38x12 images, indexes 0 to 13, one for each line style entry that
                // BorderEditor_Load adds to ListView_Style.
                for (i = 0; i <= 13; i++)
                {
                    ImageListManager3.AddImage(typeof(FarPoint.Win.Spread.RalraNo).Assembly, ImageList3Prefix + i.ToString() + ImageListImageExtension);
                }
            }
        }

        /// <summary>
        /// InitImageData must have run first, because the managers are used here with no null
        /// check. Fetches image lists built for the current _scale and reassigns them to every
        /// button and to the style list, so a later call replaces all images with ones for the new
        /// scale.
        /// </summary>
        private void LoadImageData()
        {
            ImageList1 = ImageListManager1.GetImageList((float)_scale);
            ImageList2 = ImageListManager2.GetImageList((float)_scale);
            ImageList3 = ImageListManager3.GetImageList((float)_scale);

            Preset_Inside.ImageList = ImageList1;
            Preset_None.ImageList = ImageList1;
            Preset_Outline.ImageList = ImageList1;
            Border_Bottom.ImageList = ImageList2;
            Border_DiagonalDown.ImageList = ImageList2;
            Border_DiagonalUp.ImageList = ImageList2;
            Border_Horizontal.ImageList = ImageList2;
            Border_Left.ImageList = ImageList2;
            Border_Right.ImageList = ImageList2;
            Border_Top.ImageList = ImageList2;
            Border_Vertical.ImageList = ImageList2;
            ListView_Style.SmallImageList = ImageList3;
        }

        /// <summary>
        /// Only the horizontal factor is kept as _scale. When it changes, the images are rebuilt
        /// only if ImageList1 is already set, meaning LoadImageData has run once; before that the
        /// new scale is just stored and used by the first load. Example: a factor of 1.5 arriving
        /// after 1.0 sets _scale to 1.5 and reloads all three lists.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            if (factor.Width != _scale)
            {
                _scale = factor.Width;

                if (ImageList1 != null)
                {
                    LoadImageData();
                }
            }

        }
        /// <summary>
        /// Initialize the spreadsheet object and display BorderPreviewControl
        /// </summary>
        /// <param name="spread"></param>
        public BorderEditor(FarPoint.Win.Spread.RalraNo spread)
            : this()
        {
            // The form's text and the style list are filled only when the form loads, which
            // happens after this constructor has already run SetRowsColumns.
            this.Load += new EventHandler(BorderEditor_Load);

            // The spread's active sheet is read right away, both for its selections here and for
            // corner borders in SetRowsColumns.
            theControl = spread;
            // The number of selection area
            cellranges = theControl.ActiveSheet.GetSelections();
            // Only the first range is used later. When the sheet reports no selection, a 1x1 range
            // at the active cell takes its place, so cellranges[0] always exists.
            if (cellranges.Length == 0)
            {
                cellranges = new FarPoint.Win.Spread.Model.CellRange[1];
                // if there is no selection area, create one 
                cellranges.SetValue(new FarPoint.Win.Spread.Model.CellRange(theControl.ActiveSheet.ActiveRowIndex,
                    theControl.ActiveSheet.ActiveColumnIndex, 1, 1), 0);
            }

            prvw = new BorderPreviewControl();

            // The start cell and counts of the first range are kept as ints; SetRowsColumns uses
            // them to locate the corner cells.
            rStart = Convert.ToInt32(cellranges[0].Row);
            cStart = Convert.ToInt32(cellranges[0].Column);

            // A row count of -1 counts as one row, and any other count is capped at 2, because the
            // layout checks only for one row versus more than one. Example: RowCount 7 gives
            // theRows 2, and RowCount 1 gives 1.
            rCount = Convert.ToInt32(cellranges[0].RowCount);
            if (rCount == -1)
                theRows = 1;
            else
                theRows = Convert.ToInt32(Math.Min(rCount, 2));

            // The same rule applies to columns: ColumnCount 3 gives theColumns 2, and ColumnCount
            // -1 gives 1.
            cCount = Convert.ToInt32(cellranges[0].ColumnCount);
            if (cCount == -1)
                theColumns = 1;
            else
                theColumns = Convert.ToInt32(Math.Min(cCount, 2));

            // This must come after the fields above and after prvw is created, because it reads
            // all of them and sets prvw.Style.
            SetRowsColumns();
        }

        /// <summary>
        /// The setter applies the constructor's rule again (-1 becomes 1, otherwise capped at 2)
        /// and re-runs SetRowsColumns, which reads the corner borders from the host sheet again.
        /// </summary>
        public virtual int RowCount
        {
            get
            {
                return rCount;
            }
            set
            {
                rCount = value;
                if (rCount == -1)
                    theRows = 1;
                else
                    theRows = Convert.ToInt32(Math.Min(value, 2));
                SetRowsColumns();
            }
        }

        /// <summary>
        /// Unlike the count setters, this does not refresh the preview. Set StartRow before
        /// RowCount so the refresh reads the new start row.
        /// </summary>
        public virtual int StartRow
        {
            get
            {
                return rStart;
            }
            set
            {
                rStart = value;
            }
        }

        /// <summary>
        /// Mirrors RowCount for columns, including the refresh through SetRowsColumns.
        /// </summary>
        public virtual int ColumnCount
        {
            get
            {
                return cCount;
            }
            set
            {
                cCount = value;
                if (cCount == -1)
                    theColumns = 1;
                else
                    theColumns = Convert.ToInt32(Math.Min(value, 2));
                SetRowsColumns();
            }
        }

        /// <summary>
        /// No refresh happens here. Set StartColumn before ColumnCount so the corner lookup uses
        /// it.
        /// </summary>
        public virtual int StartColumn
        {
            get
            {
                return cStart;
            }
            set
            {
                cStart = value;
            }
        }

        #region Event Handler

        private void Label_Paint(object sender, PaintEventArgs e)
        {
        }
        /// <summary>
        /// Update the display object
        /// </summary>
        private void PreviewUpdate()
        {
            // The push is skipped only when all four outer edges are Custom; the inner edges are
            // not checked. Otherwise all six edge styles and colors are copied to prvw and it is
            // invalidated so it repaints. Diagonal fields are never pushed from here.
            if (nTop == LineStyle.Custom
                && nBottom == LineStyle.Custom
                && nRight == LineStyle.Custom
                && nLeft == LineStyle.Custom)
                return;

            prvw.BorderTop = nTop;
            prvw.BorderBottom = nBottom;
            prvw.BorderLeft = nLeft;
            prvw.BorderRight = nRight;
            prvw.BorderHorizontal = nHorz;
            prvw.BorderVertical = nVert;
            prvw.BorderTopColor = clrTop;
            prvw.BorderBottomColor = clrBottom;
            prvw.BorderLeftColor = clrLeft;
            prvw.BorderRightColor = clrRight;
            prvw.BorderHorizontalColor = clrHorz;
            prvw.BorderVerticalColor = clrVert;
            prvw.Invalidate();
        }

        /// <summary>
        /// The Custom Border button is hidden (Visible is set false on load) and no file shows what it opens, so its click does
        /// nothing.
        /// </summary>
        private void Custom_Border_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Clears all six edges, using None for style and Color.Empty for color, and clears both
        /// preview flags. bDiagonalUp, bDiagonalDown, nDiagonal and clrDiagonal are not changed
        /// here.
        /// </summary>
        private void Preset_None_Click(object sender, System.EventArgs e)
        {
            noBorders = true;
            nRight = LineStyle.None;
            nLeft = LineStyle.None;
            nBottom = LineStyle.None;
            nTop = LineStyle.None;
            nHorz = LineStyle.None;
            nVert = LineStyle.None;
            clrRight = Color.Empty;
            clrLeft = Color.Empty;
            clrTop = Color.Empty;
            clrBottom = Color.Empty;
            clrHorz = Color.Empty;
            clrVert = Color.Empty;
            prvw.Outline = false;
            prvw.Inside = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnNone_Click(sender, e);
        }

        /// <summary>
        /// Applies the current selStyle and StyleColor color to the four outer edges only; the
        /// horizontal and vertical edges keep their previous values.
        /// </summary>
        private void Preset_Outline_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            nRight = selStyle;
            nLeft = selStyle;
            nBottom = selStyle;
            nTop = selStyle;
            clrRight = StyleColor.BackColor;
            clrLeft = StyleColor.BackColor;
            clrTop = StyleColor.BackColor;
            clrBottom = StyleColor.BackColor;
            prvw.Outline = true;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnOutSide_Click(sender, e);
        }

        /// <summary>
        /// Applies the current style and color to the two inner edges only. prvw.Inside stays true
        /// until an inner edge button clears it.
        /// </summary>
        private void Preset_Inside_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            nHorz = selStyle;
            nVert = selStyle;
            clrHorz = StyleColor.BackColor;
            clrVert = StyleColor.BackColor;
            prvw.Inside = true;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnInSide_Click(sender, e);
        }

        /// <summary>
        /// Works as a toggle. A click when the edge already has the same style and color turns it
        /// off; any difference in style or color applies the current choice. Example: with nTop at
        /// style S and color C, choosing S and C again gives None, while choosing S with a new
        /// color D applies S in D. The color is stored even when the edge turns off. Outline is
        /// cleared because the outer edges may no longer match.
        /// </summary>
        private void Border_Top_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nTop == selStyle && clrTop.Equals(StyleColor.BackColor))
                nTop = LineStyle.None;
            else
                nTop = selStyle;

            clrTop = StyleColor.BackColor;
            prvw.Outline = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnTop_Click(sender, e);
        }

        /// <summary>
        /// Same toggle rule for the inner horizontal line, but it clears Inside instead of Outline,
        /// since only an inner edge changed.
        /// </summary>
        private void Border_Horizontal_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nHorz == selStyle && clrHorz.Equals(StyleColor.BackColor))
                nHorz = LineStyle.None;
            else
                nHorz = selStyle;

            clrHorz = StyleColor.BackColor;
            prvw.Inside = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnMiddleRow_Click(sender, e);
        }

        /// <summary>
        /// Same toggle rule as the top edge, applied to the bottom edge.
        /// </summary>
        private void Border_Bottom_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nBottom == selStyle && clrBottom.Equals(StyleColor.BackColor))
                nBottom = LineStyle.None;
            else
                nBottom = selStyle;

            clrBottom = StyleColor.BackColor;
            prvw.Outline = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnBottom_Click(sender, e);
        }

        /// <summary>
        /// Same toggle rule as the top edge, applied to the left edge.
        /// </summary>
        private void Border_Left_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nLeft == selStyle && clrLeft.Equals(StyleColor.BackColor))
                nLeft = LineStyle.None;
            else
                nLeft = selStyle;

            clrLeft = StyleColor.BackColor;
            prvw.Outline = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnLeft_Click(sender, e);
        }

        /// <summary>
        /// Same toggle rule for the inner vertical line; it clears Inside.
        /// </summary>
        private void Border_Vertical_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nVert == selStyle && clrVert.Equals(StyleColor.BackColor))
                nVert = LineStyle.None;
            else
                nVert = selStyle;

            clrVert = StyleColor.BackColor;
            prvw.Inside = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnCenterCol_Click(sender, e);
        }

        /// <summary>
        /// Same toggle rule as the top edge, applied to the right edge.
        /// </summary>
        private void Border_Right_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            if (nRight == selStyle && clrRight.Equals(StyleColor.BackColor))
                nRight = LineStyle.None;
            else
                nRight = selStyle;

            clrRight = StyleColor.BackColor;
            prvw.Outline = false;

            PreviewUpdate();
            // do not use the PerformClick(), because it is affected on a context menu using
            btnRight_Click(sender, e);
        }

        private void Border_DiagonalUp_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            // The diagonal ends up on unless the chosen style is None, or it is already on with
            // the same style and color, in which case this click turns it off. Up and down share
            // one nDiagonal and clrDiagonal, so turning one on with a new style also restyles the
            // other. Turning it off leaves nDiagonal and clrDiagonal as they were. PreviewUpdate
            // is not called, so prvw does not repaint here.
            bDiagonalUp = (selStyle != LineStyle.None && (!nDiagonal.Equals(selStyle) || !clrDiagonal.Equals(StyleColor.BackColor) || !bDiagonalUp));
            if (bDiagonalUp)
            {
                nDiagonal = selStyle;
                clrDiagonal = StyleColor.BackColor;
            }

            prvw.Outline = false;
            // do not use the PerformClick(), because it is affected on a context menu using
            btnDiagonal_Click(sender, e);
        }

        private void Border_DiagonalDown_Click(object sender, System.EventArgs e)
        {
            noBorders = false;
            // Same rule as the up diagonal, applied to bDiagonalDown. It uses the same shared
            // style and color fields.
            bDiagonalDown = (selStyle != LineStyle.None && (!nDiagonal.Equals(selStyle) || !clrDiagonal.Equals(StyleColor.BackColor) || !bDiagonalDown));
            if (bDiagonalDown)
            {
                nDiagonal = selStyle;
                clrDiagonal = StyleColor.BackColor;
            }

            prvw.Outline = false;
            // do not use the PerformClick(), because it is affected on a context menu using
            btnDiagonal_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// First re-enables the three inner controls with image indexes 3, 6 and 7, then picks a
        /// layout from the capped counts. Two or more rows and columns give Range. Several rows in
        /// one column give Column, with the vertical button disabled. Several columns in one row
        /// give Row, with the horizontal button disabled. Anything else gives Cell, with all inner
        /// controls disabled. Example: five rows by one column starting at column 3 gives Column.
        /// </summary>
        private void SetRowsColumns()
        {
            Preset_Inside.Enabled = true;
            Border_Horizontal.Enabled = true;
            Border_Vertical.Enabled = true;

            Preset_Inside.ImageIndex = 3;
            Border_Horizontal.ImageIndex = 6;
            Border_Vertical.ImageIndex = 7;
            if ((theRows > 1) && (theColumns > 1))
                prvw.Style = BorderPreviewStyle.Range;
            else if ((theRows > 1 | theRows == -1) && cStart != -1)
            {
                prvw.Style = BorderPreviewStyle.Column;
                Border_Vertical.Enabled = false;
                Border_Vertical.ImageIndex = 4;
            }
            else if ((theColumns > 1 | theColumns == -1) && rStart != -1)
            {
                prvw.Style = BorderPreviewStyle.Row;
                Border_Horizontal.Enabled = false;
                Border_Horizontal.ImageIndex = 1;
            }
            else
            {
                prvw.Style = BorderPreviewStyle.Cell;
                Preset_Inside.Enabled = false;
                Border_Horizontal.Enabled = false;
                Border_Vertical.Enabled = false;
                Preset_Inside.ImageIndex = 2;
                Border_Horizontal.ImageIndex = 1;
                Border_Vertical.ImageIndex = 4;
            }
            // The preview sheet index is the numeric value of the chosen style, so RalraNo1 needs
            // one sheet for each BorderPreviewStyle value, in enum order.
            RalraNo1.ActiveSheetIndex = (int)prvw.Style;

            IBorder TopLeft;
            IBorder TopRight;
            IBorder BottomLeft;
            IBorder BottomRight;
            bool hasAll = false;

            // Get the border information of the top, bottom, left and right 4 cells
            if (rStart == -1)
            {
                // With a start row of -1, only that column's border is read. With a start column
                // of -1, only that row's border is read. In both cases the other corners stay null
                // and hasAll stays false.
                TopLeft = theControl.ActiveSheet.Columns[cStart].Border;
                TopRight = null;
                BottomLeft = null;
                BottomRight = null;
            }
            else
            {
                if (cStart == -1)
                {
                    TopLeft = theControl.ActiveSheet.Rows[rStart].Border;
                    TopRight = null;
                    BottomLeft = null;
                    BottomRight = null;
                }
                else
                {
                    // The corner cells are at row rStart+rCount-1 and column cStart+cCount-1.
                    // Example: a range starting at (3,2) with 4 rows and 5 columns reads (3,2),
                    // (3,6), (6,2) and (6,6). A 1x1 range reads the same cell four times.
                    TopLeft = theControl.ActiveSheet.Cells[rStart, cStart].Border;
                    TopRight = theControl.ActiveSheet.Cells[rStart, cStart + cCount - 1].Border;
                    BottomLeft = theControl.ActiveSheet.Cells[rStart + rCount - 1, cStart].Border;
                    BottomRight = theControl.ActiveSheet.Cells[rStart + rCount - 1, cStart + cCount - 1].Border;
                    hasAll = true;
                }
            }

            // set the border styles of the 4 corner in the preview display
            if (TopLeft is FarPoint.Win.ComplexBorder)
            {
                // Preview cells (2,2), (2,4), (4,2) and (4,4) stand for the top-left, top-right,
                // bottom-left and bottom-right corners. Only the corners that the capped layout
                // shows are copied. A top-left border that is not a ComplexBorder leaves the
                // preview cells unchanged.
                if (theRows == 1 && theColumns == 1)
                {
                    RalraNo1.ActiveSheet.Cells[2, 2].Border = TopLeft;
                }
                else if (theRows == 1)
                {
                    RalraNo1.ActiveSheet.Cells[2, 2].Border = TopLeft;
                    RalraNo1.ActiveSheet.Cells[2, 4].Border = TopRight;
                }
                else if (theColumns == 1)
                {
                    RalraNo1.ActiveSheet.Cells[2, 2].Border = TopLeft;
                    RalraNo1.ActiveSheet.Cells[4, 2].Border = BottomLeft;
                }
                else
                {
                    RalraNo1.ActiveSheet.Cells[2, 2].Border = TopLeft;
                    RalraNo1.ActiveSheet.Cells[2, 4].Border = TopRight;
                    RalraNo1.ActiveSheet.Cells[4, 2].Border = BottomLeft;
                    RalraNo1.ActiveSheet.Cells[4, 4].Border = BottomRight;
                }
            }
            // For a range with both a real start row and start column, any ComplexBorder among the
            // four corners causes all four, including plain or null ones, to be copied into the
            // preview cells, and their diagonal settings to be merged.
            if (hasAll)
            {
                // Get the remained information from 4 sides
                if (TopLeft is FarPoint.Win.ComplexBorder || TopRight is FarPoint.Win.ComplexBorder
                    || BottomLeft is FarPoint.Win.ComplexBorder || BottomRight is FarPoint.Win.ComplexBorder)
                {
                    RalraNo1.ActiveSheet.Cells[2, 2].Border = TopLeft;
                    RalraNo1.ActiveSheet.Cells[2, 4].Border = TopRight;
                    RalraNo1.ActiveSheet.Cells[4, 2].Border = BottomLeft;
                    RalraNo1.ActiveSheet.Cells[4, 4].Border = BottomRight;

                    if (TopLeft is FarPoint.Win.ComplexBorder)
                    {

                        // The top-left corner's diagonal flags, style and color are taken as they
                        // are. If that corner is not complex, the fields keep their current
                        // values.
                        bDiagonalUp = Convert.ToBoolean(((ComplexBorder)TopLeft).DiagonalUp);
                        bDiagonalDown = Convert.ToBoolean(((ComplexBorder)TopLeft).DiagonalDown);
                        nDiagonal = (LineStyle)((ComplexBorder)TopLeft).Diagonal.Style;
                        clrDiagonal = ((ComplexBorder)TopLeft).Diagonal.Color;
                    }
                    // The other corners are checked in the order top-right, bottom-left,
                    // bottom-right, and they only switch on flags that are still false. A corner's
                    // style and color are used only while nDiagonal is None or clrDiagonal is
                    // empty. Example: top-left has no diagonals and style None, and top-right has
                    // DiagonalDown with style S, so bDiagonalDown becomes true and nDiagonal
                    // becomes S.
                    if (!bDiagonalUp || !bDiagonalDown)
                    {
                        if (TopRight is FarPoint.Win.ComplexBorder)
                        {
                            if (!bDiagonalUp && ((ComplexBorder)TopRight).DiagonalUp)
                            {
                                bDiagonalUp = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)TopRight).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)TopRight).Diagonal.Color;
                            }
                            if (!bDiagonalDown && ((ComplexBorder)TopRight).DiagonalDown)
                            {
                                bDiagonalDown = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)TopRight).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)TopRight).Diagonal.Color;
                            }
                        }
                    }

                    // Skipped once both flags are on. Bottom-left follows the same fill-in rule as
                    // top-right.
                    if (!bDiagonalUp || !bDiagonalDown)
                    {
                        if (BottomLeft is FarPoint.Win.ComplexBorder)
                        {
                            if (!bDiagonalUp && ((ComplexBorder)BottomLeft).DiagonalUp)
                            {
                                bDiagonalUp = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)BottomLeft).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)BottomLeft).Diagonal.Color;
                            }
                            if (!bDiagonalDown && ((ComplexBorder)BottomLeft).DiagonalDown)
                            {
                                bDiagonalDown = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)BottomLeft).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)BottomLeft).Diagonal.Color;
                            }
                        }
                    }

                    // Bottom-right is checked last and can only turn on a flag that the earlier
                    // corners left false.
                    if (!bDiagonalUp || !bDiagonalDown)
                    {
                        if (BottomRight is FarPoint.Win.ComplexBorder)
                        {
                            if (!bDiagonalUp && ((ComplexBorder)BottomRight).DiagonalUp)
                            {
                                bDiagonalUp = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)BottomRight).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)BottomRight).Diagonal.Color;
                            }
                            if (!bDiagonalDown && ((ComplexBorder)BottomRight).DiagonalDown)
                            {
                                bDiagonalDown = true;
                                if (nDiagonal == LineStyle.None)
                                    nDiagonal = (LineStyle)((ComplexBorder)BottomRight).Diagonal.Style;
                                if (clrDiagonal.IsEmpty)
                                    clrDiagonal = ((ComplexBorder)BottomRight).Diagonal.Color;
                            }
                        }
                    }
                }
            }
        }

        private void BorderEditor_Load(object sender, EventArgs e)
        {
            // Localized text is set only when the resource manager is non-null; otherwise the
            // texts set in the designer stay as they are.
            System.Resources.ResourceManager cmm_resource = RibbonBar.GetResourceManager();

            if (cmm_resource != null)
            {
                this.Text = cmm_resource.GetString("BorderEditor");

                BorderLabel_Presets.Text = cmm_resource.GetString("BorderLabel_Presets");
                BorderLineGroupBox.Text = cmm_resource.GetString("BorderLineGroupBox");
                BorderLabel_Color.Text = cmm_resource.GetString("BorderLabel_Color");
                BorderLabel_Style.Text = cmm_resource.GetString("BorderLabel_Style");
                BorderLabel_Border.Text = cmm_resource.GetString("BorderLabel_Border");
                BorderLabel_None.Text = cmm_resource.GetString("BorderLabel_None");
                BorderLabel_Outline.Text = cmm_resource.GetString("BorderLabel_Outline");
                BorderLabel_Inside.Text = cmm_resource.GetString("BorderLabel_Inside");
                BorderOkBtn.Text = cmm_resource.GetString("BorderOkBtn");
                BorderCancelBtn.Text = cmm_resource.GetString("BorderCancelBtn");
                BorderHelpBtn.Text = cmm_resource.GetString("BorderHelpBtn");
                BorderCustom_Border.Text = cmm_resource.GetString("BorderCustom_Border");
                BorderClear_BorderBtn.Text = cmm_resource.GetString("BorderClear_BorderBtn");
                BorderLabel_Notes.Text = cmm_resource.GetString("BorderLabel_Notes");


            }
            // Only the four outer styles are reset here; the inner and diagonal fields keep their
            // values.
            nRight = LineStyle.None;
            nLeft = LineStyle.None;
            nBottom = LineStyle.None;
            nTop = LineStyle.None;

            // set the preview component 
            prvw.Left = Border_Preview.Left;
            // prvw is placed over Border_Preview's bounds and added to Controls, then hidden
            // further down.
            prvw.Top = Border_Preview.Top;
            prvw.Width = Border_Preview.Width;
            prvw.Height = Border_Preview.Height;
            prvw.Visible = true;
            prvw.BackColor = SystemColors.Control;
            this.Controls.Add(prvw);

            // initialize the List of border styles

            if (cmm_resource != null)
            {
                // The item order must match LineStyle values, because the selection handler casts
                // the selected position straight to LineStyle. Image indexes follow the positions,
                // and ImageList2Count is used as the image index for the eleventh item.
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle1"), 0);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle2"), 1);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle3"), 2);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle4"), 3);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle5"), 4);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle6"), 5);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle7"), 6);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle8"), 7);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle9"), 8);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle10"), 9);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle11"), ImageList2Count);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle12"), 11);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle13"), 12);
                ListView_Style.Items.Add(cmm_resource.GetString("BorderLineStyle14"), 13);
            }
            else
            {
                // When no resource manager is available, these fixed English names are used in the
                // same order as the resource entries, so the positions map to the same LineStyle
                // values.
                ListView_Style.Items.Add("None", 0);
                ListView_Style.Items.Add("Hairline", 1);
                ListView_Style.Items.Add("Dotted", 2);
                ListView_Style.Items.Add("Dash Dot Dot", 3);
                ListView_Style.Items.Add("Dash Dot", 4);
                ListView_Style.Items.Add("Dashed", 5);
                ListView_Style.Items.Add("Thin", 6);
                ListView_Style.Items.Add("Medium Dash Dot Dot", 7);
                ListView_Style.Items.Add("Slanted Dash Dot", 8);
                ListView_Style.Items.Add("Medium Dash Dot", 9);
                ListView_Style.Items.Add("Medium Dashed", ImageList2Count);
                ListView_Style.Items.Add("Medium", 11);
                ListView_Style.Items.Add("Thick", 12);
                ListView_Style.Items.Add("Double", 13);
            }

            ListView_Style.Scrollable = true;
            ListView_Style.MultiSelect = false;
            ListView_Style.FullRowSelect = true;
            ListView_Style.View = View.Details;
            ListView_Style.HeaderStyle = ColumnHeaderStyle.None;
            ListView_Style.LabelWrap = false;
            ListView_Style.Items[0].Selected = true;
            // One headerless column as wide as the list shows each style as a single full-width
            // row in Details view.
            ListView_Style.Columns.Add("Style", ListView_Style.Width, HorizontalAlignment.Center);
            ListView_Style.SmallImageList = ImageList3;

            // This is the starting line color; every edge and preset handler reads
            // StyleColor.BackColor as the current color.
            StyleColor.BackColor = SystemColors.WindowFrame;
            // do not show the clear border button
            BorderClear_BorderBtn.Visible = false;
            // do not show the custom border botton
            BorderCustom_Border.Visible = false;
            // do not show the prewview component
            prvw.Visible = false;
            RalraNo1.Cursor = Cursors.Arrow;
            int i = 0;
            // Each cursor type value from 0 to 15 is set to the arrow cursor on the preview sheet
            // control.
            for (i = 0; i <= 15; i++)
            {
                RalraNo1.SetCursor((FarPoint.Win.Spread.CursorType)i, Cursors.Arrow);
            }
            ListView_Style.Focus();

            // The icon is copied only when the dialog was shown with an owner.
            if (this.Owner != null)
            {
                this.Icon = this.Owner.Icon;
            }
        }

        private void ListView_Style_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Events that leave the selection empty are ignored, so selStyle keeps its last value.
            // The previous row's colors are reset before selStyle moves, then the new row gets
            // highlight colors. Example: selecting position 5 sets selStyle to (LineStyle)5 and
            // highlights row 5.
            if (ListView_Style.SelectedIndices.Count > 0)
            {
                ListView_Style.Items[(int)selStyle].BackColor = SystemColors.Window;
                ListView_Style.Items[(int)selStyle].ForeColor = SystemColors.WindowText;
                selStyle = (LineStyle)(Convert.ToInt32(ListView_Style.SelectedIndices[0]));
                ListView_Style.Items[(int)selStyle].BackColor = SystemColors.Highlight;
                ListView_Style.Items[(int)selStyle].ForeColor = SystemColors.HighlightText;
            }
        }
    }
}
