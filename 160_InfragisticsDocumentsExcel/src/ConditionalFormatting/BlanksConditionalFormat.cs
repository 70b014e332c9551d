/*
 * Matches cells that hold no value: a null value or a string that is empty or only whitespace.
 * Every other value, including zero, false and non-blank text, does not match. The two overridden
 * flags tell the evaluator that blank cells can match and that the condition does not test
 * numbers.
 */
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Represents a conditional format that highlights cells that do not contain any value.
    /// </summary>
    public sealed class BlanksConditionalFormat : ConditionalFormatBase
    {
        #region Constructor

        /// <summary>
        /// Used only by CreateInstance; InitializeFrom then copies shared state from the source.
        /// </summary>
        private BlanksConditionalFormat()
        {
        }

        internal BlanksConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.Blanks)
        {
        }

        #endregion // Constructor

        #region Properties

        #region CanMatchOnBlanks

        internal override bool CanMatchOnBlanks
        {
            get
            {
                return true;
            }
        }

        #endregion // CanMatchOnBlanks

        #region TestsNumbers

        internal override bool TestsNumbers
        {
            get
            {
                return false;
            }
        }

        #endregion // TestsNumbers

        #endregion // Properties

        #region Methods

        #region CreateInstance

        internal override ConditionBase CreateInstance()
        {
            return new BlanksConditionalFormat();
        }

        #endregion // CreateInstance

        #region InitializeFrom

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);
        }

        #endregion // InitializeFrom

        #region MeetsCriteria

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
        {
            // A cell with no value at all is blank.
            if (cellValue == null)
                return ConditionMatchResult.Match;

            string stringCellValue = cellValue as string;
            // Non-string values such as 0 or true fail here, as does text like "a"; a string such
            // as "   " falls through to a match.
            if (stringCellValue == null || 
                string.IsNullOrWhiteSpace(stringCellValue) == false)
                return ConditionMatchResult.NoMatch;

            return ConditionMatchResult.Match;
        }

        #endregion // MeetsCriteria	

        #endregion // Methods
    }
}
