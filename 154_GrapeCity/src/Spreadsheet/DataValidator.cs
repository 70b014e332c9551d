/*
 * Adapts a data-validation rule to the conditional-object pipeline: items apply in forward order
 * and never stop later items, and Apply reports a match only when IsValid rejects the cell value,
 * recording the owning DataValidation in the result.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class DataValidator : Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalItem
    {
        internal sealed override bool ApplyInReversedOrder => false;

        internal override bool GetStopIfTrue() => false;

        protected internal override bool Apply(
          ref Conditional.MatchData matchingData,
          ref DataValidationExecutedResult result)
        {
            if (this.IsValid(matchingData._rangeIndex, matchingData._contextRow, matchingData._contextColumn, matchingData.CellRawValue))
                return false;
            result.DataValidation = (DataValidation)this._conditionalObj;
            return true;
        }

        protected internal abstract bool IsValid(int rangeIndex, int row, int column, object value);
    }
}
