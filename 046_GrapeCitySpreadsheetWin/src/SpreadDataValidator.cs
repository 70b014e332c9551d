/*
 * Validates spreadsheet cells by deferring to context data carried in MatchData rather than to
 * formulas. Matching asks that context, and Apply passes through the validity already stored in
 * the result. The class reports one value, no formulas and no calc-engine use, and Clone returns
 * null.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using GrapeCity.Spreadsheet.Conditional;
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SpreadDataValidator : DataValidator
    {
        protected internal override bool Apply(ref MatchData matchingData, ref DataValidationExecutedResult result) => 
            result.IsValid;

        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine) => 
            null;

        internal override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
        }

        internal override bool ContainFormula(int valueIndex) => 
            false;

        /// <summary>
        /// The "as" cast yields null when there is no context data or it is of another type.
        /// </summary>
        internal SpreadValidateActionContext GetContextData(MatchData matchingData) => 
            matchingData.ContextData as SpreadValidateActionContext;

        internal override int GetValuesCount() => 
            1;

        /// <summary>
        /// Always rejects, whatever range, cell or value is passed.
        /// </summary>
        protected internal override bool IsValid(int rangeIndex, int row, int column, object value) => 
            false;

        internal override bool IsMatchedInternal(ref MatchData matchingData)
        {
            MatchData.IContextData contextData = matchingData.ContextData;
            // A missing context counts as a match; otherwise the context judges the matched
            // object.
            return ((contextData == null) || contextData.IsMatched(matchingData._splitableObj));
        }

        internal override bool RequiresUsingCalcEngine() => 
            false;

        internal sealed override bool RequiresUsingCalcEngine(int valueIndex) => 
            false;
    }
}
