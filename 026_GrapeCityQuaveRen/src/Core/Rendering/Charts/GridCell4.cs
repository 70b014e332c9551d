/*
 * Defines two immutable grid elements: a single cell holding content with its size, spans, item,
 * arrangement and repeat flag, and a list of child elements laid out along a direction. Properties
 * have private setters and are set only in the constructors, so each Update method builds a new
 * instance with one or two values replaced. Callers must keep the returned value. ToString gives
 * compact text for diagnostics.
 */
using GrapeCity.QuaveRen.Layout.GridStructs;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class GridCell4<T> : GridElement<T>
	{
		public readonly T Content;

		public int Size { get; private set; }

		public int RowSpan { get; private set; }

		public int ColSpan { get; private set; }

		public object Item { get; private set; }

		public Layout.Arrangement Arrangement { get; private set; }

		/// <summary>
		/// Changed only through UpdateArrangementAndRepeatable; the other Update methods copy it
		/// unchanged.
		/// </summary>
		public bool Repeatable { get; private set; }

		public GridCell4(
			T content,
			int size,
			int rowSpan,
			int colSpan,
			object item,
			Layout.Arrangement arrangement,
			bool repeatable)
		{
			this.Content = content;
			this.Size = size;
			this.RowSpan = rowSpan;
			this.ColSpan = colSpan;
			this.Item = item;
			this.Arrangement = arrangement;
			this.Repeatable = repeatable;
		}

		/// <summary>
		/// When the span already matches (RowSpan 2, argument 2), this returns the same instance
		/// and allocates nothing; otherwise it copies every other field.
		/// </summary>
		public GridElement<T> UpdateRowSpan(int rowSpan)
		{
			if (RowSpan != rowSpan)
			{
				return new GridCell4<T>(
					Content,
					Size,
					rowSpan,
					ColSpan,
					Item,
					Arrangement,
					Repeatable);
			}

			return this;
		}

		public GridCell4<T> UpdateArrangement(Layout.Arrangement arrangement)
		{
			return new GridCell4<T>(
				Content,
				Size,
				RowSpan,
				ColSpan,
				Item,
				arrangement,
				Repeatable);
		}

		public GridCell4<T> UpdateArrangementAndRepeatable(Layout.Arrangement arrangement, bool repeatable)
		{
			return new GridCell4<T>(
				Content,
				Size,
				RowSpan,
				ColSpan,
				Item,
				arrangement,
				repeatable);
		}

		public GridCell4<T> UpdateContentAndSize(T content, int size)
		{
			return new GridCell4<T>(
				content,
				size,
				RowSpan,
				ColSpan,
				Item,
				Arrangement,
				Repeatable);
		}

		public GridCell4<T> UpdateSize(int size)
		{
			return new GridCell4<T>(
				Content,
				size,
				RowSpan,
				ColSpan,
				Item,
				Arrangement,
				Repeatable);
		}

		public override string ToString()
		{
			var content = string.Format("{0}", Content);
			// Content whose formatted text begins with the library namespace, such as a default
			// type-name ToString, is shortened to "<obj>".
			if (content.StartsWith("GrapeCity.QuaveRen."))
			{
				content = "<obj>";
			}
			return string.Format("Cell {0} len={1} item={2}", content, Size, Item);
		}
	}

	internal class GridCellList<T> : GridElement<T>
	{
		/// <summary>
		/// Children are GridElement&lt;T&gt;, so a list can nest further lists as well as cells.
		/// </summary>
		public readonly LazyList<GridElement<T>> Cells;
		public readonly GridDirection Direction;

		public int Size { get; private set; }

		public int RowSpan { get; private set; }

		public int ColSpan { get; private set; }

		public object Item { get; private set; }

		public GridCellList(
			LazyList<GridElement<T>> cells,
			GridDirection direction,
			int size,
			int rowSpan,
			int colSpan,
			object item)
		{
			this.Cells = cells;
			this.Direction = direction;
			this.Size = size;
			this.RowSpan = rowSpan;
			this.ColSpan = colSpan;
			this.Item = item;
		}

		/// <summary>
		/// Unlike the cell version, this always allocates, even when the span is unchanged.
		/// </summary>
		public GridElement<T> UpdateRowSpan(int rowSpan)
		{
			return new GridCellList<T>(
				Cells,
				Direction,
				Size,
				rowSpan,
				ColSpan,
				Item);
		}

		/// <summary>
		/// Size and spans are carried over as they were; they are not recomputed from the new
		/// elements.
		/// </summary>
		public GridElement<T> UpdateElements(LazyList<GridElement<T>> elements)
		{
			return new GridCellList<T>(
				elements,
				Direction,
				Size,
				RowSpan,
				ColSpan,
				Item);
		}

		public override string ToString()
		{
			// Placeholder {2} is Size and {1} is the comma-joined children, whose own ToString
			// calls make nested lists print recursively.
			return string.Format("List({0}) len={2} ({1})", Direction, string.Join(",", Cells.Select(c => c.ToString()).ToArray()), Size);
		}
	}
}
