/*
 * Presents the implementation's series collection with one-based indexing, wrapping each
 * implementation series in a Series on indexer access, on NewSeries and during enumeration.
 */
using System.Collections;
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class SeriesCollection : IEnumerable
	{
		private impl.SeriesCollection impl;

		internal SeriesCollection(impl.SeriesCollection impl)
		{
			this.impl = impl;
		}

		public long Count
		{
			get { return impl.Count; }
		}

		/// <summary>
		/// All five arguments go to the implementation unchanged; this wrapper does not check them
		/// and returns nothing for the added series.
		/// </summary>
		public void Add(object source, RowCol rowCol, object seriesLabels, object categoryLabels, object replace)
		{
			this.impl.Add(source, rowCol, seriesLabels, categoryLabels, replace);
		}

		public GrapeCity.SharpCells.Series this[int index]
		{
			// One-based: index 1 maps to impl[0].
			get { return new GrapeCity.SharpCells.Series(impl[index - 1]); }
		}
 
		public GrapeCity.SharpCells.Series NewSeries()
		{
			return new GrapeCity.SharpCells.Series(impl.NewSeries());
		}

		class SeriesEnumerator : IEnumerator
		{
			private IEnumerator enumerator;

			public SeriesEnumerator(IEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				// Each read of Current casts the enumerator's item to the implementation Series
				// and wraps it in a new Series.
				get { return new GrapeCity.SharpCells.Series((impl.Series)enumerator.Current); }
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new SeriesEnumerator(impl.GetEnumerator());
		}
	}
}
