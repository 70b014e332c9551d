/*
 * Wraps a SharpCells Range so that a value can be written into that range later; SetValue simply
 * assigns Range.Value.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal class DelayedContext : IDelayedContext
	{
		private readonly Range _rangeImpl;

		public DelayedContext(Range rangeImpl)
		{
			_rangeImpl = rangeImpl;
		}

		public void SetValue(object value)
		{
			_rangeImpl.Value = value;
		}
	}
}
