/*
 * Holds a parsed Formula and a base cell reference, and renders the formula as text in A1 or R1C1
 * style.
 */
using System.Globalization;
namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class FormulaCell : CellImplementation
	{
		internal Formula formula;

		internal CellReference.Cell baseCell = null;

		public FormulaCell(Formula value, CellReference.Cell baseCell)
		{
			this.formula = value;
			this.baseCell = baseCell;
		}

		public override CellType CellType
		{
			get { return CellType.Formula; }
		}

		public override string Formula
		{
			get
			{
				return formula.ToString();
			}

			set
			{
				// Delegates to the base setter, which assigns Value. This class does not override
				// Value, so the assignment throws NotSupportedException.
				base.Formula = value;
			}
		}

		public override string FormulaR1C1
		{
			get
			{
				// The R1C1 text is produced with the current culture.
				return formula.ToString(ReferenceStyle.R1C1, System.Globalization.CultureInfo.CurrentCulture);
			}

			set
			{
				base.FormulaR1C1=value;
			}
		}
	}
}
