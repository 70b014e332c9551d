internal partial class BorderEditorForm : global::System.Windows.Forms.Form
{
	private void ApplyPrimaryBorders(object sender, global::System.EventArgs e)
	{
		global::FarPoint.Win.Spread.Cell cell = null;
		global::FarPoint.Win.ComplexBorder complexBorder = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide2 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide3 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide4 = null;
		complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide((global::FarPoint.Win.ComplexBorderSideStyle)this.borderStyle, this.borderColor);
		if (this.borderPreview.BorderStyle == BorderPattern._c)
		{
			cell = this.SpreadView.ActiveSheet.Cells[2, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[2, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
				return;
			}
			complexBorderSide3 = complexBorder.Top;
			complexBorderSide2 = complexBorder.Right;
			complexBorderSide4 = complexBorder.Bottom;
			cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
		}
		else
		{
			if (this.borderPreview.BorderStyle != BorderPattern._d)
			{
				return;
			}
			cell = this.SpreadView.ActiveSheet.Cells[2, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide4 = complexBorder.Bottom;
				complexBorderSide3 = complexBorder.Top;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[4, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[2, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide2 = complexBorder.Right;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[4, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide2 = complexBorder.Right;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
		}
	}

	private void ApplySecondaryBorders(object sender, global::System.EventArgs e)
	{
		global::FarPoint.Win.Spread.Cell cell = null;
		global::FarPoint.Win.ComplexBorder complexBorder = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide2 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide3 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide4 = null;
		complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide((global::FarPoint.Win.ComplexBorderSideStyle)this.EmphasisStyle, this.innerColor);
		if (this.borderPreview.BorderStyle == 0)
		{
			cell = this.SpreadView.ActiveSheet.Cells[2, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
		}
		else if (this.borderPreview.BorderStyle == BorderPattern._b)
		{
			cell = this.SpreadView.ActiveSheet.Cells[2, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[4, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
		}
		else if (this.borderPreview.BorderStyle == BorderPattern._c)
		{
			cell = this.SpreadView.ActiveSheet.Cells[2, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide4 = complexBorder.Bottom;
				complexBorderSide3 = complexBorder.Top;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
		}
		else
		{
			if (this.borderPreview.BorderStyle != BorderPattern._d)
			{
				return;
			}
			cell = this.SpreadView.ActiveSheet.Cells[2, 4];
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
			cell = this.SpreadView.ActiveSheet.Cells[4, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			if (complexBorder == null)
			{
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4);
			}
			else
			{
				complexBorderSide4 = complexBorder.Bottom;
				cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
			}
		}
	}

	private void ApplyOuterBorders(object sender, global::System.EventArgs e)
	{
		global::FarPoint.Win.Spread.Cell cell = null;
		global::FarPoint.Win.ComplexBorder complexBorder = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide2 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide3 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide4 = null;
		global::FarPoint.Win.ComplexBorderSide complexBorderSide5 = null;
		complexBorderSide5 = new global::FarPoint.Win.ComplexBorderSide((global::FarPoint.Win.ComplexBorderSideStyle)this.NormalStyle, this.diagonalColor);
		cell = this.SpreadView.ActiveSheet.Cells[2, 2];
		complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
		if (complexBorder == null)
		{
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
		}
		else
		{
			complexBorderSide = complexBorder.Left;
			complexBorderSide2 = complexBorder.Right;
			complexBorderSide3 = complexBorder.Top;
			complexBorderSide4 = complexBorder.Bottom;
		}
		cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorderSide5, this.diagonalUp, this.HasChanges);
		if (this.borderPreview.BorderStyle == BorderPattern._b || this.borderPreview.BorderStyle == BorderPattern._d)
		{
			cell = this.SpreadView.ActiveSheet.Cells[4, 2];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide2 = complexBorder.Right;
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
			}
			cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorderSide5, this.diagonalUp, this.HasChanges);
		}
		if (this.borderPreview.BorderStyle == BorderPattern._c || this.borderPreview.BorderStyle == BorderPattern._d)
		{
			cell = this.SpreadView.ActiveSheet.Cells[2, 4];
			complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
			if (complexBorder == null)
			{
				complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
				complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			}
			else
			{
				complexBorderSide = complexBorder.Left;
				complexBorderSide2 = complexBorder.Right;
				complexBorderSide3 = complexBorder.Top;
				complexBorderSide4 = complexBorder.Bottom;
			}
			cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorderSide5, this.diagonalUp, this.HasChanges);
		}
		if (this.borderPreview.BorderStyle != BorderPattern._d)
		{
			return;
		}
		cell = this.SpreadView.ActiveSheet.Cells[4, 4];
		complexBorder = ((cell.Border is global::FarPoint.Win.ComplexBorder) ? ((global::FarPoint.Win.ComplexBorder)cell.Border) : null);
		if (complexBorder == null)
		{
			complexBorderSide = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide2 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide3 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
			complexBorderSide4 = new global::FarPoint.Win.ComplexBorderSide(global::FarPoint.Win.ComplexBorderSideStyle.None, this.colorSwatch.BackColor);
		}
		else
		{
			complexBorderSide = complexBorder.Left;
			complexBorderSide2 = complexBorder.Right;
			complexBorderSide3 = complexBorder.Top;
			complexBorderSide4 = complexBorder.Bottom;
		}
		cell.Border = new global::FarPoint.Win.ComplexBorder(complexBorderSide, complexBorderSide3, complexBorderSide2, complexBorderSide4, complexBorderSide5, this.diagonalUp, this.HasChanges);
	}
}
