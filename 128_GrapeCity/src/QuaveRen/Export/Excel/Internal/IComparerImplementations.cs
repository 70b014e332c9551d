/*
 * Holds the grid model used to place page items on a sheet. LayoutRow and LayoutColumn are bands
 * with a position and an extent that collect page items, and PageLayout groups the row and column
 * lists with the page size, margins and a page break flag. The comparer singletons order rows,
 * columns and items by position, and the item comparers break ties by left edge or by whether
 * overlap is permitted. OriginalBoundsLayoutItem is a background item that renders nothing and
 * carries the source item's bounds beside its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// A band of the sheet described by its start Position and its Width; Right is derived, so a
	/// column at 1.5 with width 0.25 ends at 1.75.
	/// </summary>
	internal class LayoutColumn
	{
		private PageItemCollection _pageItems;

		public LayoutColumn()
		{
			_pageItems = new PageItemCollection();
		}

		public LayoutColumn(float position, float width)
			: this()
		{
			this.Position = position;
			this.Width = width;
		}

		public PageItemCollection PageItems
		{
			get { return _pageItems; }
		}

		public float Position { get; set; }
		public float Width { get; set; }

		public float Right
		{
			get { return this.Position + this.Width; }
		}
	}

	internal class LayoutColumnComparer : IComparer<LayoutColumn>
	{
		private LayoutColumnComparer() { }
		/// <summary>
		/// Returns the sign of the position difference rather than the difference itself, so a
		/// fractional gap such as 0.3 still gives 1. Only exactly equal positions compare as 0.
		/// </summary>
		public int Compare(LayoutColumn x, LayoutColumn y)
		{
			float diff = x.Position - y.Position;

			if (diff < 0)
				return -1;
			else if (diff > 0)
				return 1;
			else
				return 0;
		}

		/// <summary>
		/// The constructor is private, so this shared instance is the only one.
		/// </summary>
		public static readonly LayoutColumnComparer Singleton = new LayoutColumnComparer();
	}
	internal class PageLayout
	{
		/// <summary>
		/// Leaves LayoutRows and LayoutColumns null; they can be set later through their setters,
		/// and AssertIfOnInvalidState skips a null list.
		/// </summary>
		public PageLayout(System.Drawing.SizeF size, GrapeCity.QuaveRen.Document.Section.Margins margins, bool appendPageBreak) :
			this(size, margins, appendPageBreak, null, null)
		{
		}

		public PageLayout(System.Drawing.SizeF size, GrapeCity.QuaveRen.Document.Section.Margins margins, bool appendPageBreak,
			System.Collections.Generic.List<LayoutRow> layoutRows, System.Collections.Generic.List<LayoutColumn> layoutColumns)
		{
			this.LayoutRows = layoutRows;
			this.LayoutColumns = layoutColumns;
			this.Size = size;
			this.Margins = margins;
			this.AppendPageBreak = appendPageBreak;
		}

		/// <summary>
		/// Walks the layout rows and columns in debug builds and stops at the first
		/// one that is not sorted in order of its offset.
		/// </summary>
		[Conditional("DEBUG")]
		public void AssertIfOnInvalidState()
		{
			if (this.LayoutRows != null)
			{
				for (int i = 0; i < this.LayoutRows.Count - 1; i++)
				{
					var previous = this.LayoutRows[i];
					var current = this.LayoutRows[i + 1];

					if (previous.Position > current.Position)
					{
						break;
					}
				}
			}

			if (this.LayoutColumns != null)
			{
				for (int i = 0; i < this.LayoutColumns.Count - 1; i++)
				{
					var previous = this.LayoutColumns[i];
					var current = this.LayoutColumns[i + 1];

					if (previous.Position > current.Position)
					{
						break;
					}
				}
			}
		}

		public System.Collections.Generic.List<LayoutRow> LayoutRows { get; set; }

		public System.Collections.Generic.List<LayoutColumn> LayoutColumns { get; set; }

		public SizeF Size { get; private set; }

		public GrapeCity.QuaveRen.Document.Section.Margins Margins { get; private set; }

		public bool AppendPageBreak { get; private set; }
	}

	internal class LayoutRow
	{
		private PageItemCollection _pageItems;
		/// <summary>
		/// Both dictionaries are created on first write through the private properties. The read
		/// paths check the fields directly, so reading never creates them.
		/// </summary>
		private IDictionary<int, bool> hasRowSpanForColumn;
		private IDictionary<int, ItemStyle> styleInfoForColumn;

		public LayoutRow()
		{
			_pageItems = new PageItemCollection();
		}

		public LayoutRow(float position, float height)
			: this()
		{
			this.Position = position;
			this.Height = height;
		}

		public float Position { get; set; }
		public float Height { get; set; }

		public PageItemCollection PageItems
		{
			get { return _pageItems; }
		}

		IDictionary<int, bool> HasRowSpanForColumn
		{
			get
			{
				if (this.hasRowSpanForColumn == null)
				{
					this.hasRowSpanForColumn = new Dictionary<int, bool>();
				}
				return this.hasRowSpanForColumn;
			}
		}

		IDictionary<int, ItemStyle> StyleInfoForColumn
		{
			get
			{
				if (this.styleInfoForColumn == null)
				{
					this.styleInfoForColumn = new Dictionary<int, ItemStyle>();
				}
				return this.styleInfoForColumn;
			}
		}

		/// <summary>
		/// Returns whether the column has an entry, not its stored value. The two agree because
		/// SetRowSpanForColumn stores only true and removes the entry for false.
		/// </summary>
		public bool GetRowSpanForColumn(int columnIndex)
		{
			bool result;
			if (this.hasRowSpanForColumn != null && this.hasRowSpanForColumn.TryGetValue(columnIndex, out result))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// A row with no page items still counts as filled while any column has its row span flag
		/// set.
		/// </summary>
		public bool IsRowEmpty
		{
			get
			{
				if (_pageItems.Count > 0)
				{
					return false;
				}
				if (hasRowSpanForColumn != null && HasRowSpanForColumn.Keys.Count > 0)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Set RowSpanFlag for Column
		/// </summary>
		/// <param name="columnIndex">column index</param>
		/// <param name="value">0|1</param>
		public void SetRowSpanForColumn(int columnIndex, bool value)
		{
			if (value)
			{
				HasRowSpanForColumn[columnIndex] = value;
				return;
			}
			if (hasRowSpanForColumn != null)
			{
				HasRowSpanForColumn.Remove(columnIndex);
			}
		}

		/// <summary>
		/// A column without a stored style returns ItemStyle.Empty, whose HasStyle is false, so
		/// callers can tell it apart from a real style.
		/// </summary>
		public ItemStyle GetStyleForColumn(int columnIndex)
		{
			if (styleInfoForColumn == null)
			{
				return ItemStyle.Empty;
			}
			ItemStyle result;
			if (!styleInfoForColumn.TryGetValue(columnIndex, out result))
			{
				return ItemStyle.Empty;
			}
			return result;
		}

		/// <summary>
		/// Replaces any style already stored for the column.
		/// </summary>
		public void SetStyleForColumn(int columnIndex, ItemStyle value)
		{
			StyleInfoForColumn[columnIndex] = value;
		}
	}

	internal class LayoutRowComparer : IComparer<LayoutRow>
	{
		private LayoutRowComparer() { }
		/// <summary>
		/// Uses the same sign-of-difference ordering as LayoutColumnComparer, applied to row
		/// positions.
		/// </summary>
		public int Compare(LayoutRow x, LayoutRow y)
		{
			float diff = x.Position - y.Position;

			if (diff < 0)
				return -1;
			else if (diff > 0)
				return 1;
			else
				return 0;
		}


		public static readonly LayoutRowComparer Singleton = new LayoutRowComparer();
	}

	internal class TopLeftItemComparer : IComparer<LayoutItem>
	{
		private TopLeftItemComparer()
		{ }
		/// <summary>
		/// Orders items row by row: by top edge, then by left edge when the tops are exactly equal.
		/// Items at (top 1, left 2) and (top 1, left 0.5) sort with the second first. A null first
		/// argument returns -1 whatever the second is.
		/// </summary>
		public int Compare(LayoutItem x, LayoutItem y)
		{
			if (x == null)
			{
				return -1;
			}
			else if (y == null)
			{
				return 1;
			}

			float diff;
			if (x.Bounds.Top == y.Bounds.Top)
			{
				diff = x.Bounds.Left - y.Bounds.Left;
			}
			else
			{
				diff = x.Bounds.Top - y.Bounds.Top;
			}

			if (diff < 0)
			{
				return -1;
			}
			else if (diff > 0)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public static readonly TopLeftItemComparer Singlton = new TopLeftItemComparer();
	}

	internal class LeftOverlapComparer : IComparer<LayoutItem>
	{
		private LeftOverlapComparer() { }
		/// <summary>
		/// Orders by left edge. At equal left edges, an item that permits overlap sorts before one
		/// that does not, and two alike compare equal. Nulls sort first, and two nulls are equal.
		/// </summary>
		public int Compare(LayoutItem x, LayoutItem y)
		{
			if (x == null)
			{
				if (y == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else if (y == null)
			{
				return 1;
			}

			float diff = x.Bounds.Left - y.Bounds.Left;

			if (diff < 0)
			{
				return -1;
			}
			else if (diff > 0)
			{
				return 1;
			}
			else
			{
				if (x.IsOverlapPermitted)
				{
					if (y.IsOverlapPermitted)
					{
						return 0;
					}
					else
					{
						return -1;
					}
				}
				else
				{
					if (y.IsOverlapPermitted)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}

		}

		public static readonly LeftOverlapComparer Singlton = new LeftOverlapComparer();
	}

	/// <summary>
	/// Non-generic IComparer, so it can be passed to sorts that take System.Collections.IComparer.
	/// Arguments that are not LayoutItem throw ArgumentException.
	/// </summary>
	internal class TopComparer : System.Collections.IComparer
	{
		private TopComparer() { }
		public int Compare(object x, object y)
		{
			if (x == null)
			{
				return -1;
			}
			else if (y == null)
			{
				return 1;
			}

			if (!(x is LayoutItem))
			{
				throw new System.ArgumentException("x");
			}
			else if (!(y is LayoutItem))
			{
				throw new System.ArgumentException("y");
			}

			LayoutItem first = (LayoutItem)x;
			LayoutItem second = (LayoutItem)y;

			float diff = first.Bounds.Top - second.Bounds.Top;

			if (diff < 0)
			{
				return -1;
			}
			else if (diff > 0)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public static readonly TopComparer Singlton = new TopComparer();
	}

	internal class LeftComparer : IComparer<LayoutItem>
	{
		private LeftComparer() { }
		/// <summary>
		/// Compares left edges only, with the same sign-of-difference result.
		/// </summary>
		public int Compare(LayoutItem x, LayoutItem y)
		{
			float diff = x.Bounds.Left - y.Bounds.Left;

			if (diff < 0)
			{
				return -1;
			}
			else if (diff > 0)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public static readonly LeftComparer Singlton = new LeftComparer();
	}

	/// <summary>
	/// This page item is used to guide the formatting for page items which don't
	/// represent content but simulate visual features.
	/// </summary>
	internal class OriginalBoundsLayoutItem : LayoutItem
	{
		#region constructors

		/// <summary>
		/// bounds becomes the item's own Bounds, while originalBounds keeps the source item's
		/// bounds separately.
		/// </summary>
		public OriginalBoundsLayoutItem(System.Drawing.RectangleF bounds,
			RenderContext styleContext,
			System.Drawing.RectangleF originalBounds)
			: base(bounds, styleContext)
		{
			this.originalBounds = originalBounds;
		}

		#endregion

		#region fields

		private System.Drawing.RectangleF originalBounds;

		#endregion

		#region properties

		/// <summary>
		/// Gets the original bounds of the source page item.
		/// </summary>
		public System.Drawing.RectangleF OriginalBounds {
			get { return originalBounds; }
		}

		#endregion

		#region [LayoutItem] members

		/// <summary>
		/// Writes nothing to the sheet.
		/// </summary>
		public override void Render(GrapeCity.SpreadBuilder.DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
		{

		}

		public override void RenderStyle(ExcelCell cell)
		{

		}

		public override bool IsTextRecord
		{
			get { return false; }
		}

		public override bool IsBackColor
		{
			get { return true; }
		}

		/// <summary>
		/// Because overlap is permitted, LeftOverlapComparer sorts this item ahead of a
		/// non-overlapping item with the same left edge.
		/// </summary>
		public override bool IsOverlapPermitted
		{
			get { return true; }
		}

		#endregion
	}
}
