using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.AbstractSyntaxTree;
using Infragistics.Documents.Excel.FormulaUtilities.Serialization;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A kind of conditional formatting that defines formatting to be applied to values in a defined range
    /// of a <see cref="Worksheet"/> that are cell errors.
    /// </summary>
    public sealed class ErrorsConditionalFormat : ConditionalFormatBase
    {
        #region IMPROVEMENT - 5427 - Constructors

        /// <summary>
        /// Constructor that only creates the instance - instance is NOT added to the 
        /// Collection
        /// </summary>
        private ErrorsConditionalFormat()
        { }

        internal ErrorsConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.Errors)
        {
        }

        #endregion // IMPROVEMENT - 5427 - Constructors

        #region Properties

        #region Internal

        /// <summary>
        /// Reports that numbers are not tested, since only ErrorValue instances can match.
        /// </summary>
        internal override bool TestsNumbers
        {
            get { return false; }
        }

        #endregion Internal

        #endregion Properties

        #region Methods

        #region Internal

        internal override ConditionBase CreateInstance()
        {
            return new ErrorsConditionalFormat();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue,
            int rowIndex, int columnIndex, RefBase cellRef)
        {
            // Only match if the value is an error value
            if (!(cellValue is ErrorValue))
                return ConditionMatchResult.NoMatch;

            return ConditionMatchResult.Match;
        }
        #endregion Internal

        #endregion Methods
    }
}
