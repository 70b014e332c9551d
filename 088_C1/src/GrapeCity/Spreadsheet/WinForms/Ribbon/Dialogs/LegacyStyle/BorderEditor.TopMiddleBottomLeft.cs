/*
 * Rebuilds the borders of preview cells on the dialog's sheet when the top, middle-row, bottom or
 * left border button is clicked. Each handler turns the dialog's stored style and colour for that
 * edge into one ComplexBorderSide. Then, according to prvw.Style, it writes that side into one or
 * more of the cells at rows and columns 2 and 4 of RalraNo1's active sheet. For each cell it
 * touches, it assembles a new ComplexBorder: sides and diagonals of an existing ComplexBorder are
 * carried over, and a missing or non-complex border is replaced with sides of style None in
 * StyleColor.BackColor. Touched cells in column 4 always have their left side reset to None, and
 * those in row 4 their top side.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
	// inside the namespace: GrapeCity.Spreadsheet's own Color would hide the GDI+ one the controls take
	using Color = System.Drawing.Color;
	internal partial class BorderEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// this event is called when clicking the top border button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnTop_Click(object sender, System.EventArgs e)
		{
			// The top side is built once from nTop and clrTop and never reassigned. The other
			// three sides are refilled for each cell, either from that cell's old border or as
			// None.
			FarPoint.Win.Spread.Cell newCellT = null;
			FarPoint.Win.ComplexBorder oldbbrderT = null;
			FarPoint.Win.ComplexBorderSide LeftborderT = null;
			FarPoint.Win.ComplexBorderSide BottomborderT = null;
			FarPoint.Win.ComplexBorderSide RightborderT = null;
			FarPoint.Win.ComplexBorderSide TopborderT = null;
			// This one TopborderT instance is passed to every border built below, so in Row or
			// Range both [2,2] and [2,4] receive the very same side object.
			TopborderT = new FarPoint.Win.ComplexBorderSide((FarPoint.Win.ComplexBorderSideStyle)(short)this.nTop, this.clrTop);
			// For cell
			if (prvw.Style == BorderPreviewStyle.Cell || prvw.Style == BorderPreviewStyle.Column)
			{
				// Cell and Column previews write the top edge only into [2,2]. The method returns
				// after this cell, so [2,4] is left as it was in these two styles.
				newCellT = RalraNo1.ActiveSheet.Cells[2, 2];
				// A border that is null, or of any type other than ComplexBorder, counts as
				// absent, so whatever it drew is replaced rather than merged.
				oldbbrderT = (newCellT.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellT.Border : null;
				if (oldbbrderT == null)
				{
					// With no previous complex border, the other three sides start as style None
					// in the background colour. The four-argument constructor passes no diagonal
					// settings.
					LeftborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT);
					return;
				}
				// The existing left, bottom and right sides are kept. The seven-argument
				// constructor below also passes Diagonal, DiagonalUp and DiagonalDown through, so
				// they survive the border being replaced.
				LeftborderT = oldbbrderT.Left;
				BottomborderT = oldbbrderT.Bottom;
				RightborderT = oldbbrderT.Right;
				newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT, oldbbrderT.Diagonal, oldbbrderT.DiagonalUp, oldbbrderT.DiagonalDown);
				return;
			}
			// Any style other than the four checked here matches neither branch, and the click
			// changes nothing.
			if (prvw.Style == BorderPreviewStyle.Row || prvw.Style == BorderPreviewStyle.Range)
			{
				// Row and Range write the top edge into both [2,2] and [2,4]. Unlike the Cell
				// branch, neither path for [2,2] returns, so control falls through to the second
				// cell.
				newCellT = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderT = (newCellT.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellT.Border : null;
				if (oldbbrderT == null)
				{
					LeftborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT);
				}
				else
				{
					LeftborderT = oldbbrderT.Left;
					BottomborderT = oldbbrderT.Bottom;
					RightborderT = oldbbrderT.Right;
					newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT, oldbbrderT.Diagonal, oldbbrderT.DiagonalUp, oldbbrderT.DiagonalDown);
				}
				// The same locals are reused for the second cell, so every side of [2,4] is
				// reassigned below. Only TopborderT carries over from the first cell.
				newCellT = RalraNo1.ActiveSheet.Cells[2, 4];
				oldbbrderT = (newCellT.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellT.Border : null;
				// The left side of [2,4] is set to None in both paths, so any left side it had
				// before is dropped whenever Top is clicked in Row or Range.
				LeftborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderT == null)
				{
					RightborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderT = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT);
					return;
				}
				RightborderT = oldbbrderT.Right;
				BottomborderT = oldbbrderT.Bottom;
				// Example: with Range, if [2,4] already holds a complex border with a left side,
				// clicking Top gives it left None, top the chosen side, and its old right, bottom
				// and diagonals.
				newCellT.Border = new FarPoint.Win.ComplexBorder(LeftborderT, TopborderT, RightborderT, BottomborderT, oldbbrderT.Diagonal, oldbbrderT.DiagonalUp, oldbbrderT.DiagonalDown);
			}
		}

		/// <summary>
		/// this event is called when clicking the middle row border button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnMiddleRow_Click(object sender, System.EventArgs e)
		{
			// The horizontal style and colour become a bottom side, so the middle line is written
			// as the bottom of the upper cells. For Cell or Row previews neither branch below
			// matches, and nothing changes.
			FarPoint.Win.Spread.Cell newCellM = null;
			FarPoint.Win.ComplexBorder oldbbrderM = null;
			FarPoint.Win.ComplexBorderSide LeftborderM = null;
			FarPoint.Win.ComplexBorderSide TopborderM = null;
			FarPoint.Win.ComplexBorderSide RightborderM = null;
			FarPoint.Win.ComplexBorderSide BottomborderM = null;
			// Casting through short to ComplexBorderSideStyle turns the stored nHorz value into
			// the side style; clrHorz supplies the colour.
			BottomborderM = new FarPoint.Win.ComplexBorderSide((FarPoint.Win.ComplexBorderSideStyle)(short)this.nHorz, this.clrHorz);
			if (prvw.Style == BorderPreviewStyle.Column)
			{
				// For Column, the upper cell [2,2] takes the new bottom and keeps its own left,
				// top and right when it already has a complex border.
				newCellM = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				if (oldbbrderM == null)
				{
					LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
				}
				else
				{
					LeftborderM = oldbbrderM.Left;
					TopborderM = oldbbrderM.Top;
					RightborderM = oldbbrderM.Right;
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
				}
				// In the lower cell [4,2] the top is forced to None in both paths. With no old
				// complex border, BottomborderM is overwritten with None too, so the horizontal
				// side is not copied to this cell.
				newCellM = RalraNo1.ActiveSheet.Cells[4, 2];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderM == null)
				{
					LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
					return;
				}
				// With an old complex border, the lower cell keeps its own left, right and bottom;
				// only its top is cleared.
				LeftborderM = oldbbrderM.Left;
				RightborderM = oldbbrderM.Right;
				BottomborderM = oldbbrderM.Bottom;
				newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
				return;
			}
			// Range touches all four corner cells: [2,2] and [2,4] take the line as their bottom,
			// while [4,2] and [4,4] lose their top side.
			if (prvw.Style == BorderPreviewStyle.Range)
			{
				newCellM = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				if (oldbbrderM == null)
				{
					LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
				}
				else
				{
					LeftborderM = oldbbrderM.Left;
					RightborderM = oldbbrderM.Right;
					TopborderM = oldbbrderM.Top;
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
				}
				// BottomborderM still holds the chosen horizontal side here, so [2,4] also
				// receives it. Its left side is reset to None, and its top and right come from the
				// old border or are None.
				newCellM = RalraNo1.ActiveSheet.Cells[2, 4];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderM == null)
				{
					TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
				}
				else
				{
					TopborderM = oldbbrderM.Top;
					RightborderM = oldbbrderM.Right;
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
				}
				// From here on BottomborderM is reassigned, to None or to [4,2]'s old bottom. The
				// cell order therefore matters: processing [4,2] before [2,4] would hand [2,4] the
				// wrong bottom.
				newCellM = RalraNo1.ActiveSheet.Cells[4, 2];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderM == null)
				{
					LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
				}
				else
				{
					LeftborderM = oldbbrderM.Left;
					RightborderM = oldbbrderM.Right;
					BottomborderM = oldbbrderM.Bottom;
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
				}
				// [4,4] has both its top and left reset to None. It keeps only its own right,
				// bottom and diagonals when a complex border exists.
				newCellM = RalraNo1.ActiveSheet.Cells[4, 4];
				oldbbrderM = (newCellM.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellM.Border : null;
				TopborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				LeftborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderM == null)
				{
					RightborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderM = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					// Example: with Range on an empty preview, all four cells end up with None
					// sides except the bottoms of [2,2] and [2,4], which both carry the chosen
					// horizontal side.
					newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM);
					return;
				}
				RightborderM = oldbbrderM.Right;
				BottomborderM = oldbbrderM.Bottom;
				newCellM.Border = new FarPoint.Win.ComplexBorder(LeftborderM, TopborderM, RightborderM, BottomborderM, oldbbrderM.Diagonal, oldbbrderM.DiagonalUp, oldbbrderM.DiagonalDown);
			}
		}

		/// <summary>
		/// this event is called when clicking the bottom border button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnBottom_Click(object sender, System.EventArgs e)
		{
			// The bottom side comes from nBottom and clrBottom. prvw.Style picks which cells take
			// it: [2,2] for Cell, [4,2] for Column, [2,2] and [2,4] for Row, and [4,2] and [4,4]
			// for Range.
			FarPoint.Win.Spread.Cell newCellB = null;
			FarPoint.Win.ComplexBorder oldbbrderB = null;
			FarPoint.Win.ComplexBorderSide LeftborderB = null;
			FarPoint.Win.ComplexBorderSide TopborderB = null;
			FarPoint.Win.ComplexBorderSide BottomborderB = null;
			FarPoint.Win.ComplexBorderSide RightborderB = null;
			BottomborderB = new FarPoint.Win.ComplexBorderSide((FarPoint.Win.ComplexBorderSideStyle)(short)this.nBottom, this.clrBottom);
			if (prvw.Style == BorderPreviewStyle.Cell)
			{
				// For Cell, only [2,2] takes the new bottom; its other sides and diagonals are
				// kept when a complex border exists, and the method then returns.
				newCellB = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				if (oldbbrderB == null)
				{
					LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					TopborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
					return;
				}
				LeftborderB = oldbbrderB.Left;
				TopborderB = oldbbrderB.Top;
				RightborderB = oldbbrderB.Right;
				newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
				return;
			}
			if (prvw.Style == BorderPreviewStyle.Column)
			{
				// For Column, the lower cell [4,2] forms the bottom edge. Its top is cleared in
				// both paths, and its left and right are kept or set to None.
				newCellB = RalraNo1.ActiveSheet.Cells[4, 2];
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				TopborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderB == null)
				{
					LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
					return;
				}
				LeftborderB = oldbbrderB.Left;
				RightborderB = oldbbrderB.Right;
				newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
				return;
			}
			if (prvw.Style == BorderPreviewStyle.Row)
			{
				// For Row, [2,2] keeps its left, top and right while taking the new bottom, then
				// control continues to [2,4].
				newCellB = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				if (oldbbrderB == null)
				{
					LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					TopborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
				}
				else
				{
					LeftborderB = oldbbrderB.Left;
					TopborderB = oldbbrderB.Top;
					RightborderB = oldbbrderB.Right;
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
				}
				newCellB = RalraNo1.ActiveSheet.Cells[2, 4];
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				// [2,4] loses its left side. Without an old complex border its top and right
				// become None as well; with one, both are kept.
				LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderB == null)
				{
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					TopborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
					return;
				}
				RightborderB = oldbbrderB.Right;
				TopborderB = oldbbrderB.Top;
				newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
				return;
			}
			if (prvw.Style == BorderPreviewStyle.Range)
			{
				// TopborderB is set to None before either cell is read and is never reassigned in
				// this branch, so both [4,2] and [4,4] end with no top side.
				newCellB = RalraNo1.ActiveSheet.Cells[4, 2];
				TopborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				// A null or non-complex border on [4,2] leads to left and right None; otherwise
				// its old left, right and diagonals are reused.
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				if (oldbbrderB == null)
				{
					LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
				}
				else
				{
					LeftborderB = oldbbrderB.Left;
					RightborderB = oldbbrderB.Right;
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
				}
				// [4,4] also has its left reset to None, so only its right (and diagonals) can
				// come from an old complex border.
				newCellB = RalraNo1.ActiveSheet.Cells[4, 4];
				oldbbrderB = (newCellB.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellB.Border : null;
				LeftborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderB == null)
				{
					RightborderB = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB);
					return;
				}
				RightborderB = oldbbrderB.Right;
				newCellB.Border = new FarPoint.Win.ComplexBorder(LeftborderB, TopborderB, RightborderB, BottomborderB, oldbbrderB.Diagonal, oldbbrderB.DiagonalUp, oldbbrderB.DiagonalDown);
			}
		}

		/// <summary>
		/// this event is called when clicking the left border button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnLeft_Click(object sender, System.EventArgs e)
		{
			// The left side from nLeft and clrLeft goes to [2,2] for Cell and Row, and to [2,2]
			// and [4,2] for Column and Range. Column 4 cells are never touched by this handler.
			FarPoint.Win.Spread.Cell newCellL = null;
			FarPoint.Win.ComplexBorder oldbbrderL = null;
			FarPoint.Win.ComplexBorderSide BottomborderL = null;
			FarPoint.Win.ComplexBorderSide LeftborderL = null;
			FarPoint.Win.ComplexBorderSide TopborderL = null;
			FarPoint.Win.ComplexBorderSide RightborderL = null;
			LeftborderL = new FarPoint.Win.ComplexBorderSide((FarPoint.Win.ComplexBorderSideStyle)(short)this.nLeft, this.clrLeft);
			if (prvw.Style == BorderPreviewStyle.Cell || prvw.Style == BorderPreviewStyle.Row)
			{
				// For Cell and Row, only [2,2] changes: its old top, bottom, right and diagonals
				// are kept when present, and the method returns.
				newCellL = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderL = (newCellL.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellL.Border : null;
				if (oldbbrderL == null)
				{
					TopborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL);
					return;
				}
				TopborderL = oldbbrderL.Top;
				BottomborderL = oldbbrderL.Bottom;
				RightborderL = oldbbrderL.Right;
				newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL, oldbbrderL.Diagonal, oldbbrderL.DiagonalUp, oldbbrderL.DiagonalDown);
				return;
			}
			if (prvw.Style == BorderPreviewStyle.Column || prvw.Style == BorderPreviewStyle.Range)
			{
				// For Column and Range, [2,2] is updated without returning, so control falls
				// through to the lower cell [4,2].
				newCellL = RalraNo1.ActiveSheet.Cells[2, 2];
				oldbbrderL = (newCellL.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellL.Border : null;
				if (oldbbrderL == null)
				{
					TopborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					RightborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL);
				}
				else
				{
					TopborderL = oldbbrderL.Top;
					BottomborderL = oldbbrderL.Bottom;
					RightborderL = oldbbrderL.Right;
					newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL, oldbbrderL.Diagonal, oldbbrderL.DiagonalUp, oldbbrderL.DiagonalDown);
				}
				// [4,2] receives the same left side instance. Its top is reset to None in both
				// paths, and its right and bottom come from the old complex border when present,
				// or are None otherwise.
				newCellL = RalraNo1.ActiveSheet.Cells[4, 2];
				oldbbrderL = (newCellL.Border is FarPoint.Win.ComplexBorder) ? (FarPoint.Win.ComplexBorder)newCellL.Border : null;
				TopborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
				if (oldbbrderL == null)
				{
					RightborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					BottomborderL = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, StyleColor.BackColor);
					newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL);
					return;
				}
				RightborderL = oldbbrderL.Right;
				BottomborderL = oldbbrderL.Bottom;
				// Example: with Column on a preview whose [4,2] already has a complex border with
				// a top side, clicking Left gives it the chosen left, top None, and its old right,
				// bottom and diagonals.
				newCellL.Border = new FarPoint.Win.ComplexBorder(LeftborderL, TopborderL, RightborderL, BottomborderL, oldbbrderL.Diagonal, oldbbrderL.DiagonalUp, oldbbrderL.DiagonalDown);
			}
		}
	}
}
