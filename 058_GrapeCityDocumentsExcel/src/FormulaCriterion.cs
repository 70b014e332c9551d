/*
 * Accepts a cell when the condition, evaluated at that cell's row and column, converts to true;
 * the passed cell value itself is not consulted.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FormulaCriterion : IRowFilter
    {
        private ValidationCell value;

        public FormulaCriterion(ValidationCell value)
        {
            this.value = value;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object data, bool ignoreBlank)
        {
            bool? result;
            try
            {
                result = value.GetBooleanCondition(ctx, row, column);
            }
            catch (InvalidFormulaException ex)
            {
                // The rethrown exception names the single-cell address so the failing location is
                // visible.
                throw new InvalidFormulaException("The formula condition's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
            }
            // A result that does not convert to a boolean rejects the cell.
            if (!result.HasValue)
                return false;
            return result.Value;
        }

        public FormulaCriterion Clone()
        {
            // Cloning the condition gives the copy its own ValidationCell, which recompiles its
            // formula on first use.
            FormulaCriterion c = (FormulaCriterion)MemberwiseClone();
            if (value != null)
            {
                c.value = value.Clone();
            }
            return c;
        }
    }
}
