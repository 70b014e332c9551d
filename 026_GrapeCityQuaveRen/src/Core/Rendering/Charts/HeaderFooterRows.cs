/*
 * Holds the rows of one table group header or footer together with two layout flags.
 * RepeatOnNewPage comes straight from the definition, and PrintAtBottom can be true only for a
 * footer definition. The rows are copied once into an array, and the list, enumerator and
 * collection members all read from that array.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class HeaderFooterRows : ITableHeaderFooterRows, IItemCollection<ITableRow>, IReadOnlyList<ITableRow>
	{
		private readonly IList<ITableRow> _rows;
		private bool _repeatOnNewPage;
		private bool _printAtBottom;

		internal HeaderFooterRows(HeaderFooter rdlDefinition, IEnumerable<ITableRow> rows)
		{
			RepeatOnNewPage = rdlDefinition.RepeatOnNewPage;
			// A header definition fails the pattern test, so PrintAtBottom is false for every
			// header.
			PrintAtBottom = rdlDefinition is Footer footer && footer.PrintAtBottom;
			// ToArray runs a lazy sequence once and keeps a snapshot, so later changes to the
			// source sequence are not seen here.
			_rows = rows.ToArray();
		}

		public bool RepeatOnNewPage
		{
			get { return _repeatOnNewPage; }
			private set { _repeatOnNewPage = value; }
		}

		public int Count
		{
			get { return _rows.Count; }
		}

		public ITableRow this[int index]
		{
			get { return _rows[index]; }
		}

		public IEnumerator<ITableRow> GetEnumerator()
		{
			return _rows.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		// ITableRowCollection is an ICollection: the rows' array serves its copy and lock.
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			((System.Collections.ICollection)_rows).CopyTo(array, index);
		}

		bool System.Collections.ICollection.IsSynchronized => false;

		object System.Collections.ICollection.SyncRoot => _rows;

		public bool PrintAtBottom
		{
			get { return _printAtBottom; }
			private set { _printAtBottom = value; }
		}
	}
}
