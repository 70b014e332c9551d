/*
 * Wraps chart up bars, exposing their border, interior and name by forwarding to the
 * implementation object, with new wrappers on each read.
 */
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class UpBars
	{
		private impl.UpBars impl;

		internal UpBars(impl.UpBars impl)
		{
			this.impl = impl;
		}

		public Border Border
		{
			get { return new Border(impl.Border); }
		}

		public Interior Interior
		{
			get { return new Interior(impl.Interior); }
		}

		public string Name
		{
			get { return impl.Name; }
		}
	}
}
