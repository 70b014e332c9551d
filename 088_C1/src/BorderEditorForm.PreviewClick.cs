/*
 * Turns a mouse click on the border editor's preview grid into a toggle of one border line. The
 * handler first undoes the zoom scale. It then routes the click by the clicked row and column. For
 * the inner cells, it goes on to test pixel distance from the box edges and the diagonals, with
 * one branch per preview pattern: single cell, rows, columns or grid. DistanceFromPointToLine
 * supplies the diagonal hit test, and HandleHelpKey sends F1 to ShowHelp.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal partial class BorderEditorForm : Form
{
	/// <summary>
	/// Pixels, in unscaled preview coordinates, by which a click may fall inside a box edge and
	/// still count as a hit on that edge.
	/// </summary>
	private const float EdgeTolerance = 15f;
	/// <summary>
	/// Largest perpendicular distance, in unscaled pixels, at which a click still counts as lying
	/// on a diagonal.
	/// </summary>
	private const float DiagonalTolerance = 7.5f;

	// Methods
	private void HandleSpreadCellClick(object sender, CellClickEventArgs e)
	{
		// The click is divided by the zoom scale, so a 2.0 scale halves the coordinates. Every
		// pixel test below works in these unscaled coordinates, with view sizes divided alike.
		e = new CellClickEventArgs(e.View, e.Row, e.Column, (int)(e.X / this.currentScale), (int)(e.Y / this.currentScale), e.Button, e.ColumnHeader, e.RowHeader, e.ColumnFooter);
		SheetView sheet = this.SpreadView.ActiveSheet;
		// x and y take the rescaled coordinates, because e was replaced just above; the diagonal
		// tests read these floats.
		float x = e.X;
		float y = e.Y;

		// Rows 0 and 1 and columns 0 and 1 are tested before the pattern, so they route to the
		// same toggle whatever pattern is shown.
		if (e.Row <= 1)
		{
			ToggleTopBorder(sender, EventArgs.Empty);
			return;
		}
		if (e.Column <= 1)
		{
			ToggleBottomBorder(sender, EventArgs.Empty);
			return;
		}

		// Each pattern lays the preview out differently: Single uses only cell (2,2), Rows stacks
		// two boxes in rows 2 to 5, Columns sets them side by side in columns 2 to 5, and Grid
		// uses both; rows or columns past that area map straight to an edge toggle.
		if (this.borderPreview.BorderStyle == BorderPattern.Single)
		{
			if (e.Row >= 3)
			{
				ToggleRightBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column >= 3)
			{
				ToggleLeftBorder(sender, EventArgs.Empty);
				return;
			}
			// Inside the cell, the edge bands are tried before the diagonals, so a click near a
			// corner where a diagonal meets an edge toggles the edge.
			if (e.Column == 2 && e.Row == 2)
			{
				// The right edge of the box is the unscaled view width less the two trailing
				// columns; every X from 15 pixels left of it onward matches. For a 200-pixel view
				// at scale 1 with columns 4 and 3 each 20 wide, the edge sits at 160 and any X of
				// 145 or more matches.
				if (e.X >= this.SpreadView.Width / this.currentScale - sheet.Columns[4].Width - sheet.Columns[3].Width - EdgeTolerance)
				{
					ToggleLeftBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.X <= sheet.Columns[0].Width + sheet.Columns[1].Width + EdgeTolerance)
				{
					ToggleBottomBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y >= this.SpreadView.Height / this.currentScale - sheet.Rows[4].Height - sheet.Rows[3].Height - EdgeTolerance)
				{
					ToggleRightBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y <= sheet.Rows[0].Height + sheet.Rows[1].Height + EdgeTolerance)
				{
					ToggleTopBorder(sender, EventArgs.Empty);
					return;
				}
				// Corners of the box drawn in cell (2,2); the down diagonal runs from top-left to
				// bottom-right and the up diagonal from bottom-left to top-right.
				float left = sheet.Columns[0].Width + sheet.Columns[1].Width;
				float top = sheet.Rows[0].Height + sheet.Rows[1].Height;
				float right = left + sheet.Columns[2].Width;
				float bottom = top + sheet.Rows[2].Height;
				if (DistanceFromPointToLine(x, y, left, top, right, bottom) < DiagonalTolerance)
				{
					ToggleDiagonalDown(sender, EventArgs.Empty);
					return;
				}
				if (DistanceFromPointToLine(x, y, left, bottom, right, top) < DiagonalTolerance)
				{
					ToggleDiagonalUp(sender, EventArgs.Empty);
					return;
				}
			}
		}
		else if (this.borderPreview.BorderStyle == BorderPattern.Rows)
		{
			if (e.Row >= 6)
			{
				ToggleRightBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column >= 3)
			{
				ToggleLeftBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column == 2 && e.Row >= 2 && e.Row <= 5)
			{
				if (e.X >= this.SpreadView.Width / this.currentScale - sheet.Columns[4].Width - sheet.Columns[3].Width - EdgeTolerance)
				{
					ToggleLeftBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.X <= sheet.Columns[0].Width + sheet.Columns[1].Width + EdgeTolerance)
				{
					ToggleBottomBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y >= this.SpreadView.Height / this.currentScale - sheet.Rows[7].Height - sheet.Rows[6].Height - EdgeTolerance)
				{
					ToggleRightBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y <= sheet.Rows[0].Height + sheet.Rows[1].Height + EdgeTolerance)
				{
					ToggleTopBorder(sender, EventArgs.Empty);
					return;
				}
				// Set when a diagonal is toggled; otherwise, including every click in gap row 3,
				// the click toggles the horizontal inside line.
				bool handled = false;
				// Row 3 is the gap between the two boxes; the other rows hold a cell box.
				if (e.Row != 3)
				{
					float left = sheet.Columns[0].Width + sheet.Columns[1].Width;
					float top = sheet.Rows[0].Height + sheet.Rows[1].Height;
					float right = left + sheet.Columns[2].Width;
					float bottom = top + sheet.Rows[2].Height;
					if (e.Row >= 4)
					{
						// Rows 4 and 5 form the lower box, which starts below gap row 3 and spans
						// both row heights; a click in row 2 keeps the upper box, which is row 2
						// alone.
						top = bottom + sheet.Rows[3].Height;
						bottom = top + sheet.Rows[4].Height + sheet.Rows[5].Height;
					}
					if (DistanceFromPointToLine(x, y, left, top, right, bottom) < DiagonalTolerance)
					{
						ToggleDiagonalDown(sender, EventArgs.Empty);
						handled = true;
					}
					else if (DistanceFromPointToLine(x, y, left, bottom, right, top) < DiagonalTolerance)
					{
						ToggleDiagonalUp(sender, EventArgs.Empty);
						handled = true;
					}
				}
				if (!handled)
				{
					ToggleHorizontalInside(sender, EventArgs.Empty);
					return;
				}
			}
		}
		else if (this.borderPreview.BorderStyle == BorderPattern.Columns)
		{
			if (e.Row >= 3)
			{
				ToggleRightBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column >= 6)
			{
				ToggleLeftBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Row == 2 && e.Column >= 2 && e.Column <= 5)
			{
				if (e.X >= this.SpreadView.Width / this.currentScale - sheet.Columns[7].Width - sheet.Columns[6].Width - EdgeTolerance)
				{
					ToggleLeftBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.X <= sheet.Columns[0].Width + sheet.Columns[1].Width + EdgeTolerance)
				{
					ToggleBottomBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y >= this.SpreadView.Height / this.currentScale - sheet.Rows[4].Height - sheet.Rows[3].Height - EdgeTolerance)
				{
					ToggleRightBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y <= sheet.Rows[0].Height + sheet.Rows[1].Height + EdgeTolerance)
				{
					ToggleTopBorder(sender, EventArgs.Empty);
					return;
				}
				// As in the rows pattern, a missed diagonal or a click in gap column 3 toggles the
				// vertical inside line.
				bool handled = false;
				// Every column but gap column 3 holds a cell box; the box for columns 4 and 5
				// lies past gap column 3.
				if (e.Column != 3)
				{
					float left = sheet.Columns[0].Width + sheet.Columns[1].Width;
					float top = sheet.Rows[0].Height + sheet.Rows[1].Height;
					float right = left + sheet.Columns[2].Width;
					float bottom = top + sheet.Rows[2].Height;
					if (e.Column >= 4)
					{
						left = right + sheet.Columns[3].Width;
						right = left + sheet.Columns[4].Width + sheet.Columns[5].Width;
					}
					if (DistanceFromPointToLine(x, y, left, top, right, bottom) < DiagonalTolerance)
					{
						ToggleDiagonalDown(sender, EventArgs.Empty);
						handled = true;
					}
					else if (DistanceFromPointToLine(x, y, left, bottom, right, top) < DiagonalTolerance)
					{
						ToggleDiagonalUp(sender, EventArgs.Empty);
						handled = true;
					}
				}
				if (!handled)
				{
					ToggleVerticalInside(sender, EventArgs.Empty);
					return;
				}
			}
		}
		else if (this.borderPreview.BorderStyle == BorderPattern.Grid)
		{
			if (e.Row >= 6)
			{
				ToggleRightBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column >= 6)
			{
				ToggleLeftBorder(sender, EventArgs.Empty);
				return;
			}
			if (e.Column >= 2 && e.Column <= 5 && e.Row >= 2 && e.Row <= 5)
			{
				if (e.X >= this.SpreadView.Width / this.currentScale - sheet.Columns[7].Width - sheet.Columns[6].Width - EdgeTolerance)
				{
					ToggleLeftBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.X <= sheet.Columns[0].Width + sheet.Columns[1].Width + EdgeTolerance)
				{
					ToggleBottomBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y >= this.SpreadView.Height / this.currentScale - sheet.Rows[7].Height - sheet.Rows[6].Height - EdgeTolerance)
				{
					ToggleRightBorder(sender, EventArgs.Empty);
					return;
				}
				if (e.Y <= sheet.Rows[0].Height + sheet.Rows[1].Height + EdgeTolerance)
				{
					ToggleTopBorder(sender, EventArgs.Empty);
					return;
				}
				bool handled = false;
				// A click in row 3 and column 3 lies in the gap crossing and skips the
				// diagonal test.
				if (e.Row != 3 || e.Column != 3)
				{
					float left = sheet.Columns[0].Width + sheet.Columns[1].Width;
					float top = sheet.Rows[0].Height + sheet.Rows[1].Height;
					float right = left + sheet.Columns[2].Width;
					float bottom = top + sheet.Rows[2].Height;
					// The row and column shifts combine, so each of the four boxes gets its own
					// corners; a click in row 3 and column 4 is tested against the upper-right
					// box's diagonals.
					if (e.Row >= 4)
					{
						top = bottom + sheet.Rows[3].Height;
						bottom = top + sheet.Rows[4].Height + sheet.Rows[5].Height;
					}
					if (e.Column >= 4)
					{
						left = right + sheet.Columns[3].Width;
						right = left + sheet.Columns[4].Width + sheet.Columns[5].Width;
					}
					if (DistanceFromPointToLine(x, y, left, top, right, bottom) < DiagonalTolerance)
					{
						ToggleDiagonalDown(sender, EventArgs.Empty);
						handled = true;
					}
					else if (DistanceFromPointToLine(x, y, left, bottom, right, top) < DiagonalTolerance)
					{
						ToggleDiagonalUp(sender, EventArgs.Empty);
						handled = true;
					}
				}
				if (!handled)
				{
					// The view centre in unscaled pixels, truncated to int. A click within 15
					// pixels of the middle row toggles the horizontal inside line, and that test
					// runs first, so where both bands cross the horizontal line wins. A click in
					// neither band does nothing.
					int middleY = (int)(this.SpreadView.Height / this.currentScale / 2);
					int middleX = (int)(this.SpreadView.Width / this.currentScale / 2);
					if (e.Y >= middleY - 15 && e.Y <= middleY + 15)
					{
						ToggleHorizontalInside(sender, EventArgs.Empty);
						return;
					}
					if (e.X >= middleX - 15 && e.X <= middleX + 15)
					{
						ToggleVerticalInside(sender, EventArgs.Empty);
					}
				}
			}
		}
	}

	/// <summary>
	/// Perpendicular distance from (x, y) to the unbounded line through (x1, y1) and (x2, y2),
	/// computed as |a·x + b·y + c| over the line length. For the line (0,0) to (10,10) and the
	/// point (10,0), the numerator is -100 and the length is about 14.14, giving about 7.07, inside
	/// DiagonalTolerance. If both points coincide the result is NaN, and every tolerance comparison
	/// is false.
	/// </summary>
	private float DistanceFromPointToLine(float x, float y, float x1, float y1, float x2, float y2)
	{
		double numerator = (y1 - y2) * x + (x2 - x1) * y + (x1 * y2 - x2 * y1);
		double length = Math.Sqrt(Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d));
		return (float)Math.Abs(numerator / length);
	}

	private void ShowHelp(object sender, EventArgs e)
	{
		RalraNo.DisplayHelp(this, null, "Help_Url_Suffix.SDBorderEditor", null);
	}

	private void HandleHelpKey(object sender, KeyEventArgs e)
	{
		// Marking the key handled before showing help keeps F1 from being processed further by the
		// control.
		if (e.KeyCode == Keys.F1)
		{
			e.Handled = true;
			ShowHelp(sender, EventArgs.Empty);
		}
	}
}
