/*
 * Exposes a chart plot area by forwarding to the implementation object; Border and Interior build
 * a new wrapper object on every read.
 */
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class PlotArea
	{
		private impl.PlotArea impl;

		internal PlotArea(impl.PlotArea impl)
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

		public void ClearFormats()
		{
			impl.ClearFormats();
		}
	}
}
