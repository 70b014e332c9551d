/*
 * Adds an integer Index to ChartContext. A context built from another ChartIndexedItemContext
 * reads and writes that context's index, so nested contexts share one counter.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	class ChartIndexedItemContext : ChartContext
	{
		private abstract class State
		{
			public abstract int Index
			{
				get;
				set;
			}
		}

		private class Impl : State
		{
			public override int Index
			{
				get { return _index; }
				set { this._index = value; }
			}

			/// <summary>
			/// Defaults to -1 until a serializer assigns an index.
			/// </summary>
			private int _index = -1;
		}

		private class Proxy : State
		{
			public Proxy(ChartIndexedItemContext ciic)
			{
				this.ciic = ciic;
			}

			/// <summary>
			/// Both get and set pass through, unlike the read-only proxy in CellContext.
			/// </summary>
			public override int Index
			{
				get { return ciic.Index; }
				set { ciic.Index = value; }
			}

			private ChartIndexedItemContext ciic;
		}

		/// <summary>
		/// A proxy is chosen only when the given context is itself a ChartIndexedItemContext.
		/// Otherwise this context keeps its own index.
		/// </summary>
		public ChartIndexedItemContext(Context context) : base(context)
		{
			ChartIndexedItemContext other = context as ChartIndexedItemContext;
			if (other == null )
			{
				this.state = new ChartIndexedItemContext.Impl();
			}
			else
			{
				this.state = new ChartIndexedItemContext.Proxy(other);
			}
		}

		public int Index
		{
			get { return this.state.Index; }
			set { this.state.Index = value; }
		}

		private State state;
	}
}
