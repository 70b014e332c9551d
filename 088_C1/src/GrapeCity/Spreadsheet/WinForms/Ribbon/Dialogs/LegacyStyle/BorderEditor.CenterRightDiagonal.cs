/*
 * Updates the small border preview grid on this dialog's spreadsheet when one of three buttons is
 * clicked: the inner vertical line, the right edge or the diagonal. Each handler builds one new
 * ComplexBorderSide from a style value and color kept in form fields. It then reads prvw.Style to
 * pick which of the preview cells (2,2), (4,2), (2,4) and (4,4) take part, and rebuilds each
 * chosen cell's border. A cell whose Border is not a ComplexBorder gets a fresh one whose other
 * sides are None and colored with StyleColor's BackColor. Otherwise its untouched sides are copied
 * into the new border. The side handlers also reset some neighbouring sides to None, such as the
 * left side of column-4 cells and the top side of row-4 cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
	// inside the namespace: GrapeCity.Spreadsheet's own Color would hide the GDI+ one the controls take
	using Color = System.Drawing.Color;
	internal partial class BorderEditor : Form
	{
		/// <summary>
		/// Draws the inner vertical line. The line is stored as the right side of the column-2
		/// cells, and the left side of the column-4 cells is cleared. Only the Row and Range
		/// layouts are handled, so any other style leaves the preview unchanged.
		/// </summary>
		private void btnCenterCol_Click(object sender, EventArgs e)
		{
			Cell bc = null;
			ComplexBorder cb = null;

			ComplexBorderSide l = null, r = null, t = null, b = null;

			// The numeric style field is cast to the enum without any range check. This r is
			// reused for every column-2 cell, until the column-4 code reassigns it.
			r = new ComplexBorderSide((ComplexBorderSideStyle)nVert, clrVert);

			if (prvw.Style == BorderPreviewStyle.Row)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 2];
				// A missing border or one of any other type counts as null here, so nothing from
				// it is carried into the new border.
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					// The constructor takes sides in left, top, right, bottom order, which differs
					// from the order the locals are declared in.
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					l = cb.Left;
					t = cb.Top;
					b = cb.Bottom;
					// The existing Diagonal, DiagonalUp and DiagonalDown values are passed
					// through, so editing a side keeps any diagonal already shown.
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				bc = RalraNo1.ActiveSheet.Cells[2, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				// Clearing the left side of (2,4) leaves the right side of (2,2) as the only
				// border drawn on that shared edge.
				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					// From here on r holds this cell's own right side, not the vertical line built
					// earlier.
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					t = cb.Top;
					r = cb.Right;
					b = cb.Bottom;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				return;
			}

			// Example: with style S, (2,2) and (4,2) get Right = S; (2,4) and (4,4) get Left =
			// None; (4,2) and (4,4) also get Top = None.
			if (prvw.Style == BorderPreviewStyle.Range)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					l = cb.Left;
					b = cb.Bottom;
					t = cb.Top;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				bc = RalraNo1.ActiveSheet.Cells[4, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				// The top side of this lower cell is always reset to None, even when it had its
				// own border before.
				t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					l = cb.Left;
					b = cb.Bottom;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				// This must run after both column-2 cells, because the branch below overwrites r.
				bc = RalraNo1.ActiveSheet.Cells[2, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					t = cb.Top;
					r = cb.Right;
					b = cb.Bottom;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				bc = RalraNo1.ActiveSheet.Cells[4, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				// Both the top and the left sides of the corner cell are reset to None, whether or
				// not it already had a border.
				t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);

					return;
				}

				r = cb.Right;
				b = cb.Bottom;
				bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
			}
		}

		/// <summary>
		/// Sets the outer right edge on the rightmost preview cell or cells of the current layout.
		/// It also clears the left side of column-4 cells and the top side of row-4 cells.
		/// </summary>
		private void btnRight_Click(object sender, EventArgs e)
		{
			Cell bc = null;
			ComplexBorder cb = null;

			ComplexBorderSide l = null, r = null, t = null, b = null;

			r = new ComplexBorderSide((ComplexBorderSideStyle)nRight, clrRight);

			// In Cell layout, only (2,2) exists, so it takes the right edge directly.
			if (prvw.Style == BorderPreviewStyle.Cell)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);

					return;
				}

				l = cb.Left;
				t = cb.Top;
				b = cb.Bottom;
				bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				return;
			}

			// In Column layout, both stacked cells get the same right edge, and the top side of
			// the lower cell is reset.
			if (prvw.Style == BorderPreviewStyle.Column)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					l = cb.Left;
					t = cb.Top;
					b = cb.Bottom;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				bc = RalraNo1.ActiveSheet.Cells[4, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
					return;
				}

				l = cb.Left;
				b = cb.Bottom;
				bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				return;
			}

			if (prvw.Style == BorderPreviewStyle.Row)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				// In Row layout, the edge goes on (2,4) and its left side is cleared, so the inner
				// vertical line stays with (2,2).
				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
					return;
				}

				b = cb.Bottom;
				t = cb.Top;
				bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				return;
			}

			if (prvw.Style == BorderPreviewStyle.Range)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 4];
				// This left side is still assigned when (4,4) is built below, so both right-column
				// cells end up with Left = None.
				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
				}
				else
				{
					t = cb.Top;
					b = cb.Bottom;
					bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
				}

				bc = RalraNo1.ActiveSheet.Cells[4, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				// Top is reset for the lower cell, while Bottom is the only side taken from the
				// existing border.
				t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);

				if (cb == null)
				{
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					bc.Border = new ComplexBorder(l, t, r, b);
					return;
				}

				b = cb.Bottom;

				bc.Border = new ComplexBorder(l, t, r, b, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);
			}
		}

		/// <summary>
		/// Applies the diagonal to every preview cell the layout shows. Column 2 always gets it;
		/// (4,2) gets it for Column or Range; (2,4) for Row or Range; (4,4) for Range only. Unlike
		/// the side handlers, it keeps all four sides of each cell.
		/// </summary>
		private void btnDiagonal_Click(object sender, EventArgs e)
		{
			Cell bc = null;
			ComplexBorder cb = null;

			ComplexBorderSide l = null, r = null, t = null, b = null, d = null;

			// One diagonal side object is shared by every cell updated in this call.
			d = new ComplexBorderSide((ComplexBorderSideStyle)nDiagonal, clrDiagonal);

			bc = RalraNo1.ActiveSheet.Cells[2, 2];
			cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

			if (cb == null)
			{
				l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
			}
			else
			{
				l = cb.Left;
				r = cb.Right;
				t = cb.Top;
				b = cb.Bottom;
			}

			// The direction flags come from the dialog fields bDiagonalUp and bDiagonalDown, not
			// from the cell's previous border, so they replace whatever direction was set before.
			bc.Border = new ComplexBorder(l, t, r, b, d, bDiagonalUp, bDiagonalDown);

			// Range matches this test and the two below it, so all four cells are updated in that
			// layout.
			if (prvw.Style == BorderPreviewStyle.Column || prvw.Style == BorderPreviewStyle.Range)
			{
				bc = RalraNo1.ActiveSheet.Cells[4, 2];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				}
				else
				{
					l = cb.Left;
					r = cb.Right;
					t = cb.Top;
					b = cb.Bottom;
				}

				bc.Border = new ComplexBorder(l, t, r, b, d, bDiagonalUp, bDiagonalDown);
			}

			if (prvw.Style == BorderPreviewStyle.Row || prvw.Style == BorderPreviewStyle.Range)
			{
				bc = RalraNo1.ActiveSheet.Cells[2, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				}
				else
				{
					l = cb.Left;
					r = cb.Right;
					t = cb.Top;
					b = cb.Bottom;
				}

				bc.Border = new ComplexBorder(l, t, r, b, d, bDiagonalUp, bDiagonalDown);
			}

			if (prvw.Style == BorderPreviewStyle.Range)
			{
				bc = RalraNo1.ActiveSheet.Cells[4, 4];
				cb = bc.Border is ComplexBorder ? (ComplexBorder)bc.Border : null;

				if (cb == null)
				{
					l = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					r = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					t = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
					b = new ComplexBorderSide(ComplexBorderSideStyle.None, this.StyleColor.BackColor);
				}
				else
				{
					l = cb.Left;
					r = cb.Right;
					t = cb.Top;
					b = cb.Bottom;
				}

				bc.Border = new ComplexBorder(l, t, r, b, d, bDiagonalUp, bDiagonalDown);
			}
		}
	}
}
