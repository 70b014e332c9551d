/*
 * Holds a BoolErr error code as the cell value.
 */
namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class ErrorCell : CellImplementation
	{
		BoolErr value;

		public ErrorCell(BoolErr value)
		{
			this.value = value;
		}
		public override CellType CellType
		{
			get { return CellType.Error; }
		}

		public override object Value
		{
			get
			{
				return this.value;
			}

			set
			{
				// The setter unboxes, so the argument must be a boxed BoolErr or a boxed int,
				// because an enum and its underlying type unbox interchangeably.
				this.value = (BoolErr)value;
			}
		}
	}
}
