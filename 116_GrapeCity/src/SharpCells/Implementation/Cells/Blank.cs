/*
 * Represents an empty cell whose value reads as an empty string and cannot be assigned.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class Blank : CellImplementation
	{
		public override CellType CellType
		{
			get { return CellType.Blank; }
		}

		public override object Value
		{
			get
			{
				// Because the inherited Formula getter returns Value.ToString(), a blank cell's
				// Formula is also empty.
				return string.Empty;
			}

			set
			{
				throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidSet"), "Value", GetType().FullName));
			}
		}
	}
}
