/*
 * Abstract grid element that fixes a size and row and column spans at construction; subclasses
 * report row heights, return a copy with a changed row span, and fill per-column cell lists in
 * left-to-right or right-to-left order.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	abstract class GridSegment<T0> : GridElement<T0>
	{
		public int Size { get; private set; }

		public int RowSpan { get; private set; }

		public int ColSpan { get; private set; }

		/// <summary>
		/// Always returns null, whatever the segment holds.
		/// </summary>
		public object Item => null;

		protected GridSegment(int size, int rowSpan, int colSpan)
		{
			this.Size = size;
			this.RowSpan = rowSpan;
			this.ColSpan = colSpan;
		}

		public abstract GridElement<T0> UpdateRowSpan(int rowSpan);

		public abstract int[] GetHeights();

		public abstract void FillColumns<TX>(List<CanvasLayoutExtensions.Cell<TX>>[] columns, Func<T0, PageRemainder<TX>> mk, bool rtl);
	}
}
