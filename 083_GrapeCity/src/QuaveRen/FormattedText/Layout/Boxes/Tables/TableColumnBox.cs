/*
 * Holds per-column data for table layout: the cells added to Children, a BoxInfo resolved from the
 * column element's style, and width, span, height and half-border values stored as plain
 * properties for other code to fill and read. It draws nothing. GetCellByRowIndex maps a row index
 * to the cell covering it by summing row spans, and ContentWidth derives an explicit width from
 * the CSS width the same way the cell does.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// Represents a column in a table layout box. This types of boxes are not returned by the FormattedTextPage.
	/// </summary>
	internal class TableColumnBox : Box
	{
		#region	construction

		public TableColumnBox(CssXmlElement element, IContainer container)
			: base(ContentRange.Create(element), container, BoxType.Inline)
		{
			// Without an element, or when no style is resolved, BoxInfo stays BoxInfo.Empty.
			if (element != null)
			{
				ICssStyleDeclaration style = StyleManager.ResolveStyle(element, PseudoSelectors.None);
				if (style != null)
					_boxInfo = new BoxInfo(style, this);
			}
		}

		public TableColumnBox(IContainer container)
			: base(null, container, BoxType.Inline)
		{
		}
		#endregion

		#region overriden member functions
		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
		}
		#endregion

		#region member functions

		/// <summary>
		/// Row spans accumulate in child order: spans 2, 1 and 3 map rows 0 and 1 to the first
		/// cell, row 2 to the second, rows 3 to 5 to the third, and row 6 or beyond to null. Every
		/// child is cast to TableCellBox.
		/// </summary>
		internal TableCellBox GetCellByRowIndex(int index)
		{
			// it is assumed here that the table is not corrupt and all
			// cells are loaded
			int currentIndex = 0;
			foreach (TableCellBox cell in Children)
			{
				currentIndex += cell.RowSpan;
				if (index < currentIndex)
					return cell;
			}
			return null;
		}
		#endregion

		#region properties


		internal float ContentWidth
		{
			get
			{
				// Returns -1 for a column without an element, with no width value, or with auto; a
				// percentage uses the container's ChildSize width, so 30% of 9000 gives 2700.
				if (Content == null || Content.Element == null)
					return -1;

				float contentWidth = -1;
				ICssValue value = ComputedStyle().GetPropertyCssValue("width");
				if (value != null)
				{
					if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
					{
						contentWidth = (float)(Container.ChildSize.Width *
							((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
						contentWidth /= 100.0f;
					}
					else if (String.Compare(value.CssText, "auto", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
						contentWidth = ((CssPrimitiveValue)value).ToTwips();
				}
				return contentWidth;
			}
		}

		internal BoxInfo BoxInfo
		{
			get { return _boxInfo; }
		}

		internal BoxCollection Children
		{
			get
			{
				// Created on first access and empty until cells are added.
				if (_children == null)
					_children = new BoxCollection();

				return _children;
			}
		}

		/// <summary>
		/// Gets the minimum width of the column = the width of the widest cell in this column.
		/// </summary>
		internal float MinimumWidth
		{
			get { return _minimumWidth; }
			set { _minimumWidth = value; }
		}

		internal float MaximumWidth
		{
			get { return _maximumWidth; }
			set { _maximumWidth = value; }
		}

		internal float Width
		{
			get { return _width; }
			set { _width = value; }
		}

		internal int Spanned
		{
			get { return _spanned; }
			set { _spanned = value; }
		}

		/// <summary>
		/// Returns the value stored through MinimumWidth; nothing is measured here.
		/// </summary>
		public override float MinimumContentWidth
		{
			get { return this._minimumWidth; }
		}

		internal float HeightSpanned
		{
			get { return _heightSpanned; }
			set { _heightSpanned = value; }
		}

		/// <summary>
		/// Read by TableCellBox.Draw to place collapsed borders at the column's left and right
		/// edges.
		/// </summary>
		internal float LeftHalfBorder
		{
			get { return _leftHalfBorder; }
			set { _leftHalfBorder = value; }
		}

		internal float RightHalfBorder
		{
			get { return _rightHalfBorder; }
			set { _rightHalfBorder = value; }
		}
		#endregion

		#region internal member functions

		/// <summary>
		/// Keeps the current Width and replaces only the height.
		/// </summary>
		internal void SetHeight(float height)
		{
			SetSize(new SizeF(this.Width, height));
		}
		#endregion

		#region	internal_properties
		internal bool HasFixedWidth
		{
			get { return _hasFixedWidth; }
			set { _hasFixedWidth = value; }
		}

		internal float FixedWidth
		{
			get { return _fixedWidth; }
			set { _fixedWidth = value; }
		}
		#endregion
		private BoxCollection _children;
		private float _minimumWidth;
		private float _maximumWidth;
		private float _width;
		private int _spanned;
		private BoxInfo _boxInfo = BoxInfo.Empty;
		private float _heightSpanned;
		private float _leftHalfBorder;
		private float _rightHalfBorder;
		private bool _hasFixedWidth;
		private float _fixedWidth;
	}
}
