/*
 * Presents the implementation's point collection with one-based indexing and wraps each
 * implementation point in a Point when it is indexed or enumerated.
 */
using System.Collections;
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class Points : IEnumerable
	{
		private impl.Points impl;

		internal Points(impl.Points impl)
		{
			this.impl = impl;
		}
		
		public long Count
		{
			get { return impl.Count; }
		}

		public GrapeCity.SharpCells.Point this[int index]
		{
			// Callers pass one-based positions: index 1 reads impl[0], and index 0 passes -1 to
			// the implementation.
			get { return new GrapeCity.SharpCells.Point(impl[index - 1]); }
		}
 		
		class PointsEnumerator : IEnumerator
		{
			private IEnumerator enumerator;

			public PointsEnumerator(IEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				// A new Point is built on every read of Current, so two reads at the same position
				// give different objects.
				get { return new GrapeCity.SharpCells.Point((impl.Point)enumerator.Current); }
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new PointsEnumerator(impl.GetEnumerator());
		}
	}
}
