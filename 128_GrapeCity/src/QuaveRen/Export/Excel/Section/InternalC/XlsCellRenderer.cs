/*
 * Gathers the page items that fall into one spreadsheet cell range, together with a style, a
 * border and row and column spans, and then writes them to a sheet. Render first lets each child
 * set its style on this renderer and write its own content. It then turns the accumulated border
 * and style into formatting on a reusable CellRange, which it commits with the spans. Reset
 * empties the state so one instance can serve cell after cell.
 */
using System;
using System.Security.Permissions;
using System.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Style;
using DataDynamics.QuaveRen.Export.InternalC;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
	internal class XlsCellRenderer
	{
		/// <summary>
		/// Clears every field Render reads except the CellRange, which Render resets itself. The
		/// children collection is emptied rather than replaced.
		/// </summary>
		public void Reset()
		{
			if (this.children != null)
				this.children.Clear();
			this.style = PageItemStyle.Empty;
			this.colSpanCount = 0;
			this.rowSpanCount = 0;
			this.width = 0;
			this.height = 0;
			this.text = string.Empty;
			this.border = null;
			ForceMergeCell = false;
		}

		private string text = string.Empty;
		private PageItemStyle style;
		/// <summary>
		/// The spans are added to the starting row and column, so 0 means a single cell. Width and
		/// height are only stored here.
		/// </summary>
		private int colSpanCount, rowSpanCount, width, height;
		private PageItemCollection children;
		private GrapeCity.QuaveRen.Border border;
		private CellRange cell;
		/// <summary>
		/// Children can set this flag in RenderStyle. When set, Commit merges even if merging is
		/// otherwise not allowed.
		/// </summary>
		internal bool ForceMergeCell;

		public int Render(DDSheet sheet, int xlRow, int xlColumn, bool isMergingAllowed)
		{
			// The CellRange is created on first use and reset on later calls instead of being
			// reallocated.
			if (this.cell == null)
				this.cell = new CellRange();
			else
				this.cell.Reset();

			// Process Children
			if (children != null && children.Count > 0)
			{
				// Each child's RenderStyle runs before its Render, and later children overwrite
				// what earlier ones set. The style left after the last child is what the
				// formatting block below applies.
				for (int i = 0; i < children.Count; i++)
				{
					PageItem item = children[i];
					item.RenderStyle(this);

					// The end row and column are the start plus the span. For example, start
					// column 3 with ColSpanCount 2 ends at 5.
					item.Render(sheet, xlRow, xlColumn, xlRow + this.RowSpanCount - 0, xlColumn + ColSpanCount - 0, isMergingAllowed);
				}
			}

			// Process Style
			ArBorderToExcelBorder(cell);

			// With an empty style only the border, if any, reaches the cell.
			if (style.HasStyle)
			{
				if (!style.BackStyleTransparent)
					cell.FillColor = style.BackColor;

				GrapeCity.QuaveRen.Document.Drawing.Font f = style.Font;
				if (f != null)
				{
					// A size of 10 points and the font name Arial are left unset. Only values that
					// differ from them are written.
					if (f.SizeInPoints != 10f)
						cell.FontSize = f.SizeInPoints;

					string fn = f.Name;
					if (fn != "Arial")
						cell.FontName = fn;

					if (f.Bold)
						cell.FontBold = true;

					if (f.Italic)
						cell.FontItalic = true;

					if (f.Underline)
						cell.FontUnderlineStyle = FontUnderlineStyles.XlUnderlineStyleSingle;

					if (f.Strikeout)
						cell.FontStrikeOut = true;
				}

				Color c = style.ForeColor;
				// Only fully opaque black is skipped. Any other colour, including a transparent
				// one, is written.
				if (c.R != 0 ||
					c.G != 0 ||
					c.B != 0 ||
					255 != c.A)
					cell.ForeColor = style.ForeColor;

				if (style.TextAngle != 0)
					cell.TextAngle = XlsExportTools.ConvertToExcelAngle(style.TextAngle);

				// ref bug #11820 - if cell merging is done manually for columns, don't apply alignment.
				if (isMergingAllowed || ColSpanCount == 0)
				{
					switch (style.TextAlignment)
					{
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Center:
							cell.Alignment = HorzAlignments.XlHAlignCenter;
							break;
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Justified:
							cell.Alignment = HorzAlignments.XlHAlignJustify;
							break;
						// Left alignment is written only for rotated text. Unrotated left text
						// keeps the alignment unset.
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Left:
							// excel bug workaround #12196 #12201
							if (cell.TextAngle != 0)
								cell.Alignment = HorzAlignments.XlHAlignLeft;
							break;
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Right:
							cell.Alignment = HorzAlignments.XlHAlignRight;
							break;
						default:
							break;
					}
				}
				else
				{
					// When columns are spanned but merging is not allowed, alignment is forced to
					// left whatever the style says.
					cell.Alignment = HorzAlignments.XlHAlignLeft;
				}

				switch (style.VerticalTextAlignment)
				{
					case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Bottom:
						// Bottom is set explicitly only for rotated text, yet unlisted values fall
						// to the default branch, which does set bottom.
						if (cell.TextAngle != 0)
							cell.VertAlignment = VertAlignments.XlVAlignBottom;
						break;
					case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Center:
						cell.VertAlignment = VertAlignments.XlVAlignCenter;
						break;
					case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top:
						cell.VertAlignment = VertAlignments.XlVAlignTop;
						break;
					default:
						cell.VertAlignment = VertAlignments.XlVAlignBottom;
						break;
				}
			}

			// Process Extants
			cell.Commit(sheet, xlRow, xlColumn, rowSpanCount, colSpanCount, isMergingAllowed || ForceMergeCell);
			// For example, row 5 with RowSpanCount 2 returns 7.
			return (xlRow + rowSpanCount);
		}

		/// <summary>
		/// Created on first access, so Render's null check covers renderers whose children were
		/// never touched.
		/// </summary>
		public PageItemCollection Children
		{
			get
			{
				if (children == null)
					children = new PageItemCollection();
				return children;
			}
		}

		public PageItemStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		public int RowSpanCount
		{
			get { return rowSpanCount; }
			set { rowSpanCount = value; }
		}

		public int ColSpanCount
		{
			get { return colSpanCount; }
			set { colSpanCount = value; }
		}

		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public virtual GrapeCity.QuaveRen.Border Border
		{
			get { return border; }
			set { border = value; }
		}

		private void ArBorderToExcelBorder(CellRange cell)
		{
			// When there is no border the cell's border settings are left untouched, and the null
			// check on cell is not reached.
			if (border == null) return;
			if (cell == null)
				throw new ArgumentNullException("cell");

			GrapeCity.QuaveRen.Border border = this.border;
			cell.BorderTopStyle = ArBorderLineStyleToExcelBorderLineStyle(border.TopStyle);
			cell.BorderTopColor = border.TopColor;
			cell.BorderLeftStyle = ArBorderLineStyleToExcelBorderLineStyle(border.LeftStyle);
			cell.BorderLeftColor = border.LeftColor;
			cell.BorderRightStyle = ArBorderLineStyleToExcelBorderLineStyle(border.RightStyle);
			cell.BorderRightColor = border.RightColor;
			cell.BorderBottomStyle = ArBorderLineStyleToExcelBorderLineStyle(border.BottomStyle);
			cell.BorderBottomColor = border.BottomColor;
			// Diagonal borders are not supported
		}

		/// <summary>
		/// Solid, ThickSolid and ExtraThickSolid map to thin, medium and thick. ThickDot and
		/// ThickDouble share the targets of Dot and Double. Any unlisted style becomes medium.
		/// </summary>
		private static BorderLineStyle ArBorderLineStyleToExcelBorderLineStyle(
			GrapeCity.QuaveRen.BorderLineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case GrapeCity.QuaveRen.BorderLineStyle.Dash:
					return BorderLineStyle.BorderDash;
				case GrapeCity.QuaveRen.BorderLineStyle.DashDot:
					return BorderLineStyle.BorderDashDot;
				case GrapeCity.QuaveRen.BorderLineStyle.DashDotDot:
					return BorderLineStyle.BorderDashDotDot;
				case GrapeCity.QuaveRen.BorderLineStyle.Dot:
					return BorderLineStyle.BorderDot;
				case GrapeCity.QuaveRen.BorderLineStyle.Double:
					return BorderLineStyle.BorderDouble;
				case GrapeCity.QuaveRen.BorderLineStyle.None:
					return BorderLineStyle.BorderNone;
				case GrapeCity.QuaveRen.BorderLineStyle.Solid:
					return BorderLineStyle.BorderThin;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickSolid:
					return BorderLineStyle.BorderMedium;
				case GrapeCity.QuaveRen.BorderLineStyle.ExtraThickSolid:
					return BorderLineStyle.BorderThick;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickDash:
					return BorderLineStyle.BorderMediumDashed;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickDashDot:
					return BorderLineStyle.BorderMediumDashDot;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickDashDotDot:
					return BorderLineStyle.BorderMediumDashDotDot;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickDot:
					return BorderLineStyle.BorderDot;
				case GrapeCity.QuaveRen.BorderLineStyle.ThickDouble:
					return BorderLineStyle.BorderDouble;
				default:
					return BorderLineStyle.BorderMedium;
			}
		}
	}
}
