/*
 * Matches every cell whose value is not an ErrorValue. Blank cells with a null value also match,
 * because the type test fails on null.
 */
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Controls the highlighting of cells based on whether they contain any errors.
    /// </summary>
    public sealed class NoErrorsConditionalFormat : ConditionalFormatBase
    {
        #region Constructors

        /// <summary>
        /// Used only by CreateInstance to produce an empty instance for copying.
        /// </summary>
        private NoErrorsConditionalFormat()
        {

        } 

        internal NoErrorsConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.NoErrors)
        {

        }

        #endregion // Constructors

        #region Overrides

        #region TestsNumbers
        /// <summary>
        /// Reports false because only the value's type is tested, never a number.
        /// </summary>
        internal override bool TestsNumbers
        {
			get { return false; }
        }
        #endregion // TestsNumbers

        #region CreateInstance

        internal override ConditionBase CreateInstance()
        {
            return new NoErrorsConditionalFormat();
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
            // The is-test is false for null, so empty cells fall through to Match.
            if (cellValue is ErrorValue)
            {
                return ConditionMatchResult.NoMatch;
            }
            else
            {
                return ConditionMatchResult.Match;
            }
        }
        #endregion // MeetsCriteria

        #endregion // Overrides
    }
}
