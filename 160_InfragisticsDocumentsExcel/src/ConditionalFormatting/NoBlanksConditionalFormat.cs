/*
 * Matches cells that hold something. A null value, or a string that is empty or only whitespace,
 * gives no match; any other value, including numbers, booleans and errors, matches.
 */
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Controls the highlighting of cells based on whether they contain any value including blank spaces or text strings.
    /// </summary>
    public sealed class NoBlanksConditionalFormat : ConditionalFormatBase
    {
        #region Constructors

        /// <summary>
        /// Used only by CreateInstance to make an empty instance, which InitializeFrom then fills.
        /// </summary>
        private NoBlanksConditionalFormat()
        {

        } 

        internal NoBlanksConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.NoBlanks)
        {

        }

        #endregion // Constructors

        #region Overrides

        #region TestsNumbers
        /// <summary>
        /// Reports false because the test looks at whether a value is present, not at numeric
        /// values.
        /// </summary>
        internal override bool TestsNumbers
        {
			get { return false; }
        }
        #endregion // TestsNumbers

        #region CreateInstance
        internal override ConditionBase CreateInstance()
        {
            return new NoBlanksConditionalFormat();
        }
        #endregion // CreateInstance

        #region InitializeFrom
        /// <summary>
        /// Initialises the properties of the current instance from the specified source.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="keepSourceFormatting"></param>
        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);
        }
        #endregion // InitializeFrom

        #region MeetsCriteria
        internal override ConditionMatchResult MeetsCriteria(object cellValue,
            int rowIndex, int columnIndex, RefBase cellRef)
        {
            if (cellValue == null)
            {
                return ConditionMatchResult.NoMatch;
            }
            else
            {
                string strValue = cellValue as string;
                // For example, "   " and "" do not match, while " a " and the number 0 both match.
                if (strValue != null && string.IsNullOrWhiteSpace(strValue))
                    return ConditionMatchResult.NoMatch;
                else
                    return ConditionMatchResult.Match;
            }
        } 
        #endregion // MeetsCriteria
 
        #endregion // Overrides
    }
}
