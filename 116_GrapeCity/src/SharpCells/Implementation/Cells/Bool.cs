/*
 * Holds a boolean cell value.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class Bool : CellImplementation
	{
		bool value;

		public Bool(bool value)
		{
			this.value = value;
		}

		public override CellType CellType
		{
			get { return CellType.Boolean; }
		}

		public override object Value
		{
			get
			{
				return value;
			}

			set
			{
				// The setter unboxes, so a non-bool argument throws InvalidCastException.
				this.value = (bool)value;
			}
		}
	}
}
