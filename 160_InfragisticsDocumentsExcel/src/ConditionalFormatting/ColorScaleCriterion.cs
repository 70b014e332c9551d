/*
 * Describes one boundary of a color scale, minimum, midpoint or maximum: which cell value it
 * stands for and which color cells at that value receive. The constructor gives each threshold its
 * starting value type: lowest value, the 50th percentile, or highest value. ValidateValueType
 * keeps the highest and lowest types on the matching boundary, and value changes are forwarded to
 * the owning color scale, which raises them as its own property changes. When no color has been
 * set, FormatColorResolved supplies a built-in default chosen by scale type and threshold.
 */
using System.Drawing;
using Infragistics.Documents.Excel.Serialization.Xlsx;
using Infragistics.Documents.Excel.Serialization;
using System;
using Infragistics.Serialization;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Represents a boundary within a color scale (e.g. maximum, minimum, midpoint).
    /// </summary>
    public sealed class ColorScaleCriterion : CriterionBase
    {
        #region Constants

        /// <summary>
        /// The ChangeInfo table for FormatColor has one entry at FormatColorID; NextID is one past
        /// it.
        /// </summary>
        internal const string FormatColorPropertyName = "FormatColor";

        private const int FormatColorID = 0;
        private const int NextID = 1;

        #endregion // Constants

        #region Member Variables

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// Fixed default colors, chosen by GetDefaultColor from the owner's scale type and this
        /// criterion's threshold when no FormatColor has been set.
        /// </summary>
        private static readonly WorkbookColorInfo _defaultColorMin2Color = new WorkbookColorInfo(Color.FromArgb(255, 255, 113, 40));
        private static readonly WorkbookColorInfo _defaultColorMax2Color = new WorkbookColorInfo(Color.FromArgb(255, 255, 239, 156));
        private static readonly WorkbookColorInfo _defaultColorMin3Color = new WorkbookColorInfo(Color.FromArgb(255, 248, 105, 107));
        private static readonly WorkbookColorInfo _defaultColorMid3Color = new WorkbookColorInfo(Color.FromArgb(255, 255, 235, 132));
        private static readonly WorkbookColorInfo _defaultColorMax3Color = new WorkbookColorInfo(Color.FromArgb(255, 99, 190, 123));

        /// <summary>
        /// The owning color scale; it receives forwarded value changes and supplies the workbook
        /// and scale type.
        /// </summary>
        private ColorScaleConditionalFormat _owner;
        private ColorScaleCriterionThreshold _threshold;
        private WorkbookColorInfo _formatColor;

        #endregion // Member Variables

        #region Constructor

        internal ColorScaleCriterion(ColorScaleConditionalFormat owner, ColorScaleCriterionThreshold threshold)
        {
            _owner = owner;
            _threshold = threshold;

            switch (_threshold)
            {
                case ColorScaleCriterionThreshold.Minimum:
                    this.InternalConditionValue.InitializeValue(FormatConditionValueType.LowestValue);
                    break;
                case ColorScaleCriterionThreshold.Midpoint:
                    // The midpoint starts at the 50th percentile of the region's values.
                    this.InternalConditionValue.InitializeValue(50, FormatConditionValueType.Percentile);
                    break;
                case ColorScaleCriterionThreshold.Maximum:
                    this.InternalConditionValue.InitializeValue(FormatConditionValueType.HighestValue);
                    break;
            }
        }

        #endregion // Constructor

        #region Properties

        #region Public

        #region FormatColor

        /// <summary>
        /// Gets or sets the color to which the formatted cells will be set such that the color appears on the entire interior of the cell unless the cell is configured to override this formatting in some way.
        /// </summary>
        /// <seealso cref="OverlayColorWithExisting"/>
        public WorkbookColorInfo FormatColor
        {
            get { return _formatColor; }
            set
            {
                // Setting the current value again is ignored, so no change is recorded for it.
                if (value != _formatColor)
                    _ChangeInfos[FormatColorID].UpdateField(this, ref _formatColor, value);
            }
        }

        #endregion // FormatColor

        #endregion // Public

        #region Internal

        #region Owner

        internal override ThresholdConditionBase Owner
        {
            get { return _owner; }
        }

        #endregion // Owner

        #region FormatColorResolved

        internal WorkbookColorInfo FormatColorResolved
        {
            // Returns null for a midpoint criterion on a TwoColor scale, since GetDefaultColor has
            // no default for that pair.
            get { return this._formatColor == null ? this.GetDefaultColor(this.Threshold, this._owner.ColorScaleType) : this._formatColor; }
        }

        #endregion // FormatColorResolved

        #region Threshold

        internal ColorScaleCriterionThreshold Threshold
        {
            get { return _threshold; }
        } 

        #endregion // Threshold

        #endregion // Internal 

        #region Private

        #region HasCrossSheetReference

        internal bool HasCrossSheetReference
        {
            get
            {
                // References are judged against the owner's worksheet, so a formula pointing to
                // any other sheet counts as cross-sheet.
                return ConditionBase.HasCrossSheetReferenceHelper(this.Formula, this.Owner.Worksheet);
            }
        }

        #endregion // HasCrossSheetReference

        #region GetDefaultColor

        /// <summary>
        /// Returns null for any pair of threshold and scale type not listed, such as Midpoint with
        /// TwoColor.
        /// </summary>
        private WorkbookColorInfo GetDefaultColor(ColorScaleCriterionThreshold threshold, ColorScaleType type)
        {
            WorkbookColorInfo resultColor = null;
            switch (type)
            {
                case ColorScaleType.TwoColor:
                    switch (threshold)
                    {
                        case ColorScaleCriterionThreshold.Minimum:
                            resultColor = _defaultColorMin2Color;
                            break;
                        case ColorScaleCriterionThreshold.Maximum:
                            resultColor = _defaultColorMax2Color;
                            break;
                    }
                    break;
                case ColorScaleType.ThreeColor:
                    switch (threshold)
                    {
                        case ColorScaleCriterionThreshold.Minimum:
                            resultColor = _defaultColorMin3Color;
                            break;
                        case ColorScaleCriterionThreshold.Midpoint:
                            resultColor = _defaultColorMid3Color;
                            break;
                        case ColorScaleCriterionThreshold.Maximum:
                            resultColor = _defaultColorMax3Color;
                            break;
                    }
                    break;
            }

            return resultColor;
        }

        #endregion // GetDefaultColor

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[1];

            ChangeInfo.PopulateArray(changeInfos, ColorScaleCriterion.FormatColorID,
                CreateChangeInfo(FormatColorPropertyName,
                (d) => d.FormatColor,
                (d, v) => d.FormatColor = v));

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<ColorScaleCriterion, TValue> getter, Action<ColorScaleCriterion, TValue> setter, Action<ColorScaleCriterion, TValue> setterCore = null, 
            bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ColorScaleCriterion, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
        }

        #endregion // CreateChangeInfo

        #endregion // Private

        #endregion // Properties

        #region Methods

        #region Internal

        #region Clone

        internal ColorScaleCriterion Clone(ColorScaleConditionalFormat targetOwner, bool keepSourceFormatting)
        {
            // The constructor's default value settings are overwritten by InitializeFrom, which
            // copies the source's values.
            ColorScaleCriterion clone = new ColorScaleCriterion(targetOwner, _threshold);
            clone.InitializeFrom(this, keepSourceFormatting);
            return clone;
        }

        #endregion // Clone

        #region InitializeFrom

        internal override void InitializeFrom(CriterionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            ColorScaleCriterion cscSource = (ColorScaleCriterion)source;
            this._threshold = cscSource._threshold;
            // With keepSourceFormatting the color is passed through Utilities.ToResolved with the
            // source owner's workbook, or null if the source has no owner; otherwise the same
            // color object is shared.
            _formatColor = keepSourceFormatting ?
                Utilities.ToResolved(cscSource._formatColor, cscSource._owner != null ? cscSource._owner.Workbook : null) :
                cscSource._formatColor;
        }

        #endregion // InitializeFrom

        #region OnConditionValuePropertyChanged

        internal override void OnConditionValuePropertyChanged(ConditionValue sender, string propertyName)
        {
            // The owner throws if this is a midpoint criterion on a TwoColor scale and the
            // workbook is not loading.
            _owner.OnCriterionPropertyChange(this, propertyName);
        }

        #endregion // OnConditionValuePropertyChanged	

        #region ValidateValueType

        internal override void ValidateValueType(ConditionValue sender, double value, FormatConditionValueType valueType)
        {

            // HighestValue is allowed only on the maximum, LowestValue only on the minimum, and
            // the automatic types on no criterion; every other value type is accepted here.
            bool isMinThreshold = this.Threshold == ColorScaleCriterionThreshold.Minimum;
            bool isMaxThreshold = this.Threshold == ColorScaleCriterionThreshold.Maximum;

            bool isInvalidValue = false;
            switch (valueType)
            {
                case FormatConditionValueType.HighestValue:
                    isInvalidValue = !isMaxThreshold;
                    break;
                case FormatConditionValueType.LowestValue:
                    isInvalidValue = !isMinThreshold;
                    break;
                case FormatConditionValueType.AutomaticMinimum:
                case FormatConditionValueType.AutomaticMaximum:
                    isInvalidValue = true;
                    break;
            }

            if (isInvalidValue)
                throw new ArgumentException(Utilities.GetString("LE_InvalidValueType", valueType));
        }

        #endregion // ValidateValueType

        #region ShouldSerializeFormatColor

        /// <summary>
        /// An unset color is omitted, so readers fall back to the default colors.
        /// </summary>
        internal bool ShouldSerializeFormatColor()
        {
            return this._formatColor != null;
        }


        #endregion // ShouldSerializeFormatColor

        #region ShouldSerialize

        /// <summary>
        /// The criterion is written if either the base state or an explicit color needs saving.
        /// </summary>
        internal override bool ShouldSerialize()
        {
            return base.ShouldSerialize()
                || this.ShouldSerializeFormatColor()
                ;
        }

        #endregion // ShouldSerialize	
        #endregion // Internal

        #region Public

        #region ToString

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Produces text such as "Minimum: " followed by the value.
            return string.Format("{0}: {1}", this.Threshold, this.Value);
        }

        #endregion // ToString

        #endregion // Public

        #endregion // Methods
    }
}
