/*
 * Holds one Border per BorderIndex value in an array and changes it only by copying: SetBorder
 * returns a new instance with one slot replaced and leaves the original as it was.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal sealed class Borders : System.ICloneable
	{
		private readonly Border[] _borders;

		public Borders SetBorder(BorderIndex index, Border border)
		{
			var newBorders = new Borders(_borders);
			newBorders._borders[(int)index] = border;
			return newBorders;
		}

		public Border this[BorderIndex index] => _borders[(int)index];

		private Borders(Border[] borders)
		{
			var borderIndexValues = System.Enum.GetValues(typeof(BorderIndex));
			// Enum.GetValues lists values in ascending order, so the last one is the largest; with
			// values 0 to 3 the array gets 4 slots.
			_borders = new Border[(int)borderIndexValues.GetValue(borderIndexValues.Length - 1) + 1];
			foreach (var borderIndexValue in borderIndexValues)
			{
				// Border is a value type, so the copies share no border objects.
				_borders[(int)borderIndexValue] = borders[(int)borderIndexValue];
			}
		}

		public object Clone() => new Borders(this._borders);
	}
}
