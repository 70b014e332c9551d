/*
 * A plain list of AxisCanvas items that adds nothing beyond List's own behavior.
 */
using System.Collections.Generic;
using C1.WPF.SpreadSheet;

namespace C1.WPF.SpreadSheet.DorviRo
{
	internal class AxisCanvasCollection : List<AxisCanvas>
	{
		public AxisCanvasCollection()
		{ }
	}
}
