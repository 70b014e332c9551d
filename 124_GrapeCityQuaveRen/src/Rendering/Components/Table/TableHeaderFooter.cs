/*
 * Holds an indexable list of table rows for a table header or footer, together with two layout
 * flags taken from its definition. The rows are copied into an array once at construction. Later
 * reads of Count, the indexer and enumeration all see that snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
	internal sealed class TableHeaderFooter
		: ITableHeaderFooterRows
	{
		private readonly IList<ITableRow> _rows;

		/// <exception cref="ArgumentNullException"><paramref name="rdlDefinition"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="rows"/> is <see langword="null" />.</exception>
		internal TableHeaderFooter(HeaderFooter rdlDefinition, IEnumerable<ITableRow> rows)
		{
			RepeatOnNewPage = rdlDefinition.RepeatOnNewPage;
			// Only a Footer definition can print at the bottom. Any other header or footer
			// definition gives false.
			PrintAtBottom = rdlDefinition is Footer footer && footer.PrintAtBottom;
			_rows = rows.ToArray();
		}

		/// <inheritdoc />
		public bool RepeatOnNewPage { get; private set; }

		/// <inheritdoc />
		public int Count { get { return _rows.Count; } }

		/// <inheritdoc />
		public ITableRow this[int index]
		{
			get { return _rows[index]; }
		}

		/// <inheritdoc />
		public IEnumerator<ITableRow> GetEnumerator()
		{
			return _rows.GetEnumerator();
		}

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <inheritdoc />
		public bool PrintAtBottom { get; private set; }
	}
}
