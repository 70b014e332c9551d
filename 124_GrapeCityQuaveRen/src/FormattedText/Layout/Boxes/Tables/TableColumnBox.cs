/*
 * Holds the layout data for one table column and draws nothing itself. Its Children are the
 * column's cells in row order, and GetCellByRowIndex walks them by row span. ContentWidth resolves
 * the column element's CSS width into twips, or returns -1 when no width applies. The width
 * limits, fixed width, half-border widths and spanned height are plain settable properties that
 * the table layout code fills in. SetHeight then sizes the box from the Width already stored.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;

	internal class TableColumnBox : Box
	{
		private float _minimumContentWidth;
		private IList<Box> _children;
		/// <summary>
		/// Stays BoxInfo.Empty when there is no element or no style resolves for it.
		/// </summary>
		private BoxInfo _boxInfo = BoxInfo.Empty;

		public TableColumnBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(ContentRange.Create(element), container, BoxType.Inline, context)
		{
			if (element != null)
			{
				ICssStyleDeclaration style = StyleManager.ResolveStyle(element, PseudoSelectors.None, true);
				if (style != null)
				{
					_boxInfo = new BoxInfo(style, this);
					// The column keeps a four-entry margin array of zeros.
					_boxInfo.MarginWidths = new float[4];
				}
			}
		}

		/// <summary>
		/// An anonymous column with no element; its ContentWidth is always -1.
		/// </summary>
		public TableColumnBox(IContainer container, CreateBoxContext context)
			: base(null, container, BoxType.Inline, context)
		{
		}

		public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
		{
		}

		internal BoxInfo BoxInfo
		{
			get
			{
				return _boxInfo;
			}
		}

		public override IList<Box> Children
		{
			get
			{
				if (_children == null)
				{
					_children = new List<Box>();
				}
				return _children;
			}
		}

		/// <summary>
		/// Adds up cell RowSpans until the running total passes index. Example: spans 2 and 1 send
		/// index 0 or 1 to the first cell and index 2 to the second, and index 3 or more gives
		/// null. The foreach casts each child, so Children must hold only TableCellBox objects.
		/// </summary>
		internal TableCellBox GetCellByRowIndex(int index)
		{
			int cellRowStartIndex = 0;
			foreach (TableCellBox cell in Children)
			{
				cellRowStartIndex += cell.RowSpan;
				if (index < cellRowStartIndex)
				{
					return cell;
				}
			}
			return null;
		}

		internal float ContentWidth
		{
			get
			{
				// A result of -1 means the width is unset: there is no element, the value is not
				// primitive, or it is "auto".
				float result = -1;
				if (Content == null || Content.Element == null)
				{
					return result;
				}
				ICssValue widthValue = ComputedStyle().GetPropertyCssValue("width");
				CssPrimitiveValue width = widthValue as CssPrimitiveValue;
				if (width == null)
				{
					return result;
				}
				if (width.PrimitiveType == CssPrimitiveType.Percentage)
				{
					// The percentage is taken of the container's ChildSize width. For example, 25%
					// of 1000 gives 25000, and dividing by 100 gives 250.
					result = (float)(Container.ChildSize.Width * width.GetFloatValue(CssPrimitiveType.Percentage));
					result /= 100;
				}
				else
				{
					if (!string.Equals(widthValue.CssText, "auto", StringComparison.InvariantCultureIgnoreCase))
					{
						result = width.ToTwips();
					}
				}
				return result;
			}
		}
		internal float MinimumWidth { get; set; }
		internal float MaximumWidth { get; set; }
		internal float Width { get; set; }
		internal int Spanned { get; set; }
		public override float MinimumContentWidth
		{
			// Changes only through SetMinimumContentWidth.
			get { return _minimumContentWidth; }
		}

		public override float MaximumContentWidth
		{
			// Mirrors MaximumWidth, which is set from outside.
			get { return MaximumWidth; }
		}

		internal float HeightSpanned { get; set; }

		internal float LeftHalfBorder { get; set; }
		internal float RightHalfBorder { get; set; }

		internal void SetHeight(float height)
		{
			SetSize(new SizeF(Width, height));
		}

		internal void SetMinimumContentWidth(float value)
		{
			_minimumContentWidth = value;
		}

		internal bool HasFixedWidth { get; set; }
		internal float FixedWidth { get; set; }
	}
}
