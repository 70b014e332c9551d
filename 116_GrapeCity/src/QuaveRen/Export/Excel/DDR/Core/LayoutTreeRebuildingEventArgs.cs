/*
 * Carries a layout tree as event data; the constructor sets the tree once, and callers outside the
 * class cannot replace it.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core
{
	internal class LayoutTreeRebuildingEventArgs : EventArgs
	{
		public ILayoutTree LayoutTree { get; private set; }

		public LayoutTreeRebuildingEventArgs(ILayoutTree layoutTree)
		{
			LayoutTree = layoutTree;
		}
	}
}
