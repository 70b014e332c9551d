/*
 * Wraps chart walls, forwarding border, interior, name and ClearFormats to the implementation
 * object, with new wrappers on each read.
 */
using ChartImpl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class Walls
	{
		private ChartImpl.Walls impl;

		internal Walls(ChartImpl.Walls impl)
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
