/*
 * Maps integer keys to FrameworkElement3D objects, adding nothing beyond Dictionary's own
 * behavior.
 */
using System.Collections.Generic;
using C1.WPF.SpreadSheet;

namespace C1.WPF.SpreadSheet.DorviRo
{
	internal class SeriesCache : Dictionary<int, FrameworkElement3D>
	{
		public SeriesCache()
		{ }
	}
}
