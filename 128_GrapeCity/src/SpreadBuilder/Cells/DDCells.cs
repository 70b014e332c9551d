using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder.Cells
{
	/// <summary>
	/// A fixed snapshot of a rectangular block of cells; setting a property here sets it on each
	/// cell in turn, row by row.
	/// </summary>
	public class DDCells : IEnumerable<DDCell>
	{
		private readonly List<DDCell> _cells = new List<DDCell>();

		internal DDCells(DDSheet sheet, DDCell start, DDCell end)
		{
			// The corners may be given in any order; the block is normalised to min and max first,
			// so both corners are included.
			int minRow = Math.Min(start.Row, end.Row);
			int maxRow = Math.Max(start.Row, end.Row);
			int minCol = Math.Min(start.Column, end.Column);
			int maxCol = Math.Max(start.Column, end.Column);
			
			for (int row = minRow; row <= maxRow; row++)
			{
				for (int col = minCol; col <= maxCol; col++)
				{
					// The cells are gathered once here, so the block keeps the size it had when
					// built.
					_cells.Add(sheet.Cell(row, col));
				}
			}
		}

		#region DDCell Properties

		/// <summary>
		/// Sets the alignment used to display values in each DDCell.
		/// </summary>
		public HorzAlignments Alignment
		{
			set { UpdateProperty("Alignment", value); }
		}

		/// <summary>
		/// Sets the vertical alignment used to display values in each DDCell.
		/// </summary>
		public VertAlignments VertAlignment
		{
			set { UpdateProperty("VertAlignment", value); }
		}

		/// <summary>
		/// Sets the text angle to be applied to all DDCell objects.
		/// </summary>
		public short TextAngle
		{
			set { UpdateProperty("TextAngle", value); }
		}

		/// <summary>
		/// Sets the bottom border style to apply to all of the DDCell objects.
		/// </summary>
		public BorderLineStyle BorderBottomStyle
		{
			set { UpdateProperty("BorderBottomStyle", value); }
		}

		/// <summary>
		/// Sets the diagonal border style to apply to all DDCell objects.
		/// </summary>
		public BorderLineStyle BorderDiagonalStyle
		{
			set { UpdateProperty("BorderDiagonalStyle", value); }
		}

		/// <summary>
		/// Sets the diagonal border display to apply to all DDCell objects.
		/// </summary>
		public BorderDiagonalStyles BorderDiagonalEnum
		{
			set { UpdateProperty("BorderDiagonalEnum", value); }
		}

		/// <summary>
		/// Sets the left border style to apply to all DDCell objects.
		/// </summary>
		public BorderLineStyle BorderLeftStyle
		{
			set { UpdateProperty("BorderLeftStyle", value); }
		}

		/// <summary>
		/// Sets the right border style to apply to all DDCell objects.
		/// </summary>
		public BorderLineStyle BorderRightStyle
		{
			set { UpdateProperty("BorderRightStyle", value); }
		}

		/// <summary>
		/// Sets the top border style to apply to all DDCell objects.
		/// </summary>
		public BorderLineStyle BorderTopStyle
		{
			set { UpdateProperty("BorderTopStyle", value); }
		}

		/// <summary>
		/// Sets  border color to use for bottom borders for each DDCell.
		/// </summary>
		public Color BorderBottomColor
		{
			set { UpdateProperty("BorderBottomColor", value); }
		}

		/// <summary>
		/// Sets  border color to use for diagonal borders for each DDCell.
		/// </summary>
		public Color BorderDiagonalColor
		{
			set { UpdateProperty("BorderDiagonalColor", value); }
		}

		/// <summary>
		/// Sets  border color to use for left borders for each DDCell.
		/// </summary>
		public Color BorderLeftColor
		{
			set { UpdateProperty("BorderLeftColor", value); }
		}

		/// <summary>
		/// Sets  border color to use for right borders for each DDCell.
		/// </summary>
		public Color BorderRightColor
		{
			set { UpdateProperty("BorderRightColor", value); }
		}

		/// <summary>
		/// Sets  border color to use for top borders for each DDCell.
		/// </summary>
		public Color BorderTopColor
		{
			set { UpdateProperty("BorderTopColor", value); }
		}

		/// <summary>
		/// Sets each DDCell's interior fill color.
		/// </summary>
		/// <see cref="ForeColor"/>
		public Color FillColor
		{
			set { UpdateProperty("FillColor", value); }
		}

		/// <summary>
		/// Sets each DDCell's font color.
		/// </summary>
		/// <see cref="FillColor"/>
		public Color ForeColor
		{
			set { UpdateProperty("ForeColor", value); }
		}

		/// <summary>
		/// Sets each DDCell's font name.
		/// </summary>
		/// <remarks>Font name to be applied to each DDCell.</remarks>
		public string FontName
		{
			set { UpdateProperty("FontName", value); }
		}

		/// <summary>
		/// Sets whether to bold text in each DDCell.
		/// </summary>
		/// <remarks>Whether or not to display the values in each DDCell with a bold font weight.</remarks>
		public bool FontBold
		{
			set { UpdateProperty("FontBold", value); }
		}

		/// <summary>
		/// Sets whether to italicize text in each DDCell.
		/// </summary>
		/// <remarks>Whether or not to display the values in each DDCell with an italic font style.</remarks>
		public bool FontItalic
		{
			set { UpdateProperty("FontItalic", value); }
		}

		/// <summary>
		/// Sets strike out font option for each DDCell.
		/// </summary>
		public bool FontStrikeOut
		{
			set { UpdateProperty("FontStrikeOut", value); }
		}

		/// <summary>
		/// Sets the font size for each DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public double FontSize
		{
			set { UpdateProperty("FontSize", value); }
		}

		/// <summary>
		/// Sets the underline style to be used with text in each DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public FontUnderlineStyles FontUnderlineStyle
		{
			set { UpdateProperty("FontUnderlineStyle", value); }
		}
		/// <summary>
		/// Sets the number format to apply to the values in each DDCell.
		/// </summary>
		public string NumberFormat
		{
			set { UpdateProperty("NumberFormat", value); }
		}

		/// <summary>
		/// Whether or not to wrap text to fit cell width and word-wrap.
		/// </summary>
		public bool WrapText
		{
			set { UpdateProperty("WrapText", value); }
		}
		#endregion

		

		/// <summary>
		/// Gets the number of cells in this <c>DDCells</c> collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _cells.Count;
			}
		}

		/// <summary>
		/// Gets the enumerator of cells.
		/// </summary>
		/// <returns>The <c>IEnumerator</c> interface of cells.</returns>
		IEnumerator<DDCell> IEnumerable<DDCell>.GetEnumerator()
		{
			return _cells.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<DDCell>) this).GetEnumerator();
		}

		/// <summary>
		/// Each value is set through the DDCell property of the same name, so the single-cell
		/// validation applies. An exception from one cell stops the loop, leaving earlier cells
		/// already changed.
		/// </summary>
		private void UpdateProperty(string propName, object value)
		{
			if (propName == null) throw new ArgumentNullException("propName");
			foreach (DDCell cell in this)
			{
				// A name that does not match a DDCell property is skipped silently, so a misspelt
				// name makes its setter do nothing.
				PropertyDescriptor pd = TypeDescriptor.GetProperties(cell)[propName];
				if (pd != null)
				{
					pd.SetValue(cell, value);
				}
			}
		}
	}
}
