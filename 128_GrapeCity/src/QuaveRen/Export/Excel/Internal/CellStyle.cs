/*
 * Collects the formatting for one Excel cell or cell range in public fields, then writes it onto a
 * DDSheet through Commit. Reset fills in the defaults. CommitProperties writes only the fields
 * that differ from those defaults, so a cell keeps whatever it already had for anything left at
 * its default. Commit either merges the range into one cell or styles each cell of the range,
 * drawing borders only on the range's outer edges.
 */
using System.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	using BorderLineStyle = GrapeCity.SpreadBuilder.Style.BorderLineStyle;

	internal class CellStyle
	{
		public Color FillColor;
		public float FontSize;
		public string FontName;
		public bool FontBold;
		public bool FontItalic;
		public FontUnderlineStyles FontUnderlineStyle;
		public Color ForeColor;
		public HorzAlignments Alignment;
		public VertAlignments VertAlignment;
		public short TextAngle;
		public BorderLineStyle BorderTopStyle;
		public Color BorderTopColor;
		public BorderLineStyle BorderLeftStyle;
		public Color BorderLeftColor;
		public BorderLineStyle BorderRightStyle;
		public Color BorderRightColor;
		public BorderLineStyle BorderBottomStyle;
		public Color BorderBottomColor;
		public int celColumn;
		public bool FontStrikeOut;

		public CellStyle()
		{
			Reset();
		}

		/// <summary>
		/// The values set here are the same ones CommitProperties treats as nothing to write. If a
		/// default here changes without the matching check there, that value gets written to every
		/// committed cell.
		/// </summary>
		public void Reset()
		{
			FillColor = Color.Empty;
			FontSize = 10f;
			FontName = "Arial";
			FontBold = false;
			FontItalic = false;
			FontUnderlineStyle = FontUnderlineStyles.None;
			ForeColor = Color.Empty;
			Alignment = HorzAlignments.General;
			VertAlignment = VertAlignments.Bottom;
			TextAngle = 0;
			BorderTopStyle = BorderLineStyle.None;
			BorderTopColor = System.Drawing.Color.Empty;
			BorderLeftStyle = BorderLineStyle.None;
			BorderLeftColor = System.Drawing.Color.Empty;
			BorderRightStyle = BorderLineStyle.None;
			BorderRightColor = System.Drawing.Color.Empty;
			BorderBottomStyle = BorderLineStyle.None;
			BorderBottomColor = System.Drawing.Color.Empty;
			FontStrikeOut = false;			
		}

		/// <summary>
		/// rowSpan and colSpan count the extra rows and columns beyond the first, so 0 and 0 mean a
		/// single cell. When merging is not allowed, the range is styled cell by cell instead. For
		/// rowSpan 1 and colSpan 2 that is 2 by 3 cells: the cell at offset (0,0) gets the top and
		/// left borders, and the one at (1,2) gets the bottom and right.
		/// </summary>
		public void Commit(DDSheet sheet, int row, int column, int rowSpan, int colSpan, bool isMergingAllowed)
		{
			bool isRowColSpanEmpty = rowSpan == 0 && colSpan == 0;

			if (isMergingAllowed || isRowColSpanEmpty) {
				var cell = sheet.Cell(row, column);

				if (!isRowColSpanEmpty) {
					cell.Merge((ushort)rowSpan, (ushort)colSpan);
				}

				CommitProperties(cell, true, true, true, true);

			}
			else {
				int startRow = row;
				int startColumn = column;

				for (int innerRow = 0; innerRow < rowSpan + 1; innerRow++) {
					for (int innerColumn = 0; innerColumn < colSpan + 1; innerColumn++) {
						var cell = sheet.Cell(startRow + innerRow, startColumn + innerColumn);

						var renderTopBorder = (innerRow == 0);
						var renderLeftBorder = (innerColumn == 0);
						var renderRightBorder = (innerColumn == colSpan);
						var renderBottomBorder = (innerRow == rowSpan);

						CommitProperties(cell, renderTopBorder, renderLeftBorder, renderRightBorder, renderBottomBorder);
					}
				}
			}
		}

		private void CommitProperties(DDCell cell, bool renderTopBorder, bool renderLeftBorder, bool renderRightBorder, bool renderBottomBorder)
		{
			if (FillColor != Color.Empty) cell.FillColor = FillColor;
			if (FontSize != 10f) cell.FontSize = FontSize;
			if (FontName != "Arial") cell.FontName = FontName;
			if (FontBold) cell.FontBold = FontBold;
			if (FontItalic) cell.FontItalic = FontItalic;
			if (FontUnderlineStyle != FontUnderlineStyles.None) cell.FontUnderlineStyle = FontUnderlineStyle;
			if (ForeColor != Color.Empty) cell.ForeColor = ForeColor;
			if (FontStrikeOut) cell.FontStrikeOut = FontStrikeOut;

			// text alignment
			if (Alignment != HorzAlignments.General) {
				cell.Alignment = Alignment;
			}
			else {
				// With General alignment, a cell whose value is a double is set to Left, and any
				// other value keeps the sheet's General alignment.
				if (cell.GetValue() is double) {  // is cell numeric?
					cell.Alignment = HorzAlignments.Left;
				}
			}

			if (VertAlignment != VertAlignments.Bottom) cell.VertAlignment = VertAlignment;
			if (TextAngle != 0) cell.TextAngle = TextAngle;

			// borders
			if (BorderTopStyle != BorderLineStyle.None) {
				// A border side is written only when it has a style and the caller's flag marks
				// that side as an outer edge. Its color is written with it, so a color without a
				// style never reaches the cell.
				if (renderTopBorder) {
					cell.BorderTopStyle = BorderTopStyle;
					cell.BorderTopColor = BorderTopColor;
				}

			}

			if (BorderLeftStyle != BorderLineStyle.None) {
				if (renderLeftBorder) {
					cell.BorderLeftStyle = BorderLeftStyle;
					cell.BorderLeftColor = BorderLeftColor;
				}
			}

			if (BorderRightStyle != BorderLineStyle.None) {
				if (renderRightBorder) {
					cell.BorderRightStyle = BorderRightStyle;
					cell.BorderRightColor = BorderRightColor;
				}
			}

			if (BorderBottomStyle != BorderLineStyle.None) {
				if (renderBottomBorder) {
					cell.BorderBottomStyle = BorderBottomStyle;
					cell.BorderBottomColor = BorderBottomColor;
				}
			}
		}
	}
}
