/*
 * Inline box standing for a table row or column; it draws nothing and keeps the size its table
 * gives it through ApplyRowHeight. Its fields hold widths, offsets, span size, border values and a
 * baseline offset that table layout stores, and TableCellBox.Draw reads TopBorderValue and
 * BottomBorderValue from it. Built from an element, it takes its decoration from the resolved
 * style with all margins set to zero.
 */
using GrapeCity.QuaveRen.FormattedText.Layout;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class TableRowBox : LayoutBox
	{
		BoxDecoration borders = BoxDecoration.Empty;
		IList<LayoutBox> cells;
		float fixedWidth;
		float autoWidth;
		float columnWidth;
		int cellOffset;
		private float spanSize;
		private float topBorder;
		private float bottomBorder;
		private bool isLastRow;
		private float baselineOffset;

		public TableRowBox(StyledElement element, ContainerBox container, RenderContext2 context) : base(ContentRange2.Create(element), container, BoxType.Inline, context)
		{
			if (null != element)
			{
				var s = StyleResolver.ResolveStyle(element, PseudoSelectors.None);
				if (null != s)
				{
					borders = new BoxDecoration(s, this);
					// Replaces the margins with a four-value zero array, so rows and columns add
					// no margin.
					borders.Margins = new float[4];
				}
			}
		}
		public TableRowBox(ContainerBox container, RenderContext2 context) : base(null, container, BoxType.Inline, context)
		{
		}
		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
		}

		/// <summary>A row or column keeps the size its table gives it (ApplyRowHeight).</summary>
		protected override SizeF MeasureContent(SizeF maxSize) => Size;

		internal BoxDecoration Borders => borders;

		/// <summary>
		/// Created on first access, so callers always get a list.
		/// </summary>
		internal IList<LayoutBox> Cells => cells ?? (cells = new List<LayoutBox>());

		/// <summary>
		/// Adds up the RowSpan of each cell in order and returns the first cell whose running total
		/// passes the index. Example: spans 1 and 2 give index 0 to the first cell, indices 1 and 2
		/// to the second, and null for 3.
		/// </summary>
		internal TableCellBox CellAt(int index)
		{
			var right = 0;
			foreach (TableCellBox item in Cells)
			{
				right += item.RowSpan;
				if (index < right)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Returns -1 without an element, for auto or for no width; a percentage resolves against
		/// the container's ChildSize width.
		/// </summary>
		internal float RowWidth
		{
			get
			{
				if (null == Content || null == Content.Element)
					return -1;
				/*
				 * get width from Element
				 */
				var wspcv = ComputedStyle().GetPropertyCssValue("width");
				if (null != wspcv)
				{
					if (((CssPrimitiveValue)wspcv).PrimitiveType == CssPrimitiveType.Percentage)
					{
						var width = -1f;
						width = (float)(Container.ChildSize.Width * ((CssPrimitiveValue)wspcv).GetFloatValue(CssPrimitiveType.Percentage));
						width /= 100;
						return width;
					}
					else if ("auto".Equals(wspcv.CssText, System.StringComparison.InvariantCultureIgnoreCase))
					{
						return -1f;
					}
					else
					{
						return ((CssPrimitiveValue)wspcv).vfo();
					}
				}
				return -1f;
			}
		}

		internal float FixedWidth { get => fixedWidth; set => fixedWidth = value; }
		internal float AutoWidthValue { get => autoWidth; set => autoWidth = value; }
		internal float ColumnWidthValue { get => columnWidth; set => columnWidth = value; }
		internal int CellOffsetValue { get => cellOffset; set => cellOffset = value; }

		/// <summary>
		/// Reports the stored fixed width rather than measuring content.
		/// </summary>
		public override float MinimumContentWidth => fixedWidth;

		internal float SpanSizeValue { get => spanSize; set => spanSize = value; }
		internal float TopBorderValue { get => topBorder; set => topBorder = value; }
		internal float BottomBorderValue { get => bottomBorder; set => bottomBorder = value; }

		/// <summary>
		/// Width comes from ColumnWidthValue, which must be set before this call.
		/// </summary>
		internal void ApplyRowHeight(float height)
		{
			SetSize(new SizeF(ColumnWidthValue, height));
		}

		internal bool IsLastRowValue { get => isLastRow; set => isLastRow = value; }

		internal float BaselineOffsetValue { get => baselineOffset; set => baselineOffset = value; }
	}
}
