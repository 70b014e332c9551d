/*
 * Presents the implementation's trendline collection with one-based indexing and wraps each
 * implementation trendline in a Trendline when it is added, indexed or enumerated.
 */
using System.Collections;
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class Trendlines : IEnumerable
	{
		private impl.Trendlines impl;

		internal Trendlines(impl.Trendlines impl)
		{
			this.impl = impl;
		}

		public long Count
		{
			get { return impl.Count; }
		}

		/// <summary>
		/// Every argument goes straight to the implementation Add and the trendline it returns is
		/// wrapped; this method checks none of the values itself.
		/// </summary>
		public GrapeCity.SharpCells.Trendline Add(TrendlineType type, long order, long period, long forward, long backward, double intercept, bool displayEquation, bool displayRSquared, string name)
		{
			return new GrapeCity.SharpCells.Trendline(impl.Add(type, order, period, forward, backward, intercept, displayEquation, displayRSquared, name));
		}

		public GrapeCity.SharpCells.Trendline this[int index]
		{
			// One-based: index 1 maps to impl[0], and the wrapper does no bounds check of its own.
			get { return new GrapeCity.SharpCells.Trendline(impl[index - 1]); }
		}
 
		class TrendlineEnumerator : IEnumerator
		{
			private IEnumerator enumerator;

			public TrendlineEnumerator(IEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				// Casts the current item to the implementation Trendline, so the underlying
				// enumerator must yield only that type.
				get { return new GrapeCity.SharpCells.Trendline((impl.Trendline)enumerator.Current); }
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new TrendlineEnumerator(impl.GetEnumerator());
		}
	}
}
