/*
 * Wraps chart series lines, exposing their border, their name and deletion by forwarding each to
 * the implementation object.
 */
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class SeriesLines
	{
		private impl.SeriesLines impl;

		internal SeriesLines(impl.SeriesLines impl)
		{
			this.impl = impl;
		}

		public Border Border
		{
			get { return new Border(impl.Border); }
		}

		public string Name
		{
			get { return impl.Name; }
		}

		public void Delete()
		{
			impl.Delete();
		}
	}
}
