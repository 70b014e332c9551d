using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Serialization;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A type of conditional format that uses data bars to show values in cells in a range.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// <b>DataBarConditionalFormat</b> uses data bars, or horizontal bars, to depict values in cells. The length of
    /// the bar represents the cell's value. A longer bar represents a higher value, while a shorter bar represents a
    /// lower value. Data bars are often used in ranges, where the smallest value in the range represents no bar and
    /// the largest value represents the longest bar.
    /// </para>
    /// <para class="body">
    /// Use classes derived from <see cref="ConditionalFormatCollection"/> to add and remove conditional formats from
    /// a <see cref="Worksheet"/>.
    /// </para>
    /// <para class="body">
    /// To learn more about conditional formatting, including how to copy, paste, and clear conditional formats, see
    /// <see cref="ConditionalFormatBase"/>.
    /// </para>
    /// </remarks>
    /// <seealso cref="ConditionalFormatBase"/>
    /// <seealso cref="ConditionalFormatCollection"/>
    /// <seealso cref="ColumnConditionalFormatCollection"/>
    /// <seealso cref="RowConditionalFormatCollection"/>
    /// <seealso cref="WorksheetConditionalFormatCollection"/>
    /// <seealso cref="WorksheetConditionalFormatDataCollection"/>
    /// <seealso cref="DataBarAxisPosition"/>
    /// <seealso cref="DataBarDirection"/>
    /// <seealso cref="DataBarFillType"/>
    public sealed class DataBarConditionalFormat : ThresholdConditionBase
    {
        #region Member variables

        internal const string AxisColorPropertyName = "AxisColor";
        internal const string AxisPositionPropertyName = "AxisPosition";
        internal const string BarBorderColorPropertyName = "BarBorderColor";
        internal const string BarColorPropertyName = "BarColor";
        internal const string BarFillTypePropertyName = "BarFillType";
        internal const string DirectionPropertyName = "Direction";
        internal const string MinPointPropertyName = "MinPoint";
        internal const string MaxPointPropertyName = "MaxPoint";
        internal const string NegativeBarFormatPropertyName = "NegativeBarFormat";
        internal const string FillPercentMaxPropertyName = "FillPercentMax";
        internal const string FillPercentMinPropertyName = "FillPercentMin";
        internal const string ShowValuePropertyName = "ShowValue";
        internal const string ShowBorderPropertyName = "ShowBorder";

        internal const int FillPercentMinDefaultValue = 0;
        internal const int FillPercentMaxDefaultValue = 100;

        private WorkbookColorInfo _axisColor;
        private DataBarAxisPosition _axisPosition;
        private WorkbookColorInfo _barBorderColor;
        private WorkbookColorInfo _barColor;
        private DataBarFillType _barFillType;
        private DataBarDirection _direction;
        private ConditionValue _maxPoint;
        private ConditionValue _minPoint;
        private NegativeBarFormat _negativeBarFormat;
        private int _fillPercentMax;
        private int _fillPercentMin;
        private bool _showValue;
        private bool _showBorder;

        #endregion // Member variables

        #region Static variables

        /// <summary>
        /// Must be initialized before any property setter runs; the array is indexed by the ID
        /// constants below, so it has NextID slots.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// Used by BarColorResolved whenever no explicit BarColor has been assigned.
        /// </summary>
        private static readonly WorkbookColorInfo _defaultBarColor = new WorkbookColorInfo(Utilities.ColorFromArgb(99, 142, 198));
        /// <summary>
        /// Default border for data bars when BarBorderColor is null; the trailing flags mark it as
        /// not fixed and as contrasting with the background.
        /// </summary>
        private static readonly WorkbookColorInfo _defaultBarBorderColor = new WorkbookColorInfo(
            Utilities.ColorFromArgb(0, 0, 0),
            null,
            null, false, true); // (not IsFixed, ContrastToBackground )

        #endregion // Static variables

        #region ID constants

        private const int AxisColorID = 0;
        private const int AxisPositionID = 1;
        private const int BarColorID = 2;
        private const int BarBorderColorID = 3;
        private const int BarFillTypeID = 4;
        private const int DirectionID = 5;
        private const int FillPercentMaxID = 6;
        private const int FillPercentMinID = 7;
        private const int ShowBorderID = 8;
        private const int ShowValueID = 9;

        /// <summary>
        /// Array size for _ChangeInfos; a new ID must be added before this and NextID raised to
        /// match.
        /// </summary>
        private const int NextID = 10;

        #endregion // ID constants

        #region Constructor

        /// <summary>
        /// Used only by CreateInstance, which builds a blank copy that InitializeFrom then fills
        /// in.
        /// </summary>
        private DataBarConditionalFormat()
        {
        }

        internal DataBarConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.DataBar)
        {
            // The public constructor sets the full 0..100 fill range, shows the cell value and
            // hides the border; colors stay null so the resolved defaults apply.
            _fillPercentMin = FillPercentMinDefaultValue;
            _fillPercentMax = FillPercentMaxDefaultValue;
            _showValue = true;
            _showBorder = false;
        }

        #endregion // Constructor

        #region Base class overrides

        internal override ConditionBase CreateInstance()
        {
            return new DataBarConditionalFormat();
        }

        internal override void DirtyCachedValues()
        {
            this.ClearCache();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            // The source is assumed to be the same type; any other type gives null here and the
            // field reads below fail.
            DataBarConditionalFormat db = source as DataBarConditionalFormat;

            // With keepSourceFormatting, theme-based colors are resolved against this workbook, so
            // copying to another workbook keeps the visible color.
            _axisColor = keepSourceFormatting ? Utilities.ToResolved(db._axisColor, this.Workbook) : db._axisColor;
            _axisPosition = db._axisPosition;
            _barBorderColor = keepSourceFormatting ? Utilities.ToResolved(db._barBorderColor, this.Workbook) : db._barBorderColor;
            _barColor = keepSourceFormatting ? Utilities.ToResolved(db._barColor, this.Workbook) : db._barColor;
            _barFillType = db._barFillType;
            _direction = db._direction;
            _fillPercentMax = db._fillPercentMax;
            _fillPercentMin = db._fillPercentMin;
            // MinPoint and MaxPoint objects are shared with the source, not cloned, so the copy
            // and the source point at the same ConditionValue instances.
            _maxPoint = db._maxPoint;
            _minPoint = db._minPoint;
            _showBorder = db._showBorder;
            _showValue = db._showValue;
            // Only cloned when the source has one; otherwise the property getter creates it lazily
            // on first use.
            if (db._negativeBarFormat != null)
            {
                _negativeBarFormat = db._negativeBarFormat.Clone(this, keepSourceFormatting);
            }
        }

        internal override void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            base.IterateFormulas(callback);

            // Points that were never accessed stay null and are skipped; only points that carry a
            // formula are reported.
            if (_maxPoint != null && _maxPoint.Formula != null)
                callback(this.Worksheet, _maxPoint.Formula);
            if (_minPoint != null && _minPoint.Formula != null)
                callback(this.Worksheet, _minPoint.Formula);
        }

        internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // The min and max formulas are shifted before the base ones; null points have nothing
            // to shift.
            if (_maxPoint != null)
                ((ISupportFormulaShifts)_maxPoint).ShiftFormulas(callback, shiftOperation, operationOverride);
            if (_minPoint != null)
                ((ISupportFormulaShifts)_minPoint).ShiftFormulas(callback, shiftOperation, operationOverride);

            base.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
        }
        #endregion // Base class overrides

        #region Properties

        #region Public

        #region AxisColor

        /// <summary>
        /// Gets or sets the color of the axis between negative and positive bar values.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// When the <see cref="AxisPosition"/> value is <b>Automatic</b> or <b>Midpoint</b>, the <b>AxisColor</b> is
        /// used to color the axis (a vertical line) that separates the positive and negative bar values.
        /// </para>
        /// </remarks>
        public WorkbookColorInfo AxisColor
        {
            get { return _axisColor; }
            set
            {
                // Skipping equal values avoids recording an undo entry or raising a change
                // notification when nothing changed.
                if (value != _axisColor)
                    _ChangeInfos[AxisColorID].UpdateField(this, ref _axisColor, value);
            }
        }

        #endregion // AxisColor

        #region AxisPosition

        /// <summary>
        /// Gets or sets where the axis between positive and negative values is located.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Each <see cref="DataBarConditionalFormat"/> has a <b>DataBarAxisPosition</b> value that specifies where the
        /// axis between the positive and negative values are located.
        /// </para>
        /// <para class="note">
        /// <b>Note:</b> Users can edit the axis by using the Excel user interface.
        /// </para>
        /// </remarks>
        public DataBarAxisPosition AxisPosition
        {
            get { return _axisPosition; }
            set
            {
                if (value != _axisPosition)
                    _ChangeInfos[AxisPositionID].UpdateField(this, ref _axisPosition, value);
            }
        }

        #endregion // AxisPosition

        #region BarColor

        /// <summary>
        /// Gets or sets the color of data bars used to display positive values.
        /// </summary>
        /// <seealso cref="NegativeBarFormat.BarColor"/>
        public WorkbookColorInfo BarColor
        {
            get { return _barColor; }
            set
            {
                if (value != _barColor)
                    _ChangeInfos[BarColorID].UpdateField(this, ref _barColor, value);
            }
        }

        /// <summary>
        /// Never returns null: it falls back to the static default bar color.
        /// </summary>
        internal WorkbookColorInfo BarColorResolved
        {
            get
            {
                if (_barColor != null)
                    return _barColor;

                return _defaultBarColor;
            }
        }

        #endregion // BarColor

        #region BarBorderColor

        /// <summary>
        /// Gets or sets the color of the <b>BarBorderColor</b>.
        /// </summary>
        /// <seealso cref="NegativeBarFormat.BarBorderColor"/>
        /// <remarks>
        /// <para class="body">
        /// Each <b>DataBarConditionalFormat</b> instance can have its own <b>BarBorderColor</b> value that determines the
        /// color of the border around the data bars displayed in a worksheet. The pattern is that the <b>NegativeBarFormat</b>
        /// instance in a <b>DataBarConditionalFormat</b> instance has its own <b>BarBorderColor</b> value, too.
        /// </para>
        /// </remarks>
        public WorkbookColorInfo BarBorderColor
        {
            get { return _barBorderColor; }
            set
            {
                if (value != _barBorderColor)
                    _ChangeInfos[BarBorderColorID].UpdateField(this, ref _barBorderColor, value);
            }
        }

        /// <summary>
        /// Never returns null: it falls back to DefaultBarBorderColor.
        /// </summary>
        internal WorkbookColorInfo BarBorderColorResolved
        {
            get
            {
                if (_barBorderColor != null)
                    return _barBorderColor;

                return DefaultBarBorderColor;
            }
        }

        internal static WorkbookColorInfo DefaultBarBorderColor
        {
            get
            {
                return _defaultBarBorderColor;
            }
        }

        #endregion // BarBorderColor

        #region BarFillType

        /// <summary>
        /// Gets or sets the <see cref="DataBarFillType"/> object, which indicates the method to fill data bars with color.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Each <b>DataBarConditionalFormat</b> instance has a <b>BarFillType</b> value that determines the method to fill the
        /// data bars with color.
        /// </para>
        /// </remarks>
        public DataBarFillType BarFillType
        {
            get { return _barFillType; }
            set
            {
                if (value != _barFillType)
                    _ChangeInfos[BarFillTypeID].UpdateField(this, ref _barFillType, value);
            }
        }

        #endregion // BarFillType

        #region Direction

        /// <summary>
        /// Gets or sets the <see cref="DataBarDirection" /> object, which indicates whether data bars move left to
        /// right or right to left in the worksheet.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Each <b>DataBarConditionalFormat</b> instance has a <b>Direction</b> that determines whether the data bars move
        /// from left to right or from right to left in the worksheet.
        /// </para>
        /// </remarks>
        public DataBarDirection Direction
        {
            get { return _direction; }
            set
            {
                if (value != _direction)
                    _ChangeInfos[DirectionID].UpdateField(this, ref _direction, value);
            }
        }

        #endregion //Direction

        #region MaxPoint

        /// <summary>
        /// Gets the <see cref="ConditionValue"/> object that represents the maximum for the bar. 
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Data bars provide a visual representation of the values in the worksheet, which by default means that the smallest
        /// value in the worksheet matches the minimum data bar, and the largest value matches the maximum data bar. To change
        /// the values that match the maximum and minimum bars, access the <b>ConditionValue</b> object under the property
        /// <b>MaxPoint</b> for the upper boundary value, and <b>MinPoint</b> for the lower boundary value.
        /// </para>
        /// </remarks>
        public ConditionValue MaxPoint
        {
            get
            {
                // Created lazily with an AutomaticMaximum type; the field stays null until first
                // read, and SerializeAsX14 relies on that.
                if (_maxPoint == null)
                {
                    // ValidateValueType is passed as the validator so this point can never take a
                    // minimum-only value type.
                    _maxPoint = new ConditionValue(this, OnConditionValuePropertyChanged, ValidateValueType);
                    _maxPoint.InitializeValue(FormatConditionValueType.AutomaticMaximum);
                }

                return _maxPoint;
            }
        }

        #endregion //MaxPoint

        #region MinPoint

        /// <summary>
        /// Gets the <see cref="ConditionValue"/> object that represents the minimum for the bar. 
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Data bars provide a visual representation of the values in the worksheet, which by default means that the smallest
        /// value in the worksheet matches the minimum data bar, and the largest value matches the maximum data bar. To change
        /// the values that match the maximum and minimum bars, access the <b>ConditionValue</b> object under the property
        /// <b>MaxPoint</b> for the upper boundary value, and <b>MinPoint</b> for the lower boundary value.
        /// </para>
        /// </remarks>
        public ConditionValue MinPoint
        {
            get
            {
                // Created lazily with an AutomaticMinimum type; the mirror of MaxPoint.
                if (_minPoint == null)
                {
                    _minPoint = new ConditionValue(this, OnConditionValuePropertyChanged, ValidateValueType);
                    _minPoint.InitializeValue(FormatConditionValueType.AutomaticMinimum);
                }

                return _minPoint;
            }
        }

        #endregion // MinPoint
        
        #region NegativeBarFormat

        /// <summary>
        /// Gets the <see cref="NegativeBarFormat"/> object that specifies formatting information for negative data bars
        /// when a negative value is present.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Data bars display values on a scale represented by bars. The smallest amount on the scale is displayed as a bar with
        /// no length, while the value of the greatest amount on the scale is represented as a bar that extends across the full
        /// width of the worksheet cell. The color of the data bar is determined by the range of the cell values, where the
        /// color of the positive bars will vary toward one direction, while the coloring of negative bars will begin
        /// at the full difference of the positive side and end with no difference where the two range limits merge. 
        /// </para>
        /// <para class="body">
        /// <img src="CondFmtNegBarFmt.png"/>
        /// </para>
        /// </remarks>
        public NegativeBarFormat NegativeBarFormat
        {
            get
            {
                // Created on first read, so a null field means defaults were never touched;
                // SerializeAsX14 and InitializeFrom test for that.
                if (_negativeBarFormat == null)
                {
                    _negativeBarFormat = new NegativeBarFormat(this, OnNegativeBarFormatPropertyChanged);
                }
                return _negativeBarFormat;
            }
        }

        #endregion // NegativeBarFormat

        #region FillPercentMax

        /// <summary>
        /// The percent of cell width the largest bar can use. The value must be between 0 and 100.
        /// </summary>
        public int FillPercentMax
        {
            get { return _fillPercentMax; }
            set
            {
                // Only the 0..100 range of a single value is checked here; Min greater than Max is
                // allowed and is handled at evaluation time by swapping.
                if (value != _fillPercentMax)
                {
                    ValidatePercentValue(value, FillPercentMaxPropertyName);
                    _ChangeInfos[FillPercentMaxID].UpdateField(this, ref _fillPercentMax, value);
                }
            }
        }

        #endregion // FillPercentMax

        #region FillPercentMin

        /// <summary>
        /// Gets or sets the percent of cell width the smallest bar can use. The value must be between 0 and 100.
        /// </summary>
        public int FillPercentMin
        {
            get { return _fillPercentMin; }
            set
            {
                if (value != _fillPercentMin)
                {
                    ValidatePercentValue(value, FillPercentMinPropertyName);
                    _ChangeInfos[FillPercentMinID].UpdateField(this, ref _fillPercentMin, value);
                }
            }
        }

        #endregion // FillPercentMin

        #region ShowBorder

        /// <summary>
        /// Indicates whether there is a border on the displayed data bars.
        /// </summary>
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                if (value != _showBorder)
                    _ChangeInfos[ShowBorderID].UpdateField(this, ref _showBorder, value);
            }
        }

        #endregion // ShowBorder

        #region ShowValue

        /// <summary>
        /// Indicates whether cell's text value is displayed in the cell.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// If <b>true</b>, each data bar has a formatted text value displayed for the cell, if one exists. If <b>false</b>, each
        /// formatted text value is suppressed and not displayed.
        /// </para>
        /// </remarks>
        public bool ShowValue
        {
            get { return _showValue; }
            set
            {
                if (value != _showValue)
                    _ChangeInfos[ShowValueID].UpdateField(this, ref _showValue, value);
            }
        }

        #endregion // ShowValue

        #endregion // Public

        #region Internal

        /// <summary>
        /// A min or max formula that refers to another sheet also counts, in addition to the base
        /// condition's own references.
        /// </summary>
        internal override bool HasCrossSheetReference
        {
            get
            {
                if (base.HasCrossSheetReference)
                    return true;

                Formula minFormula = _minPoint != null ? _minPoint.Formula : null;
                Formula maxFormula = _maxPoint != null ? _maxPoint.Formula : null;

                return
                    ConditionBase.HasCrossSheetReferenceHelper(minFormula, this.Worksheet) ||
                    ConditionBase.HasCrossSheetReferenceHelper(maxFormula, this.Worksheet);

            }
        }

        /// <summary>
        /// True when any setting goes beyond the plain data bar defaults (lowest to highest,
        /// gradient fill, no border color, automatic axis, untouched negative format), so it needs
        /// the extended record form.
        /// </summary>
        internal bool SerializeAsX14
        {
            get
            {
                if (this.HasCrossSheetReference || this.Formula != null)
                    return true;

                // A point that was never created counts as default, even though the lazy default
                // type is Automatic rather than LowestValue or HighestValue.
                if (_minPoint != null && _minPoint.ValueType != FormatConditionValueType.LowestValue)
                    return true;

                if (_maxPoint != null && _maxPoint.ValueType != FormatConditionValueType.HighestValue)
                    return true;

                if (_barFillType != DataBarFillType.Gradient)
                    return true;

                if (_barBorderColor != null)
                    return true;

                if (_axisPosition != DataBarAxisPosition.Automatic)
                    return true;

                if (_negativeBarFormat != null && _negativeBarFormat.ShouldSerialize())
                    return true;

                return false;
            }
        }

        #endregion // Internal

        #endregion // Properties

        #region Methods

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            Func<DataBarConditionalFormat, TValue> getter,
            Action<DataBarConditionalFormat, TValue> setter,
            Action<DataBarConditionalFormat, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<DataBarConditionalFormat, TValue>(
                name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        /// <summary>
        /// Each entry pairs a property name with getter and setter lambdas; the setter goes back
        /// through the public property, so undo and redo also pass validation.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, AxisColorID,
                CreateChangeInfo<WorkbookColorInfo>(
                AxisColorPropertyName,
                d => d.AxisColor, (d, v) => d.AxisColor = v));

            ChangeInfo.PopulateArray(infos, AxisPositionID,
                CreateChangeInfo<DataBarAxisPosition>(
                AxisPositionPropertyName,
                d => d.AxisPosition, (d, v) => d.AxisPosition = v));

            ChangeInfo.PopulateArray(infos, BarColorID,
                CreateChangeInfo<WorkbookColorInfo>(
                BarColorPropertyName,
                d => d.BarColor, (d, v) => d.BarColor = v));

            ChangeInfo.PopulateArray(infos, BarBorderColorID,
                CreateChangeInfo<WorkbookColorInfo>(
                BarBorderColorPropertyName,
                d => d.BarBorderColor, (d, v) => d.BarBorderColor = v));

            ChangeInfo.PopulateArray(infos, BarFillTypeID,
                CreateChangeInfo<DataBarFillType>(
                BarFillTypePropertyName,
                d => d.BarFillType, (d, v) => d.BarFillType = v));

            ChangeInfo.PopulateArray(infos, DirectionID,
                CreateChangeInfo<DataBarDirection>(
                DirectionPropertyName,
                d => d.Direction, (d, v) => d.Direction = v));

            ChangeInfo.PopulateArray(infos, FillPercentMaxID,
                CreateChangeInfo<int>(
                FillPercentMaxPropertyName,
                d => d.FillPercentMax, (d, v) => d.FillPercentMax = v));

            ChangeInfo.PopulateArray(infos, FillPercentMinID,
                CreateChangeInfo<int>(
                FillPercentMinPropertyName,
                d => d.FillPercentMin, (d, v) => d.FillPercentMin = v));

            ChangeInfo.PopulateArray(infos, ShowBorderID,
                CreateChangeInfo<bool>(
                ShowBorderPropertyName,
                d => d.ShowBorder, (d, v) => d.ShowBorder = v));

            ChangeInfo.PopulateArray(infos, ShowValueID,
                CreateChangeInfo<bool>(
                ShowValuePropertyName,
                d => d.ShowValue, (d, v) => d.ShowValue = v));

            return infos;
        }

        /// <summary>
        /// Drops the cached resolved threshold values so they are computed again on the next
        /// evaluation.
        /// </summary>
        internal void ClearCache()
        {
            if (_minPoint != null)
                _minPoint.ClearCache();

            if (_maxPoint != null)
                _maxPoint.ClearCache();
        }

        internal void OnNegativeBarFormatPropertyChanged(string propertyName)
        {
            Workbook workbook = this.Workbook;
            // No notifications are raised while loading or when the format has no workbook.
            if (workbook == null || workbook.IsLoading)
                return;

            // Nested properties are reported with a dotted path, for example
            // "NegativeBarFormat.BarColor".
            string localName = string.Format("NegativeBarFormat.{0}", propertyName);

            this.RaisePropertyChangedNotification(localName);
        }

        internal void OnConditionValuePropertyChanged(ConditionValue sender, string propertyName)
        {
            Workbook workbook = this.Workbook;
            if (workbook == null || workbook.IsLoading)
                return;

            string container = null;

            // A sender that is neither point gives a null container, which produces a name
            // starting with ".".
            if (sender == _maxPoint)
                container = MaxPointPropertyName;
            else if (sender == _minPoint)
                container = MinPointPropertyName;

            string nestedName = string.Format("{0}.{1}", container, propertyName);

            this.RaisePropertyChangedNotification(nestedName);
        }

        /// <summary>
        /// Stops the max point from taking a minimum-only type and the min point from taking a
        /// maximum-only type; the numeric value is not checked.
        /// </summary>
        private void ValidateValueType(ConditionValue sender, double value, FormatConditionValueType valueType)
        {
            bool isMax = sender == _maxPoint;

            bool throwException = false;

            if (isMax)
            {
                if (valueType == FormatConditionValueType.LowestValue ||
                    valueType == FormatConditionValueType.AutomaticMinimum)
                {
                    throwException = true;
                }
            }
            else
            {
                if (valueType == FormatConditionValueType.HighestValue ||
                    valueType == FormatConditionValueType.AutomaticMaximum)
                {
                    throwException = true;
                }
            }

            if (throwException)
                throw new ArgumentException(Utilities.GetString("LE_InvalidValueType", valueType));
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            if (!this.ShouldProcessCell(cellRef))
                return ConditionMatchResult.NoMatch;

            // Non-numeric cells come back as NaN and get no bar.
            double numericValue = GetCellValueForComparision(this.Workbook, cellValue, cellRef, null);
            if (double.IsNaN(numericValue))
                return ConditionMatchResult.NoMatch;

            // The thresholds are resolved per cell, since formula-based points can depend on the
            // position.
            double minimumValue = GetResolvedConditionValue(rowIndex, columnIndex, this.MinPoint, cellRef);
            double maximumValue = GetResolvedConditionValue(rowIndex, columnIndex, this.MaxPoint, cellRef);

            if (Double.IsNaN(minimumValue) || Double.IsNaN(maximumValue))
                return ConditionMatchResult.NoMatch;

            // Both percentages are clamped to 0..100, for example Min = -5 becomes 0 and Max = 150
            // becomes 100.
            int minimumCoef = Math.Max(0,Math.Min(FillPercentMaxDefaultValue,this.FillPercentMin));
            int maximumCoef = Math.Min(FillPercentMaxDefaultValue, Math.Max(0,this.FillPercentMax));
            
            // Swap collapsed values.
            if (minimumCoef > maximumCoef)
            {
                int temp = minimumCoef;
                minimumCoef = maximumCoef;
                maximumCoef = temp;
            }

            // The sign is taken before clamping, so the negative colors follow the raw value even
            // if clamping later moves it.
            bool isNegativeHint = numericValue < 0;

            var barColor = isNegativeHint ? 
                this.NegativeBarFormat.BarColorResolved : 
                this.BarColorResolved;
            var borderColor = !this.ShowBorder ?
                null :
                isNegativeHint ?
                    this.NegativeBarFormat.BarBorderColorResolved :
                    this.BarBorderColorResolved;

           
            // Clamping to the threshold range keeps the computed ratios within 0..1.
            if (numericValue < minimumValue)
                numericValue = minimumValue;
            else if (numericValue > maximumValue)
                numericValue = maximumValue;

                      
            double axisRatio, fillPercentMin, fillPercentMax;
            {
                
            // When every value equals one threshold the range is zero, so each branch below avoids
            // dividing by max minus min.
            if (minimumValue == maximumValue)
            {
                // Both values are the same.
                // Ignore both position and values and position
                // axis on axis color or on side when cell is empty.
                if (this.AxisPosition == DataBarAxisPosition.None
                    || ((this.AxisPosition == DataBarAxisPosition.Automatic) && (minimumValue > 0)))
                {
                    axisRatio = double.NaN;

                    fillPercentMin = 0;
                    // Integer division here, for example Min 10 and Max 90 give (80/2 + 10)/100 =
                    // 0.5.
                    fillPercentMax = ((((maximumCoef - minimumCoef) / 2) + minimumCoef) / 100.0);
                } // Zero value in the middle.
                else if (minimumValue == 0)
                {
                    axisRatio = 0.5;

                    fillPercentMin = 0.5;
                    fillPercentMax = 0.5 + (minimumCoef / 200.0);
                } // Midpoint - the position is too calculated different.
                else if (this.AxisPosition == DataBarAxisPosition.Midpoint)
                {
                    axisRatio = 0.5;
                    if (numericValue < 0)
                    {
                        fillPercentMin = (FillPercentMaxDefaultValue - maximumCoef) / 200.0;
                        fillPercentMax = axisRatio;
                    }
                    else
                    {
                        fillPercentMin = axisRatio;
                        fillPercentMax = 1.0 - ((FillPercentMaxDefaultValue - maximumCoef) / 200.0);
                    }
                } // Both values same and positive.
                else
                {
                    axisRatio = maximumCoef / 100.0;

                    fillPercentMin = (maximumCoef - minimumCoef) / 200.0;
                    fillPercentMax = axisRatio;
                }
            }
            else
            {
                switch (this.AxisPosition)
                {
                    case DataBarAxisPosition.Automatic:
                        {
                            // Both negative or both positive, height is the range percent in the fill range.
                            if (minimumValue >= 0)
                            {
                                // Zero is not used.
                                axisRatio = double.NaN;

                                fillPercentMin = 0;
                                // Example: min 0, max 10, value 5, coefficients 0 and 100 give 0.5
                                // x 1.0 + 0 = 0.5 of the cell width.
                                fillPercentMax = (((numericValue - minimumValue) / (maximumValue - minimumValue)) *
                                                  ((maximumCoef - minimumCoef) / 100.0)) + (minimumCoef / 200.0);
                            }
                            else
                            {                                
                                // Calculate margins around fill range for the data bar and indicator.
                                // In case of many collapsed values there is only one margin for all cells.
                                double marginPercent = (
                                    ((FillPercentMaxDefaultValue - maximumCoef) / 200.0) + // Value count from both sides hence the 200.
                                    (minimumCoef / 200.0));

                                // The height of the data bar cannot exceed the width of the indicator. 
                                double maximumHeightPrecent = (-minimumValue / (maximumValue - minimumValue)) * (1.0 - (marginPercent * 2));

                                // Position the indicator related to the center of the fill area.
                                axisRatio = maximumHeightPrecent + marginPercent;

                                if (numericValue < 0)
                                {
                                    double ratio = -numericValue / -minimumValue;

                                    fillPercentMin = axisRatio - ((ratio * maximumHeightPrecent) + (minimumCoef / 200.0));
                                    fillPercentMax = axisRatio;
                                }
                                else
                                {
                                    double ratio = numericValue / maximumValue;
                                    double maximumRatio = maximumValue / (maximumValue - minimumValue) * (1.0 - (marginPercent * 2));

                                    fillPercentMin = axisRatio;
                                    fillPercentMax = axisRatio + ((ratio * maximumRatio) + (minimumCoef / 200.0));
                                }
                            }
                        }
                        break;
                    case DataBarAxisPosition.Midpoint:
                        {
                            // The axis is always in the middle.
                            axisRatio = 0.5;

                            // Positive values scale against the larger magnitude of the two
                            // thresholds, so both sides of the centre axis share one scale.
                            double range = Math.Max(Math.Max(Math.Abs(minimumValue), maximumValue), 0.0);

                            if (numericValue < 0)
                            {
                                double ratio = -numericValue / System.Math.Max(Math.Abs(minimumValue),maximumValue);

                                fillPercentMin = axisRatio - ((ratio * axisRatio * ((maximumCoef - minimumCoef) / 100.0)) +
                                                              ((minimumCoef / 100.0) * axisRatio));
                                fillPercentMax = axisRatio;
                            }
                            else
                            {
                                double ratio = numericValue / range;

                                fillPercentMin = axisRatio;
                                fillPercentMax = axisRatio + ((ratio * axisRatio * ((maximumCoef - minimumCoef) / 100.0)) +
                                                              ((minimumCoef / 100.0) * axisRatio));
                            }
                        }
                        break;
                    case DataBarAxisPosition.None:
                    default:
                        {
                            axisRatio = double.NaN;

                            fillPercentMin = 0;
                            if (minimumValue == maximumValue)
                            {
                                // Can't be reached here, because the equal case was handled above;
                                // kept only for the default path.
                                fillPercentMax = (((maximumCoef - minimumCoef) / 2) + minimumCoef) / 100.0;
                            }
                            else
                                fillPercentMax = ((numericValue - minimumValue) / (maximumValue - minimumValue)) *
                                                 ((maximumCoef - minimumCoef) / 100.0) + (minimumCoef / 100.0);
                        }
                        break;
                }
            }
            }

            // No axis color when there is no axis.
            var axisColor = double.IsNaN(axisRatio) ? null : AxisColor;

            CellDataBarInfo barInfo = new CellDataBarInfo(
                axisRatio, 
                fillPercentMin,
                fillPercentMax,
                isNegativeHint,
                ShowValue,
                Direction,
                BarFillType,
                axisColor,
                barColor,
                borderColor);

            return new ConditionMatchResult(barInfo);
        }

        /// <summary>
        /// The accepted range is whatever IsPercentageOrPercentileValueInRange allows, which the
        /// property docs give as 0..100.
        /// </summary>
        private static void ValidatePercentValue(double value, string propertyName)
        {
            if (!ConditionBase.IsPercentageOrPercentileValueInRange(value))
                throw new ArgumentOutOfRangeException(Utilities.GetString("LE_FillPercentInvalid", value, propertyName));
        }

        private void ValidatePercentRange()
        {
            if (this.FillPercentMax <= this.FillPercentMin)
                throw new ArgumentOutOfRangeException(Utilities.GetString("LE_FillPercentRangeInvalid", FillPercentMinPropertyName, FillPercentMaxPropertyName));
        }

        #endregion // Methods
    }
}
