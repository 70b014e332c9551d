using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;
using Impl = GrapeCity.SharpCells.MSApi;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Represents the set of vertical page breaks on a worksheet.
	/// </summary>
	internal sealed class VPageBreaks : IEnumerable
	{
		/// <summary>
		/// Wraps each underlying page break as it is enumerated.
		/// </summary>
		private class Enumerator : IEnumerator
		{
			private IEnumerator parent;

			public Enumerator(IEnumerator parent)
			{
				this.parent = parent;
			}

			public void Reset()
			{
				this.parent.Reset();
			}

			public object Current
			{
				get { return new VPageBreak((Impl.VPageBreak) this.parent.Current); }
			}

			public bool MoveNext()
			{
				return this.parent.MoveNext();
			}
		}

		private Impl.VPageBreaks impl;

		/// <summary>
		/// Limits the collection to one worksheet by wrapping it in a single-item list.
		/// </summary>
		internal VPageBreaks(WorksheetData impl)
		{
			this.impl = new GrapeCity.SharpCells.MSApi.VPageBreaks(new List<SheetData> { impl });
		}

		/// <summary>
		/// Spans all the given sheets, as built by Sheets.VPageBreaks.
		/// </summary>
		internal VPageBreaks(IList<SheetData> sheets)
		{
			this.impl = new GrapeCity.SharpCells.MSApi.VPageBreaks(sheets);
		}

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this.impl.GetEnumerator());
		}

		#endregion

		/// <summary>
		/// Returns the count of objects in the collection.
		/// </summary>
		public int Count
		{
			get { return this.impl.Count; }
		}

		/// <summary>
		/// Gets a single vertical page break based on its position in the collection.
		/// </summary>
		public VPageBreak this[int index]
		{
			// One-based: index 1 reads the underlying break at 0.
			get { return new VPageBreak(this.impl[index - 1]); }
		}

		/// <summary>
		/// Adds a new vertical page break to the specified worksheet or chart.
		/// </summary>
		public VPageBreak Add(Range before)
		{
			// The break is added before the given range's underlying data.
			return new VPageBreak(this.impl.Add(before.impl));
		}
	}
}
