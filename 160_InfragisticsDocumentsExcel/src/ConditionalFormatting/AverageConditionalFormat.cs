/*
 * Highlights cells whose numeric value lies above or below a threshold computed from every cell in
 * the format's regions. The threshold is the plain average, or, for the two standard-deviation
 * modes with a nonzero NumericStandardDeviation, the average shifted by that many standard
 * deviations. MeetsCriteria computes the threshold once and keeps it in the base class's
 * CachedValue until the base class resets it to NaN when a cell in the regions changes or the
 * format is removed. The two public setters route changes through a static ChangeInfo table so
 * each change is recorded as a conditional-format action.
 */
using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Represents a conditional format that highlights values that are above or below a computed value.
    /// </summary>
    public sealed class AverageConditionalFormat : ConditionalFormatBase
    {
        internal const string AboveBelowPropertyName = "AboveBelow";
        internal const string NumericStandardDeviationPropertyName = "NumericStandardDeviation";

        #region Static Methods

        #region CreateChangeInfo

        /// <summary>
        /// Each ChangeInfo built here is tagged ExcelChangeAction.ConditionalFormat, is undoable by
        /// default and requires the FormatCells worksheet permission.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<AverageConditionalFormat, TValue> getter, Action<AverageConditionalFormat, TValue> setter, Action<AverageConditionalFormat, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<AverageConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            // The array length must match the number of IDs below; PopulateArray places each entry
            // at its ID index, so adding a property means adding an ID and growing this array.
            ChangeInfo[] changeInfos = new ChangeInfo[2];

            ChangeInfo.PopulateArray(changeInfos, AboveBelowID, CreateChangeInfo(AboveBelowPropertyName,
                (d) => d.AboveBelow,
                (d, v) => d.AboveBelow = v));

            ChangeInfo.PopulateArray(changeInfos, NumericStandardDeviationID, CreateChangeInfo(NumericStandardDeviationPropertyName,
                (d) => d.NumericStandardDeviation,
                (d, v) => d.NumericStandardDeviation = v));

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #endregion // Static Methods

        #region Constants

        private const int AboveBelowID = 0;

        private const int NumericStandardDeviationID = AboveBelowID + 1;


        /// <summary>
        /// One past the last ID used by this class.
        /// </summary>
        private const int NextID = NumericStandardDeviationID + 1;

        #endregion // Constants

        #region Member Variables

        /// <summary>
        /// Built once for the type; the property setters index it by the ID constants.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private FormatConditionAboveBelow _aboveBelow;
        private int _numericStandardDeviation;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Parameterless form used only by CreateInstance, which leaves the fields at defaults
        /// until InitializeFrom copies them from a source.
        /// </summary>
        private AverageConditionalFormat()
        {
        }

        internal AverageConditionalFormat(IList<WorksheetRegion> regions, FormatConditionAboveBelow aboveBelow = FormatConditionAboveBelow.AboveAverage)
            : base(regions, FormatConditionType.Average)
        {
            _aboveBelow = aboveBelow;
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the type of average that should trigger this conditional formatting.
        /// </summary>
        /// <seealso cref="FormatConditionAboveBelow"/>
        public FormatConditionAboveBelow AboveBelow
        {
            get { return _aboveBelow; }
            set
            {
                // Setting the current value again is ignored, so no change is recorded for it.
                if (value != _aboveBelow)
                    _ChangeInfos[AboveBelowID].UpdateField(this, ref _aboveBelow, value);
            }
        }

        #region NotificationType

        /// <summary>
        /// The threshold depends on every cell in the regions, so a change to any of them must
        /// re-evaluate all cells, not only the edited one.
        /// </summary>
        internal override FormatConditionNotificationType NotificationType
        {
            get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
        }

        #endregion // NotificationType

        /// <summary>
        /// Gets or sets the number of standard deviations used in the evaluation.
        /// </summary>
        /// <remarks>
        /// <p class="body">If this property is zero, this Condition will use the AboveBelow member to
        /// determine its behavior. Otherwise, this property will specify the number of standard deviations used
        /// in the evaluation of this condition. 
        /// </p>
        /// </remarks>
        public int NumericStandardDeviation
        {
            get { return _numericStandardDeviation; }
            set
            {
                // Setting the current value again is ignored, so no change is recorded for it.
                if (value != _numericStandardDeviation)
                    _ChangeInfos[NumericStandardDeviationID].UpdateField(this, ref _numericStandardDeviation, value);
            }
        }

        #endregion // Properties

        #region Methods

        #region CreateInstance

        internal override ConditionBase CreateInstance()
        {
            return new AverageConditionalFormat();
        }

        #endregion // CreateInstance

        #region InitializeFrom

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            // The cast throws InvalidCastException if the source is a different condition type.
            // Fields are copied directly, so the copy is not recorded as a change.
            AverageConditionalFormat averageSource = (AverageConditionalFormat)source;
            this._aboveBelow = averageSource._aboveBelow;
            this._numericStandardDeviation = averageSource._numericStandardDeviation;
        }

        #endregion // InitializeFrom

        #region MeetsCriteria

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
        {
            // Values that cannot be compared as numbers come back as NaN and never match.
            double comparableCellValue = GetComparableCellValue(this.Workbook, cellValue);
            if (double.IsNaN(comparableCellValue))
                return ConditionMatchResult.NoMatch;

            // NaN in the cache means the threshold has not been computed since the last reset.
            double average = this.CachedValue;
            if (double.IsNaN(average))
            {
                average = Utilities.CalculateAverage(this.Workbook, this.Regions);

                int numberOfStandardDeviations = 0;
                FormatConditionAboveBelow aboveBelow = this.AboveBelow;
                // NumericStandardDeviation is ignored for the plain average modes, so only these
                // two modes shift the threshold.
                if (aboveBelow == FormatConditionAboveBelow.AboveStandardDeviation ||
                    aboveBelow == FormatConditionAboveBelow.BelowStandardDeviation)
                     numberOfStandardDeviations = this.NumericStandardDeviation;

                if (numberOfStandardDeviations != 0)
                {
                    double standardDeviation = Utilities.CalculateStandardDeviation(this.Workbook, this.Regions);

                    // Example: average 10, standard deviation 2, BelowStandardDeviation with 1
                    // deviation gives a sign of -1 and a threshold of 8, so a cell holding 7
                    // matches and 9 does not.
                    int numStdDevsSigned = ((this.AboveBelow == FormatConditionAboveBelow.BelowStandardDeviation) ? -1 : 1) * numberOfStandardDeviations;
                    average = average + (numStdDevsSigned * standardDeviation);
                }
                                
                // The cache stores the final threshold, already shifted, not the raw average.
                this.CachedValue = average;
            }

            // A threshold of negative infinity never produces a match.
            if (double.IsNegativeInfinity(average))
                return ConditionMatchResult.NoMatch;

            bool isMatch;
            switch (AboveBelow)
            {
                case FormatConditionAboveBelow.AboveStandardDeviation:
                case FormatConditionAboveBelow.AboveAverage:
                // Any value not named in the other cases is treated as a strict above-threshold
                // test.
                default:
                    isMatch = comparableCellValue > average;
                    break;
                case FormatConditionAboveBelow.BelowStandardDeviation:
                case FormatConditionAboveBelow.BelowAverage:
                    isMatch = comparableCellValue < average;
                    break;
                case FormatConditionAboveBelow.EqualAboveAverage:
                    isMatch = comparableCellValue >= average;
                    break;
                case FormatConditionAboveBelow.EqualBelowAverage:
                    isMatch = comparableCellValue <= average;
                    break;
            }

            return isMatch ? ConditionMatchResult.Match : ConditionMatchResult.NoMatch;
        }

        #endregion // MeetsCriteria

        #endregion // Methods
    }
}
