/*
 * Per-sheet rendering state: a map from layout areas to rendering areas for the current page, and
 * a stack of parent layout areas.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR
{
	internal class SheetRenderingContext
	{
		public Dictionary<ILayoutArea, IRenderingArea> CurrentPageMap { get; set; }

		public IRenderingArea GetRenderingArea(ILayoutArea layoutArea)
		{
			// Returns null for an unmapped area. CurrentPageMap starts null, so it must be
			// assigned before this is called.
			return CurrentPageMap.TryGetValue(layoutArea, out var renderingArea) ? renderingArea : null;
		}

		public readonly Stack<ILayoutArea> ParentAreas = new Stack<ILayoutArea>();
	}
}
