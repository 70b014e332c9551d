/*
 * Handles the border editor's buttons and the preset actions that write or remove ComplexBorder
 * sides on cells of the SpreadView sheet. The presets pick their target cells from
 * borderPreview.BorderStyle, using the line style in lineStyleIndex and the colour held in
 * colorSwatch.BackColor, which OnColorClicked sets. Each edge shared by two of these cells is
 * stored on the upper or left cell's bottom or right side, while the neighbour's facing side is
 * set to None. As a result, the outer and inner presets each keep the sides the other one wrote.
 * Cancel instead clears borders on the selected range of borderSheetView.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Drawing;
using System.Windows.Forms;

partial class BorderEditorForm : Form
{
	/// <summary>
	/// Removes borders from the block of borderSheetView described by selectedRow, selectedColumn,
	/// rowCount and columnCount, and is what Cancel runs before closing. Only one branch runs: the
	/// frame check wins over the inner-lines check, and both win over the per-column, per-row or
	/// per-cell loops.
	/// </summary>
	void ClearSelectedBorders()
	{
		int i;
		int j;

		// With the frame shown, null is passed as the outline border of the whole range and
		// nothing below runs, so per-cell borders inside the range are left as they are.
		if (borderPreview.ShowFrame)
		{
			FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(selectedRow, selectedColumn, rowCount, columnCount);
			borderSheetView.ActiveSheet.SetOutlineBorder(range, null);
			return;
		}
		// Reached only when ShowFrame is false; passes null as the inside border of the same
		// range.
		if (borderPreview.ShowInnerLines)
		{
			FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(selectedRow, selectedColumn, rowCount, columnCount);
			borderSheetView.ActiveSheet.SetInsideBorder(range, null);
			return;
		}

		// A selectedRow of -1 marks whole columns; the loop bound is inclusive, so selectedColumn
		// 3 with columnCount 2 clears the Border of columns 3 and 4.
		if (selectedRow == -1)
		{
			i = selectedColumn;
			while (i <= (selectedColumn + columnCount - 1))
			{
				borderSheetView.ActiveSheet.Columns[i].Border = null;
				i++;
			}
			return;
		}
		// Likewise a selectedColumn of -1 marks whole rows, cleared from selectedRow through
		// selectedRow + rowCount - 1.
		if (selectedColumn == -1)
		{
			i = selectedRow;
			while (i <= (selectedRow + rowCount - 1))
			{
				borderSheetView.ActiveSheet.Rows[i].Border = null;
				i++;
			}
			return;
		}

		// Otherwise every cell of the rectangle is visited row by row; a rowCount or columnCount
		// of zero ends the loops without touching any cell.
		i = selectedRow;
		while (i <= (selectedRow + rowCount - 1))
		{
			j = selectedColumn;
			while (j <= (selectedColumn + columnCount - 1))
			{
				borderSheetView.ActiveSheet.Cells[i, j].Border = null;
				j++;
			}
			i++;
		}
	}

	/// <summary>
	/// ApplyBorders runs before DialogResult is set, since setting it on a modally shown form
	/// closes the form.
	/// </summary>
	private void OnOkClicked(object a, EventArgs b)
	{
		ApplyBorders();
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Lets the user pick the line colour; colorSwatch.BackColor is where every preset reads the
	/// colour from.
	/// </summary>
	private void OnColorClicked(object a, EventArgs b)
	{
		ColorDialog dialog = new ColorDialog();

		dialog.AllowFullOpen = true;
		dialog.AnyColor = true;
		// Seeds the dialog with the current swatch colour so that confirming without a change
		// keeps it.
		dialog.Color = colorSwatch.BackColor;

		if (dialog.ShowDialog() == DialogResult.OK)
		{
			// Named colours show their name on the swatch; a custom colour clears the text so an
			// earlier name does not stay.
			if (dialog.Color.IsNamedColor == true)
			{
				colorSwatch.Text = dialog.Color.Name;
			}
			else
			{
				colorSwatch.Text = null;
			}
			colorSwatch.BackColor = dialog.Color;
		}
		// The preview is repainted whether or not a colour was chosen.
		borderPreview.Invalidate();
	}

	/// <summary>
	/// The Custom Border button is hidden (InitializeForm) and no file shows what it opens, so its click does nothing.
	/// </summary>
	private void OnCustomBorderClicked(object a, EventArgs b)
	{
	}

	/// <summary>
	/// Clears the selected range's borders in borderSheetView, then closes with a Cancel result.
	/// </summary>
	private void OnCancelClicked(object a, EventArgs b)
	{
		ClearSelectedBorders();
		DialogResult = DialogResult.Cancel;
		Close();

	}

	/// <summary>
	/// Sets Border to null on the cells the presets write for the current pattern: (2,2) for _a,
	/// (2,2) and (4,2) for _b, (2,2) and (2,4) for _c, and (2,2), (4,2), (2,4) and (4,4) for _d.
	/// The whole border goes, diagonals included.
	/// </summary>
	private void ClearPresetBorders(object a, EventArgs b)
	{
		Cell cell;
		if (borderPreview.BorderStyle == BorderPattern._a)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			cell.Border = null;
		}
		else if (borderPreview.BorderStyle == BorderPattern._b)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			cell.Border = null;
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			cell.Border = null;
		}
		else if (borderPreview.BorderStyle == BorderPattern._c)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			cell.Border = null;
			cell = SpreadView.ActiveSheet.Cells[2, 4];
			cell.Border = null;
		}
		else if (borderPreview.BorderStyle == BorderPattern._d)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			cell.Border = null;
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			cell.Border = null;
			cell = SpreadView.ActiveSheet.Cells[2, 4];
			cell.Border = null;
			cell = SpreadView.ActiveSheet.Cells[4, 4];
			cell.Border = null;
		}
		// These two resets run for every pattern, including one that matches none of the branches.
		diagonalUp = false;
		HasChanges = false;
	}

	/// <summary>
	/// Draws the outside edges of the pattern's cells with the chosen style and colour. When a cell
	/// already has a ComplexBorder, its Diagonal, DiagonalUp and DiagonalDown are copied into the
	/// rebuilt border, so an earlier diagonal survives.
	/// </summary>
	private void ApplyOuterBorderPreset(object a, EventArgs b)
	{
		Cell cell = null;
		ComplexBorder border = null;
		ComplexBorderSide left = null;
		ComplexBorderSide right = null;
		ComplexBorderSide top = null;
		ComplexBorderSide bottom = null;

		if (borderPreview.BorderStyle == BorderPattern._a)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			// The cast takes lineStyleIndex as the numeric value of ComplexBorderSideStyle, so
			// index n selects the member whose value is n.
			ComplexBorderSide side = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			border = cell.Border as ComplexBorder;
			// A border of another type, or none, gives null from the as-cast, and the cell gets
			// four equal sides and no diagonal.
			if (border != null)
			{
				// With a diagonal present, the seven-argument constructor keeps it; without one,
				// the single-side constructor suffices because there is nothing to copy.
				if (border.DiagonalUp || border.DiagonalDown)
				{
					cell.Border = new ComplexBorder(side, side, side, side, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
					return;
				}
				else
				{
					cell.Border = new ComplexBorder(side);
				}
			}
			else
			{
				cell.Border = new ComplexBorder(side);
			}
			return;
		}
		else if (borderPreview.BorderStyle == BorderPattern._b)
		{
			// _b pairs (2,2) above (4,2) in column 2. The upper cell gets left, top and right, and
			// its bottom, the shared edge, is kept from the existing border or set to None when
			// there is none.
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			top = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
			// The lower cell gets left, right and bottom, while its top is always set to None,
			// even over an existing side, so the shared edge lives only on the upper cell's
			// bottom.
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}
		else if (borderPreview.BorderStyle == BorderPattern._c)
		{
			// _c pairs (2,2) left of (2,4) in row 2: the left cell keeps its right side, the
			// shared edge, and gets the other three.
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			top = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				right = border.Right;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			// The right cell's left side is always None, leaving the shared edge on (2,2)'s right
			// side.
			cell = SpreadView.ActiveSheet.Cells[2, 4];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			top = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}
		else if (borderPreview.BorderStyle == BorderPattern._d)
		{
			// _d covers four cells; (2,2) gets left and top and keeps right and bottom, which are
			// the inner edges the inner preset writes.
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			top = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				right = border.Right;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			// (2,4) gets top and right, has its left forced to None, and keeps its bottom.
			cell = SpreadView.ActiveSheet.Cells[2, 4];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			top = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			// (4,2) gets left and bottom, has its top forced to None, and keeps its right.
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				right = border.Right;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
			
			// (4,4) gets right and bottom; its left and top are always None because (2,4)'s bottom
			// and (4,2)'s right carry those edges.
			cell = SpreadView.ActiveSheet.Cells[4, 4];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			if (border == null)
			{
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}

	}

	/// <summary>
	/// Draws the lines between the pattern's cells, writing each shared edge on the upper or left
	/// cell and setting the neighbour's facing side to None. Sides the outer preset draws are
	/// copied from the existing border, so the two presets do not undo each other. There is no _a
	/// branch, so nothing changes for that pattern.
	/// </summary>
	private void ApplyInnerBorderPreset(object a, EventArgs b)
	{
		Cell cell = null;
		ComplexBorder border = null;
		ComplexBorderSide left = null;
		ComplexBorderSide right = null;
		ComplexBorderSide top = null;
		ComplexBorderSide bottom = null;

		if (borderPreview.BorderStyle == BorderPattern._b)
		{
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			// Only the bottom of (2,2) takes the chosen style; left, top and right come from the
			// existing border, or None when the cell has no ComplexBorder.
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			if (border == null)
			{
				left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				left = border.Left;
				top = border.Top;
				right = border.Right;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			border = cell.Border as ComplexBorder;
			// (4,2)'s top is set to None even when it had a side, so the line exists once, as
			// (2,2)'s bottom.
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			if (border == null)
			{
				left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				left = border.Left;
				right = border.Right;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}
		else if (borderPreview.BorderStyle == BorderPattern._c)
		{
			// In _c the shared edge is (2,2)'s right side; (2,4)'s facing left side is set to None
			// below.
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			if (border == null)
			{
				left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				left = border.Left;
				top = border.Top;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			cell = SpreadView.ActiveSheet.Cells[2, 4];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			if (border == null)
			{
				top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				top = border.Top;
				right = border.Right;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}
		else if (borderPreview.BorderStyle == BorderPattern._d)
		{
			// In _d, (2,2) takes both its bottom and right; each of the other three cells takes at
			// most one inner side and clears the sides facing the lines already drawn.
			cell = SpreadView.ActiveSheet.Cells[2, 2];
			border = cell.Border as ComplexBorder;
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				left = border.Left;
				top = border.Top;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
			
			// (2,4) draws the edge down to (4,4) as its bottom and clears its left, which faces
			// (2,2)'s right.
			cell = SpreadView.ActiveSheet.Cells[2, 4];
			border = cell.Border as ComplexBorder;
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				top = border.Top;
				right = border.Right;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			// (4,2) draws the edge across to (4,4) as its right and clears its top, which faces
			// (2,2)'s bottom.
			cell = SpreadView.ActiveSheet.Cells[4, 2];
			border = cell.Border as ComplexBorder;
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			right = new ComplexBorderSide((ComplexBorderSideStyle)(short)lineStyleIndex, colorSwatch.BackColor);

			if (border == null)
			{
				left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				left = border.Left;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}

			// (4,4) takes no inner side: its top and left face (2,4)'s bottom and (4,2)'s right,
			// so both are set to None and only right and bottom are kept.
			cell = SpreadView.ActiveSheet.Cells[4, 4];
			border = cell.Border as ComplexBorder;
			top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
			if (border == null)
			{
				right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
				cell.Border = new ComplexBorder(left, top, right, bottom);
			}
			else
			{
				right = border.Right;
				bottom = border.Bottom;
				cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
			}
		}
	}
}
