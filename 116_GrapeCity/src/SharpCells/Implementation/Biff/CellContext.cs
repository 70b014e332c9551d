/*
 * Adds a current Cell to the worksheet context. It uses one of two strategies chosen at
 * construction. A context built from another CellContext becomes a read-only view of that
 * context's cell, while any other context stores its own cell.
 */
using System;
using GrapeCity.SharpCells.Implementation.Cells;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	class CellContext : WorksheetContext
	{
		private abstract class State
		{
			public abstract Cell Cell
			{
				get; set;
			}
		}

		private class Impl : State
		{
			public override Cell Cell
			{
				get { return cell; }
				set { this.cell = value; }
			}

			private Cell cell;
		}

		/// <summary>
		/// Forwards reads to the wrapped CellContext, so both contexts always see the same cell.
		/// Assigning through the proxy throws NotSupportedException.
		/// </summary>
		private class Proxy : State
		{
			public Proxy(CellContext cc)
			{
				this.cc = cc;
			}

			public override Cell Cell
			{
				get { return cc.Cell; }
				set { throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 102, "Invalid usage of Cell property in proxy Cell Context")); }
			}

			private CellContext cc;
		}


		/// <summary>
		/// Nesting CellContexts makes the inner one a proxy, so the Cell is set only on the
		/// outermost context.
		/// </summary>
		public CellContext(Context context) : base(context)
		{
			CellContext other = context as CellContext;
			if (other == null)
			{
				this.state = new CellContext.Impl();
			}
			else
			{
				this.state = new CellContext.Proxy(other);
			}
		}

		public Cell Cell
		{
			get { return state.Cell; }
			set { state.Cell = value; }
		}
		
		private State state;
	}
}
