/*
 * Turns clicks on the border preview grid RalraNo1 into calls to the Border_*_Click handlers, and
 * defines BorderPreviewControl, which stores a line style and color for each edge. The click
 * handler rescales the click, then chooses an outer margin, an inner line or a diagonal from the
 * row, the column and prvw.Style. GetDistanceFromPointToLine decides diagonal hits. F1 and the
 * help button share one help call. In BorderPreviewControl, the edge style and color setters drop
 * customBorder, while assigning CustomBorderInternal drops myBorder.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
    using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
    internal partial class BorderEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every branch ends in at most one Border_*_Click call, and some clicks in the inner area
        /// call none. Inside the inner area the tests run in a fixed order: the four edge bands
        /// first, then the diagonals, then the inner lines. A click near both an edge and a
        /// diagonal therefore selects the edge.
        /// </summary>
        private void RalraNo1_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Click coordinates arrive in scaled pixels and are divided back to unscaled units so
            // they match the column widths and row heights below; the view size is divided alike.
            e = new FarPoint.Win.Spread.CellClickEventArgs(e.View, e.Row, e.Column, (int)(e.X / _scale), (int)(e.Y / _scale), e.Button, e.ColumnHeader, e.RowHeader, e.ColumnFooter);

            // Rows 0-1 and columns 0-1 are the top and left margins. They are tested before the
            // style, so they work the same way in every preview style, and also when prvw.Style
            // matches none of the four branches.
            if (e.Row <= 1)
            {
                //top line
                this.Border_Top_Click(sender, EventArgs.Empty);
            }
            else if (e.Column <= 1)
            {
                //left line
                this.Border_Left_Click(sender, EventArgs.Empty);
            }
            else if (prvw.Style == BorderPreviewStyle.Cell)
            {
                // Cell style has one sample cell at row 2, column 2, and rows or columns 3 and up
                // form the bottom and right margins. Inside the sample cell, a click within 15
                // units of an outer edge band picks that edge. For example, a view 200 units wide
                // with columns 3 and 4 at 20 each sends X >= 145 to the right line.
                if (e.Row >= 3)
                {
                    //bottom line
                    this.Border_Bottom_Click(sender, EventArgs.Empty);
                }
                else if (e.Column >= 3)
                {
                    //right line
                    this.Border_Right_Click(sender, EventArgs.Empty);
                }
                else if (e.Column == 2 && e.Row == 2)
                {
                    //center
                    if (e.X >= this.RalraNo1.Width / _scale - this.RalraNo1.ActiveSheet.Columns[4].Width - this.RalraNo1.ActiveSheet.Columns[3].Width - 15f)
                    {
                        this.Border_Right_Click(sender, EventArgs.Empty);
                    }
                    else if (e.X <= this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width + 15f)
                    {
                        this.Border_Left_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y >= this.RalraNo1.Height / _scale - this.RalraNo1.ActiveSheet.Rows[4].Height - this.RalraNo1.ActiveSheet.Rows[3].Height - 15f)
                    {
                        this.Border_Bottom_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y <= this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height + 15f)
                    {
                        this.Border_Top_Click(sender, EventArgs.Empty);
                    }
                    else
                    {
                        //diagonal lines
                        float topX, topY, bottomX, bottomY;
                        // The diagonal box is the sample cell: its top-left corner is the summed
                        // width and height of the two margin columns and rows, and the far corner
                        // adds column 2's width and row 2's height.
                        topX = Convert.ToSingle(this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width);
                        topY = Convert.ToSingle(this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height);
                        bottomX = topX + this.RalraNo1.ActiveSheet.Columns[2].Width;
                        bottomY = topY + this.RalraNo1.ActiveSheet.Rows[2].Height;
                        // The down diagonal runs from the top-left to the bottom-right corner and
                        // is tested first. Near the point where the two diagonals cross, both
                        // tests pass and DiagonalDown wins. A click near neither diagonal in Cell
                        // style does nothing.
                        if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), topX, topY, bottomX, bottomY) < 7.5f)
                        {
                            this.Border_DiagonalDown_Click(sender, EventArgs.Empty);
                        }
                        else if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), topX, bottomY, bottomX, topY) < 7.5f)
                        {
                            this.Border_DiagonalUp_Click(sender, EventArgs.Empty);
                        }
                    }
                }
            }
            else if (prvw.Style == BorderPreviewStyle.Column)
            {

                // Column style stacks two sample cells in column 2: rows 2 and 4-5, with row 3 as
                // the gap between them. Row 6 and up is the bottom margin, so the bottom edge band
                // is measured from the summed heights of rows 6 and 7.
                if (e.Row >= 6)
                {
                    //bottom line
                    this.Border_Bottom_Click(sender, EventArgs.Empty);
                }
                else if (e.Column >= 3)
                {
                    //right line
                    this.Border_Right_Click(sender, EventArgs.Empty);
                }
                else if (e.Column == 2 && e.Row >= 2 && e.Row <= 5)
                {
                    //center
                    if (e.X >= this.RalraNo1.Width / _scale - this.RalraNo1.ActiveSheet.Columns[4].Width - this.RalraNo1.ActiveSheet.Columns[3].Width - 15f)
                    {
                        this.Border_Right_Click(sender, EventArgs.Empty);
                    }
                    else if (e.X <= this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width + 15f)
                    {
                        this.Border_Left_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y >= this.RalraNo1.Height / _scale - this.RalraNo1.ActiveSheet.Rows[7].Height - this.RalraNo1.ActiveSheet.Rows[6].Height - 15f)
                    {
                        this.Border_Bottom_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y <= this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height + 15f)
                    {
                        this.Border_Top_Click(sender, EventArgs.Empty);
                    }
                    else
                    {
                        //diagonal and horizontal lines
                        bool isHandled = false;
                        // Diagonals are tested on rows 2, 4 and 5; gap row 3 and misses fall
                        // through to the horizontal inner line.
                        if (e.Row != 3)
                        {
                            float topX, topY, bottomX, bottomY;
                            topX = Convert.ToSingle(this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width);
                            topY = Convert.ToSingle(this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height);
                            bottomX = topX + this.RalraNo1.ActiveSheet.Columns[2].Width;
                            bottomY = topY + this.RalraNo1.ActiveSheet.Rows[2].Height;
                            if (e.Row >= 4)
                            {
                                // From row 4 on, the diagonal is moved down to span rows 4 and 5, which
                                // together form the lower sample cell.
                                topY = bottomY + this.RalraNo1.ActiveSheet.Rows[3].Height;
                                // Example: rows 0 and 1 at 10, row 2 at 30, row 3 at 10, rows 4
                                // and 5 at 15 give an upper box Y 20-50 and a lower box Y 60-90.
                                bottomY = topY + this.RalraNo1.ActiveSheet.Rows[4].Height + this.RalraNo1.ActiveSheet.Rows[5].Height;
                            }

                            // The distance is measured to the infinite line through the two
                            // corners, not to the segment. Hits stay near the box only because
                            // this branch is limited to the inner rows and column.
                            if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), topX, topY, bottomX, bottomY) < 7.5f)
                            {
                                this.Border_DiagonalDown_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                            else if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), topX, bottomY, bottomX, topY) < 7.5f)
                            {
                                this.Border_DiagonalUp_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                        }
                        if (!isHandled)
                        {
                            this.Border_Horizontal_Click(sender, EventArgs.Empty);
                        }
                    }
                }
            }
            else if (prvw.Style == BorderPreviewStyle.Row)
            {
                // Row style mirrors Column style sideways: one sample row, row 2, spread over
                // columns 2 and 4-5 with column 3 as the gap. Row 3 and up is the bottom margin
                // and column 6 and up the right margin, so the right edge band uses columns 6 and
                // 7.
                if (e.Row >= 3)
                {
                    //bottom line
                    this.Border_Bottom_Click(sender, EventArgs.Empty);
                }
                else if (e.Column >= 6)
                {
                    //right line
                    this.Border_Right_Click(sender, EventArgs.Empty);
                }
                else if (e.Row == 2 && e.Column >= 2 && e.Column <= 5)
                {
                    //center
                    if (e.X >= this.RalraNo1.Width / _scale - this.RalraNo1.ActiveSheet.Columns[7].Width - this.RalraNo1.ActiveSheet.Columns[6].Width - 15f)
                    {
                        this.Border_Right_Click(sender, EventArgs.Empty);
                    }
                    else if (e.X <= this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width + 15f)
                    {
                        this.Border_Left_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y >= this.RalraNo1.Height / _scale - this.RalraNo1.ActiveSheet.Rows[4].Height - this.RalraNo1.ActiveSheet.Rows[3].Height - 15f)
                    {
                        this.Border_Bottom_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y <= this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height + 15f)
                    {
                        this.Border_Top_Click(sender, EventArgs.Empty);
                    }
                    else
                    {
                        //diagonal and vertical lines
                        bool isHandled = false;
                        // Diagonals are tested on columns 2, 4 and 5; gap column 3 and misses set
                        // the vertical inner line.
                        if (e.Column != 3)
                        {
                            float leftX, leftY, RightX, RightY;
                            leftX = Convert.ToSingle(this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width);
                            leftY = Convert.ToSingle(this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height);
                            RightX = leftX + this.RalraNo1.ActiveSheet.Columns[2].Width;
                            RightY = leftY + this.RalraNo1.ActiveSheet.Rows[2].Height;
                            if (e.Column >= 4)
                            {
                                // From column 4 on, the diagonal is moved right to span columns 4 and 5,
                                // the second sample cell.
                                leftX = RightX + this.RalraNo1.ActiveSheet.Columns[3].Width;
                                // Example: columns 0 and 1 at 10, column 2 at 30, column 3 at 10,
                                // columns 4 and 5 at 15 give a left box X 20-50 and a right box X
                                // 60-90. The Y span stays row 2.
                                RightX = leftX + this.RalraNo1.ActiveSheet.Columns[4].Width + this.RalraNo1.ActiveSheet.Columns[5].Width;
                            }
                            if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), leftX, leftY, RightX, RightY) < 7.5f)
                            {
                                this.Border_DiagonalDown_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                            else if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), leftX, RightY, RightX, leftY) < 7.5f)
                            {
                                this.Border_DiagonalUp_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                        }
                        if (!isHandled)
                        {
                            this.Border_Vertical_Click(sender, EventArgs.Empty);
                        }
                    }
                }
            }
            else if (prvw.Style == BorderPreviewStyle.Range)
            {
                // Range style uses rows 2-5 and columns 2-5 as the inner area, with row or column
                // 6 and up as the margins. Both far edge bands are measured from index 6 and 7
                // sizes.
                if (e.Row >= 6)
                {
                    //bottom line
                    this.Border_Bottom_Click(sender, EventArgs.Empty);
                }
                else if (e.Column >= 6)
                {
                    //right line
                    this.Border_Right_Click(sender, EventArgs.Empty);
                }
                else if (e.Column >= 2 && e.Column <= 5 && e.Row >= 2 && e.Row <= 5)
                {
                    //center
                    if (e.X >= this.RalraNo1.Width / _scale - this.RalraNo1.ActiveSheet.Columns[7].Width - this.RalraNo1.ActiveSheet.Columns[6].Width - 15f)
                    {
                        this.Border_Right_Click(sender, EventArgs.Empty);
                    }
                    else if (e.X <= this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width + 15f)
                    {
                        this.Border_Left_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y >= this.RalraNo1.Height / _scale - this.RalraNo1.ActiveSheet.Rows[7].Height - this.RalraNo1.ActiveSheet.Rows[6].Height - 15f)
                    {
                        this.Border_Bottom_Click(sender, EventArgs.Empty);
                    }
                    else if (e.Y <= this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height + 15f)
                    {
                        this.Border_Top_Click(sender, EventArgs.Empty);
                    }
                    else
                    {
                        //diagonals and horizontal and vertical lines

                        bool isHandled = false;
                        // Range style has a 2x2 block of sample cells. The diagonal box is chosen
                        // by whether the click is on rows 4-5 and whether it is on columns 4-5, each
                        // axis independently.
                        if (e.Row != 3 || e.Column != 3)
                        {
                            // Only the crossing cell, where the row and the column are both 3,
                            // skips the diagonal test. Row 3 with column 2 still tests the
                            // upper-left box, because row 3 is below 4 and column 2 is below 4.
                            float leftX, leftY, RightX, RightY;
                            leftX = Convert.ToSingle(this.RalraNo1.ActiveSheet.Columns[0].Width + this.RalraNo1.ActiveSheet.Columns[1].Width);
                            leftY = Convert.ToSingle(this.RalraNo1.ActiveSheet.Rows[0].Height + this.RalraNo1.ActiveSheet.Rows[1].Height);
                            RightX = leftX + this.RalraNo1.ActiveSheet.Columns[2].Width;
                            RightY = leftY + this.RalraNo1.ActiveSheet.Rows[2].Height;
                            if (e.Row >= 4)
                            {
                                leftY = RightY + this.RalraNo1.ActiveSheet.Rows[3].Height;
                                RightY = leftY + this.RalraNo1.ActiveSheet.Rows[4].Height + this.RalraNo1.ActiveSheet.Rows[5].Height;
                            }
                            // The column shift is applied after the row shift and independently of
                            // it. For example, row 5 with column 2 tests the lower-left box, and
                            // row 2 with column 5 tests the upper-right box.
                            if (e.Column >= 4)
                            {
                                leftX = RightX + this.RalraNo1.ActiveSheet.Columns[3].Width;
                                RightX = leftX + this.RalraNo1.ActiveSheet.Columns[4].Width + this.RalraNo1.ActiveSheet.Columns[5].Width;
                            }

                            if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), leftX, leftY, RightX, RightY) < 7.5f)
                            {
                                this.Border_DiagonalDown_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                            else if (GetDistanceFromPointToLine(Convert.ToSingle(e.X), Convert.ToSingle(e.Y), leftX, RightY, RightX, leftY) < 7.5f)
                            {
                                this.Border_DiagonalUp_Click(sender, EventArgs.Empty);
                                isHandled = true;
                            }
                        }
                        // The fallback compares the click against the view's middles rather than
                        // against row 3 or column 3. Y within 15 of half the unscaled height sets
                        // the horizontal line; for a height of 180, that is Y 75-105. Otherwise, X
                        // within 15 of half the width sets the vertical line, and clicks outside
                        // both bands do nothing. Horizontal wins where the two bands overlap.
                        if (!isHandled)
                        {
                            if (e.Y >= this.RalraNo1.Height / _scale / 2 - 15 && e.Y <= this.RalraNo1.Height / _scale / 2 + 15)
                            {
                                this.Border_Horizontal_Click(sender, EventArgs.Empty);
                                return;
                            }
                            else if (e.X >= this.RalraNo1.Width / _scale / 2 - 15 && e.X <= this.RalraNo1.Width / _scale / 2 + 15)
                            {
                                this.Border_Vertical_Click(sender, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Perpendicular distance from (x, y) to the line through (x0, y0) and (x1, y1): the
        /// absolute cross-product term is divided by the segment length. Example: the line
        /// (0,0)-(10,10) and the point (10,0) give |-100| / 14.14 ≈ 7.07, which is below the 7.5
        /// tolerance. If the two points coincide, the division by zero yields NaN or infinity, and
        /// every &lt; 7.5 test fails.
        /// </summary>
        private float GetDistanceFromPointToLine(float x, float y, float x0, float y0, float x1, float y1)
        {
            return (float)Math.Abs(((y0 - y1) * x + (x1 - x0) * y + (x0 * y1 - x1 * y0)) / Math.Sqrt(Math.Pow(x1 - x0, 2) + Math.Pow(y1 - y0, 2)));
        }

        /// <summary>
        /// Passes this form and a fixed string to RalraNo.DisplayHelp; the F1 handler below reuses
        /// this method.
        /// </summary>
        private void BorderHelpBtn_Click(object sender, System.EventArgs e)
        {
			RalraNo.DisplayHelp(this, null, "Help_Url_Suffix.SDBorderEditor", null);
        }

        private void BorderEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Handled is set before the help call so the F1 keystroke is not processed further as
            // the help opens.
            if (e.KeyCode == Keys.F1)
            {
                e.Handled = true;
                this.BorderHelpBtn_Click(sender, EventArgs.Empty);
            }
        }
	}
}
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
	using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
	/// <summary>
	/// Summary description for BorderPreviewControl.
	/// </summary>
	[ToolboxItem(false)]
	internal class BorderPreviewControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Read and written only through Outline and Inside, whose setters repaint, unlike the edge
		/// setters.
		/// </summary>
		private bool bOutline;
		private bool bInside;
		/// <summary>
		/// Line styles start at the enum's default value. The colors below start at
		/// SystemColors.WindowFrame. Changing any of them through its property discards
		/// customBorder but does not call Invalidate.
		/// </summary>
		private LineStyle nRight;
		private LineStyle nLeft;
		private LineStyle nTop;
		private LineStyle nBottom;
		private LineStyle nHorz;
		private LineStyle nVert;
		private Color clrRight = System.Drawing.SystemColors.WindowFrame;
		private Color clrLeft = System.Drawing.SystemColors.WindowFrame;
		private Color clrTop = System.Drawing.SystemColors.WindowFrame;
		private Color clrBottom = System.Drawing.SystemColors.WindowFrame;
		private Color clrHorz = System.Drawing.SystemColors.WindowFrame;
		private Color clrVert = System.Drawing.SystemColors.WindowFrame;
		private BorderPreviewStyle previewstyle;
		/// <summary>
		/// myBorder is readable only through BorderInternal and is cleared whenever
		/// CustomBorderInternal is assigned.
		/// </summary>
		private FarPoint.Win.IBorder myBorder;
		private FarPoint.Win.IBorder customBorder;      
		public BorderPreviewControl()
		{
		}

		/// <summary>
		/// Changing Style, Outline or Inside calls Invalidate, so the control repaints on its next
		/// paint cycle.
		/// </summary>
		public BorderPreviewStyle Style
		{
			get{return previewstyle;}
			set{previewstyle = value; Invalidate();}
		}

		public bool Outline
		{
			get{return bOutline;}
			set{bOutline = value; Invalidate();}
		}

		public bool Inside
		{
			get{return bInside;}
			set{bInside = value; Invalidate();}
		}

		/// <summary>
		/// The getter returns the last assigned border only until one of the edge style or color
		/// setters runs, because those setters reset customBorder to null.
		/// </summary>
		public FarPoint.Win.IBorder CustomBorderInternal
		{
			get{return customBorder;}
			set
			{
				customBorder = value;
				myBorder = null;
			}
		}

		public FarPoint.Win.IBorder BorderInternal
		{
			get{return myBorder;}
		}

		/// <summary>
		/// Every edge style and color setter below follows this pattern: it stores the value and
		/// drops customBorder, so the separately set edges take over from any custom border
		/// assigned earlier.
		/// </summary>
		public LineStyle BorderHorizontal
		{
			get{return nHorz;}
			set
			{
				nHorz = value;
				this.customBorder = null;
            }
		}

		public LineStyle BorderVertical
		{
			get{return nVert;}
			set
			{
				nVert = value;
				this.customBorder = null;
            }
		}

		public LineStyle BorderTop
		{
			get{return nTop;}
			set
			{
				nTop = value;
				this.customBorder = null;
            }
		}

		public LineStyle BorderBottom
		{
			get{return nBottom;}
			set
			{
				nBottom = value;
				this.customBorder = null;
            }
		}

		public LineStyle BorderLeft
		{
			get{return nLeft;}
			set
			{
				nLeft = value;
				this.customBorder = null;
            }
		}

		public LineStyle BorderRight
		{
			get{return nRight;}
			set
			{
				nRight = value;
				this.customBorder = null;
            }
		}

		public Color BorderHorizontalColor
		{
			get{return clrHorz;}
			set
			{
				clrHorz = value;
				this.customBorder = null;
            }
		}

		public Color BorderVerticalColor
		{
			get{return clrVert;}
			set
			{
				clrVert = value;
				this.customBorder = null;
            }
		}

		public Color BorderTopColor
		{
			get{return clrTop;}
			set
			{
				clrTop = value;
				this.customBorder = null;
            }
		}

		public Color BorderBottomColor
		{
			get{return clrBottom;}
			set
			{
				clrBottom = value;
				this.customBorder = null;
            }
		}

		public Color BorderLeftColor
		{
			get{return clrLeft;}
			set
			{
				clrLeft = value;
				this.customBorder = null;
            }
		}

		public Color BorderRightColor
		{
			get{return clrRight;}
			set
			{
				clrRight = value;
				this.customBorder = null;
            }
		}     
		/// <summary>
		/// The geometry comes from the clip rectangle rather than ClientRectangle, so the frame and
		/// fill follow whatever area is being repainted.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle box = e.ClipRectangle;
			// The 4-pixel pen is centered on the rectangle outline. The fill is inset 10 on every
			// side; a 100x80 area gets an 80x60 white fill starting at (Left+10, Top+10).
			g.DrawRectangle(new Pen(System.Drawing.SystemColors.ControlDark, 4), box);
			g.FillRectangle(System.Drawing.Brushes.White, box.Left + 10, box.Top + 10, box.Width - 20, box.Height - 20);
		}
	}
}
