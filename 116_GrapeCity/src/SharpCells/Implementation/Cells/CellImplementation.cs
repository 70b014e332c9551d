/*
 * Base for cell value kinds. By default Value, and FormulaR1C1 in both directions, throw
 * NotSupportedException, while Formula is routed through Value. Subclasses override only the
 * members their kind supports.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Cells
{
	using System.Globalization;
	internal abstract class CellImplementation
	{
		public abstract CellType CellType { get; }

		/// <summary>
		/// Gets or sets the value of the cell
		/// </summary>
		public virtual object Value
		{
			// Subclasses that hold a value must override this getter, otherwise reading Value or
			// Formula throws.
			get
			{
				throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidGet"), "Value is defined"));
			}

			set
			{
				throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidSet"), "Value", GetType().FullName));
			}
		}

		public virtual string Formula
		{
			get
			{
				// The default formula text is the value's string form. For example, a Number
				// holding 2.5 yields "2.5" under a culture that uses a dot separator.
				return Value.ToString();
			}

			set
			{
				// Assigning Formula assigns the string to Value, so the Value setter decides
				// whether it is accepted or throws.
				Value = value;
			}
		}

		public virtual string FormulaR1C1
		{
			get
			{
				// Only formula-bearing kinds override the R1C1 form.
				throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidGet"), "Formula is defined"));
			}

			set
			{
				throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidSet"), "FormulaR1C1", GetType().FullName));
			}
		}

	}
}
