/*
 * Matches a cell when its value also occurs elsewhere in the condition's regions. MeetsCriteria
 * lazily builds a DuplicateValueHolder over Regions the first time a cell is tested, then asks it
 * whether the cell's value is a duplicate. The holder is kept for later cells and thrown away when
 * a cell in a region changes or the condition is removed, so the next test rebuilds it from the
 * current values. Null cell values never match.
 */
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.AbstractSyntaxTree;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A kind of conditional formatting that defines formatting to be applied to cell values in 
    /// <see cref="Worksheet"/> that have the same value in the cell as another cell.
    /// </summary>
    public sealed class DuplicateConditionalFormat : ConditionalFormatBase
    {
        #region Private Members

        /// <summary>
        /// Cached duplicate data for Regions; null means it must be rebuilt before the next test.
        /// </summary>
        UniqueConditionalFormat.DuplicateValueHolder _duplicateValues;

        #endregion Private Members

        #region IMPROVEMENT - 5427 - Constructors

        /// <summary>
        /// Constructor that only creates the instance - instance is NOT added to the 
        /// Collection
        /// </summary>
        private DuplicateConditionalFormat()
        { }

        internal DuplicateConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.DuplicateValues)
        {
        }

        #endregion // IMPROVEMENT - 5427 - Constructors

        #region Methods

        #region Internal

        internal override ConditionBase CreateInstance()
        {
            return new DuplicateConditionalFormat();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue,
            int rowIndex, int columnIndex, RefBase cellRef)
        {
            if (cellValue == null)
                return ConditionMatchResult.NoMatch;

            // Built only after a reset, so the regions are scanned once and every later cell
            // reuses the result.
            if (_duplicateValues == null)
                _duplicateValues = new UniqueConditionalFormat.DuplicateValueHolder(this.Regions);

            if (!_duplicateValues.IsDuplicate(cellValue))
                return ConditionMatchResult.NoMatch;
            return ConditionMatchResult.Match;

        }
        #endregion Internal

        #region Overrides

        /// <summary>
        /// Asks to be told about any change to a cell in the regions, because one edit can create
        /// or remove duplicates in other cells.
        /// </summary>
        internal override FormatConditionNotificationType NotificationType
        {
            get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
        }

        internal override void OnCellInRegionChanged()
        {
            base.OnCellInRegionChanged();
            // Dropping the cache makes the next MeetsCriteria rebuild it from the edited values.
            _duplicateValues = null;
        }

        internal override void OnRemoved()
        {
            base.OnRemoved();
            // Drops the cached values once the condition is removed.
            _duplicateValues = null;
        }

        internal override bool TestsNumbers
        {
            get { return false; }
        }

        internal override bool TestsStrings
        {
            get { return true; }
        }

        #endregion Overrides

        #endregion Methods
    }
}
