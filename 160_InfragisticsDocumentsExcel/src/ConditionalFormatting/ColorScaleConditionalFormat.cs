/*
 * Gives each cell a color interpolated between two or three threshold colors according to where
 * its numeric value falls among the resolved minimum, optional midpoint and maximum values. The
 * constructor creates all three ColorScaleCriterion objects whatever the scale type; the midpoint
 * is read during evaluation and cross-sheet checks only for ThreeColor scales. Each criterion
 * keeps its own cache, which this class clears when a cell in the regions changes, when the format
 * is removed or when cached values are dirtied. Property changes on a criterion come back through
 * OnCriterionPropertyChange and are raised as dotted property names on this format.
 */
using System.Collections.Generic;
using System;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsx;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Represents a conditional format that assigns a formatting color for a value range based on cell values that satisfy specific conditions (e.g. greater than or equal to a certain number.)
    /// </summary>
    /// <remarks>
    /// <p class="body">According to the value of each cell in the region, a gradient of colors is used to format the cell.</p>
    /// </remarks>
    public sealed class ColorScaleConditionalFormat : ThresholdConditionBase
    {
        #region Constants

        internal const string MinimumThresholdPropertyName = "MinimumThreshold";
        internal const string MaximumThresholdPropertyName = "MaximumThreshold";
        internal const string MidpointThresholdPropertyName = "MidpointThreshold";

        #endregion // Constants

        #region Member Variables

        /// <summary>
        /// Set at construction or copied by InitializeFrom; there is no public setter.
        /// </summary>
        private ColorScaleType _colorScaleType;
        private ColorScaleCriterion _minimumThreshold;
        private ColorScaleCriterion _maximumThreshold;
        private ColorScaleCriterion _midpointThreshold;

        #endregion // Member Variables

        #region Constructor

        private ColorScaleConditionalFormat()
        {
        }

        /// <summary>
        /// The midpoint criterion is created even for TwoColor, so the three threshold fields are
        /// non-null after this constructor.
        /// </summary>
        internal ColorScaleConditionalFormat(IList<WorksheetRegion> regions, ColorScaleType colorScaleType = ColorScaleType.TwoColor)
            : base(regions, FormatConditionType.ColorScale)
        {
            _colorScaleType = colorScaleType;
            _maximumThreshold = new ColorScaleCriterion(this, ColorScaleCriterionThreshold.Maximum);
            _minimumThreshold = new ColorScaleCriterion(this, ColorScaleCriterionThreshold.Minimum);
            _midpointThreshold = new ColorScaleCriterion(this, ColorScaleCriterionThreshold.Midpoint);
        }

        #endregion // Constructor

        #region Properties

        #region ColorScaleType

        /// <summary>
        /// Gets the number of colors to which a cell helping to define a region for this condition can be compared.
        /// </summary>
        public ColorScaleType ColorScaleType
        {
            get { return _colorScaleType; }
        }

        #endregion // ColorScaleType

        #region HasCrossSheetReference

        internal override bool HasCrossSheetReference
        {
            get
            {
                if (base.HasCrossSheetReference)
                    return true;

                if (_minimumThreshold != null && _minimumThreshold.HasCrossSheetReference)
                    return true;

                // For a TwoColor scale the midpoint is never evaluated, so its formula cannot add
                // a cross-sheet reference.
                if (_colorScaleType == ColorScaleType.ThreeColor && _midpointThreshold != null && _midpointThreshold.HasCrossSheetReference)
                    return true;

                if (_maximumThreshold != null && _maximumThreshold.HasCrossSheetReference)
                    return true;

                return false;
            }
        }

        #endregion // HasCrossSheetReference

        #region MinimumThreshold

        /// <summary>
        /// Gets an object that defines the lower color boundary for this condition.
        /// </summary>
        public ColorScaleCriterion MinimumThreshold
        {
            get { return _minimumThreshold; }
        }

        #endregion // MinimumThreshold

        #region MaximumThreshold

        /// <summary>
        /// Gets an object that defines the upper color boundary for this condition.
        /// </summary>
        public ColorScaleCriterion MaximumThreshold
        {
            get { return _maximumThreshold; }
        }

        #endregion // MaximumThreshold

        #region MidpointThreshold

        /// <summary>
        /// Gets an object that defines the middle color boundary for this condition.
        /// </summary>
        /// <remarks>
        /// <p class="body">The value for this condition is only used when the <see cref="ColorScaleType"/> property is set to ColorScaleType.ThreeColor.</p>
        /// </remarks>
        public ColorScaleCriterion MidpointThreshold
        {
            get { return _midpointThreshold; }
        }

        #endregion // MidpointThreshold

        #endregion // Properties

        #region Methods

        #region CreateInstance

        internal override ConditionBase CreateInstance()
        {
            return new ColorScaleConditionalFormat();
        }

        #endregion // CreateInstance

        #region DirtyCachedValues

        /// <summary>
        /// Replaces the base behavior of resetting CachedValue: this format caches per criterion
        /// rather than in a single value.
        /// </summary>
        internal override void DirtyCachedValues()
        {
            this.ClearCachedValues();
        }

        #endregion // DirtyCachedValues

        #region InitializeFrom

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            ColorScaleConditionalFormat csSource = (ColorScaleConditionalFormat)source;
            this._colorScaleType = csSource._colorScaleType;

            // Each criterion is cloned with this instance as its owner, so change notifications
            // from the copies reach the copy and not the source.
            if (csSource._maximumThreshold != null)
                this._maximumThreshold = csSource._maximumThreshold.Clone(this, keepSourceFormatting);

            if (csSource._midpointThreshold != null)
                this._midpointThreshold = csSource._midpointThreshold.Clone(this, keepSourceFormatting);

            if (csSource._minimumThreshold != null)
                this._minimumThreshold = csSource._minimumThreshold.Clone(this, keepSourceFormatting);
        }

        #endregion // InitializeFrom

        #region IterateFormulas

        /// <summary>
        /// The midpoint's formulas are visited even for TwoColor scales.
        /// </summary>
        internal override void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            base.IterateFormulas(callback);

            if (this._minimumThreshold != null)
                this._minimumThreshold.IterateFormulas(callback);

            if (this._maximumThreshold != null)
                this._maximumThreshold.IterateFormulas(callback);

            if (this._midpointThreshold != null)
                this._midpointThreshold.IterateFormulas(callback);
        }
        #endregion //IterateFormulas

        #region OnCellInRegionChanged

        internal override void OnCellInRegionChanged()
        {
            base.OnCellInRegionChanged();
            // Criterion caches are cleared here so each threshold value is resolved again on the
            // next evaluation.
            ClearCachedValues();
        }

        #endregion // OnCellInRegionChanged

        #region OnRemoved

        internal override void OnRemoved()
        {
            base.OnRemoved();
            ClearCachedValues();
        }

        #endregion // OnRemoved

        #region OnUndoRemove

        internal override void OnUndoRemove()
        {
            base.OnUndoRemove();
        }

        #endregion // OnUndoRemove

        #region ShiftFormulasImpl

        /// <summary>
        /// The thresholds are shifted before the base conditions; each criterion adjusts its own
        /// formula references.
        /// </summary>
        internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, Object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            if (_minimumThreshold != null)
                ((ISupportFormulaShifts)this._minimumThreshold).ShiftFormulas(callback, shiftOperation, operationOverride);

            if (_maximumThreshold != null)
                ((ISupportFormulaShifts)this._maximumThreshold).ShiftFormulas(callback, shiftOperation, operationOverride);

            if (_midpointThreshold != null)
                ((ISupportFormulaShifts)this._midpointThreshold).ShiftFormulas(callback, shiftOperation, operationOverride);

            base.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
        }

        #endregion // ShiftFormulasImpl

        #region ClearCachedValues

        /// <summary>
        /// Each criterion's cached resolved value is discarded; it is recomputed the next time
        /// MeetsCriteria resolves it.
        /// </summary>
        internal void ClearCachedValues()
        {
            if (this._minimumThreshold != null)
                this._minimumThreshold.ClearCache();
            if (this._midpointThreshold != null)
                this._midpointThreshold.ClearCache();
            if (this._maximumThreshold != null)
                this._maximumThreshold.ClearCache();
        }

        #endregion // ClearCachedValues	

        #region InterpolateColorValue

        /// <summary>
        /// Interpolates one color channel; percent is expected between 0 and 1 so the result lies
        /// between from and to.
        /// </summary>
        private byte InterpolateColorValue(byte from, byte to, double percent)
        {
            int diff = (int)to - (int)from;
            if (diff == 0)
                return from;

            // The product is kept as an int, so a descending channel gives a negative adder.
            // Example: from 200, to 100, percent 0.5 gives adder -50 and a
            // result of 150.
            int adder = (int)((double)diff * percent);
            return (byte)((int)from + (int)adder);
        }

        #endregion //InterpolateColorValue

        #region OnCriterionPropertyChange
        internal void OnCriterionPropertyChange(ColorScaleCriterion sender, string propertyName)
        {
            Workbook workbook = Workbook;
            // Notifications are skipped while the workbook is loading and when the format is not
            // attached to a workbook.
            if (workbook != null && workbook.IsLoading == false)
            {
                string wrapperPropertyName = null;
                switch (sender.Threshold)
                {
                    case ColorScaleCriterionThreshold.Minimum:
                        wrapperPropertyName = MinimumThresholdPropertyName;
                        break;
                    case ColorScaleCriterionThreshold.Maximum:
                        wrapperPropertyName = MaximumThresholdPropertyName;
                        break;
                    case ColorScaleCriterionThreshold.Midpoint:
                        // A two-color scale rejects changes to its midpoint criterion by throwing.
                        if (_colorScaleType == ColorScaleType.TwoColor)
                            throw new Exception("This instance supports only the minimum and maximum thresholds.");
                        wrapperPropertyName = MidpointThresholdPropertyName;
                        break;
                }

                // The raised name combines the threshold property and the inner property, as in
                // "MinimumThreshold." followed by the inner name.
                RaisePropertyChangedNotification(string.Format("{0}.{1}", wrapperPropertyName, propertyName));
            }
        }
        #endregion

        #region MeetsCriteria

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            // Cells the base class excludes from processing never receive a color.
            if (this.ShouldProcessCell(cellRef) == false)
                return ConditionMatchResult.NoMatch;

            double doubleCellValue = ConditionBase.GetCellValueForComparision(this.Workbook, cellValue, cellRef, null);
            if (double.IsNaN(doubleCellValue))
                return ConditionMatchResult.NoMatch;

            // Both end values are resolved for this cell; if either cannot be resolved as a number
            // the cell gets no color.
            double minValue = GetResolvedConditionValue(rowIndex, columnIndex, this.MinimumThreshold.InternalConditionValue, cellRef);
            double maxValue = GetResolvedConditionValue(rowIndex, columnIndex, this.MaximumThreshold.InternalConditionValue, cellRef);

            if (double.IsNaN(minValue) || double.IsNaN(maxValue))
                return ConditionMatchResult.NoMatch;

            WorkbookColorInfo specificTargetColor = null;

            // The maximum test runs first, so a value meeting both this and the minimum test takes
            // the maximum color.
            if (maxValue <= doubleCellValue)
            {
                specificTargetColor = this.MaximumThreshold.FormatColor;
            }
            else if (minValue >= doubleCellValue)
            {
                specificTargetColor = this.MinimumThreshold.FormatColor;
            }
            else
            {
                WorkbookColorInfo fromColor = null;
                WorkbookColorInfo toColor = null;

                // The midpoint is resolved only for ThreeColor scales; if it resolves to NaN the
                // cell is colored as on a two-color scale between minimum and maximum.
                double midValue = ((this.ColorScaleType == ColorScaleType.ThreeColor) ? GetResolvedConditionValue(rowIndex, columnIndex, this.MidpointThreshold.InternalConditionValue, cellRef) : double.NaN);

                double fromValue = 0;
                double toValue = 0;

                #region Determine source and destination colors
                if (double.IsNaN(midValue) == false)
                {
                    // A value exactly at the midpoint takes the midpoint color with no
                    // interpolation.
                    if (midValue == doubleCellValue)
                    {
                        fromColor = toColor = this.MidpointThreshold.FormatColor;
                    }
                    else if (midValue > doubleCellValue)
                    {
                        fromValue = minValue;
                        toValue = midValue;

                        fromColor = this.MinimumThreshold.FormatColor;
                        toColor = this.MidpointThreshold.FormatColor;
                    }
                    else
                    {
                        fromValue = midValue;
                        toValue = maxValue;

                        fromColor = this.MidpointThreshold.FormatColor;
                        toColor = this.MaximumThreshold.FormatColor;
                    }
                }
                else
                {
                    fromValue = minValue;
                    toValue = maxValue;
                    fromColor = this.MinimumThreshold.FormatColor;
                    toColor = this.MaximumThreshold.FormatColor;
                }
                #endregion // Determine source and destination colors

                double totalValueDiff = toValue - fromValue;

                // If one end color is null the other is used unchanged; if both are null the cell
                // gets no color.
                if (fromColor == null)
                    specificTargetColor = toColor;
                else if (toColor == null)
                    specificTargetColor = fromColor;
                else if (fromColor == toColor ||
                    totalValueDiff == 0)
                    specificTargetColor = fromColor;
                else
                {
                    System.Drawing.Color fromSystemColor = fromColor.GetResolvedColor(this.Workbook);
                    System.Drawing.Color toSystemColor = toColor.GetResolvedColor(this.Workbook);

                    double numerator = doubleCellValue - fromValue;
                    // Example: from value 0, to value 100, cell value 25 gives percent 0.25; a red
                    // channel going from 248 to 99 changes by -149, the int product is -37, and
                    // the result is 211.
                    double percent = Math.Abs(numerator / totalValueDiff);

                    // Alpha is interpolated the same way as the red, green and blue channels.
                    System.Drawing.Color resultingColor = System.Drawing.Color.FromArgb(
                        InterpolateColorValue(fromSystemColor.A, toSystemColor.A, percent),
                        InterpolateColorValue(fromSystemColor.R, toSystemColor.R, percent),
                        InterpolateColorValue(fromSystemColor.G, toSystemColor.G, percent),
                        InterpolateColorValue(fromSystemColor.B, toSystemColor.B, percent));

                    specificTargetColor = new WorkbookColorInfo(resultingColor);
                }
            }

            if (specificTargetColor == null)
                return ConditionMatchResult.NoMatch;
            else
                return new ConditionMatchResult(specificTargetColor);
        }

        #endregion  // MeetsCriteria
        #endregion //Methods
    }
}
