using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The context a grid action hands to its data validators (SpreadDataValidator.GetContextData):
    /// the cell's value and which validations it checks. The grid validates its own edits, so no
    /// kind of it is made here.
    /// </summary>
    internal abstract class SpreadValidateActionContext : MatchData.IContextData
    {
        public abstract object CellValue { get; }

        public abstract bool IsMatched(ConditionalObject conditionalObject);
    }
}
