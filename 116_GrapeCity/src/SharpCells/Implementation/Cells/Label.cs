/*
 * Holds a non-null string as the cell value.
 */
using System;
using System.Globalization;
namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class Label : CellImplementation
	{
		string value;

		public Label(string value)
		{
			// A null string is rejected with ArgumentNullException at construction.
			if (value == null)
			{
				throw new ArgumentNullException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 135, "can't create label for null string"));
			}
			this.value = value;
		}

		public override CellType CellType
		{
			get { return CellType.Label; }
		}

		public override object Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = (string)value;
			}
		}
	}
}
