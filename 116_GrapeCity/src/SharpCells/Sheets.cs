using System.Collections;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Represents a collection of <see cref="Sheet"/> objects that compose the workbook.
	/// </summary>
	internal sealed class Sheets : IEnumerable
	{
		/// <summary>
		/// Sheet order and lookup come directly from this workbook data, and no copy is held.
		/// </summary>
		private readonly WorkbookData workbook;
		
		internal Sheets(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// Returns the number of objects in the collection.
		/// </summary>
		public int Count
		{
			get { return this.workbook.Sheets.Count; }
		}

		/// <summary>
		/// Returns the HorizontalPageBreaks collection for this worksheet.
		/// </summary>
		public HPageBreaks HPageBreaks
		{
			// Built over every sheet in the workbook, not over a single worksheet.
			get { return new HPageBreaks(this.workbook.Sheets); }
		}

		/// <summary>
		/// Returns a Sheet object.
		/// </summary>
		/// <param name="index"></param>
		public Sheet this[int index]
		{
			// Unlike the other collections here, this index is passed through unchanged, not
			// shifted by one.
			get { return new Sheet(this.workbook.Sheets[index]); }
		}

		/// <summary>
		/// Returns a Sheet object.
		/// </summary>
		/// <param name="name"></param>
		public Sheet this[string name]
		{
			// Passes on whatever lookup result GetSheetByNames returns; no null check is made
			// here.
			get { return new Sheet(this.workbook.GetSheetByNames(name)); }
		}

		/// <summary>
		/// Returns the VerticalPageBreaks collection for this worksheet.
		/// </summary>
		public VPageBreaks VPageBreaks
		{
			// Covers every sheet in the workbook, like HPageBreaks.
			get { return new VPageBreaks(workbook.Sheets); }
		}
		#region IEnumerable Members

		private class Enumerator: IEnumerator
		{
			private readonly IEnumerator parent;

			public Enumerator(IEnumerator parent)
			{
				this.parent = parent;
			}

			public void Reset()
			{
				parent.Reset();
			}

			public object Current
			{
				// Each underlying element must be a SheetData, otherwise the cast throws.
				get { return new Sheet((SheetData) this.parent.Current); }
			}

			public bool MoveNext()
			{
				return this.parent.MoveNext();
			}

		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this.workbook.Sheets.GetEnumerator());
		}
		#endregion
	}
}
