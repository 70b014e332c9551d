/*
 * Holds a double as the cell value.
 */
namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class Number : CellImplementation
	{
		double value;

		public Number(double value)
		{
			this.value = value;
		}

		public override object Value
		{
			get
			{
				return value;
			}

			set
			{
				// The setter unboxes, so only a boxed double is accepted, and a boxed int throws
				// InvalidCastException.
				this.value = (double)value;
			}
		}

		public override CellType CellType
		{
			get
			{
				return CellType.Number;
			}
		}
	}
}
