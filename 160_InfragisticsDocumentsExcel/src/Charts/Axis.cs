using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using System.Diagnostics;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Class that contains property settings for a single chart axis.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplayString}")]
    public class Axis : ChartObject
    {
        #region Member Variables

        private BitValues _bits = DefaultBitValues;

        private AxisGroup _axisGroup;
        private ChartTitle _axisTitle;
        private TimeUnit _baseUnit;
        private CategoryType _categoryType = CategoryType.AutomaticScale;
        private Axis _crossAxis;
        private AxisCrosses _crosses = AxisCrosses.Automatic;
        /// <summary>
        /// A value of -1 means "not set". The public CrossesAt getter reports it as 0, and
        /// CrossesAtResolved reports it as null.
        /// </summary>
        private double _crossesAt = -1;
        private DisplayUnit _displayUnit = DisplayUnit.None;
        private double _displayUnitCustom;
        private DisplayUnitLabel _displayUnitLabel;
        private double? _gapWidth;
        private double _logBase = 10;
        private ChartGridLines _majorGridLines;
        private TickMark _majorTickMark = TickMark.Cross;
        private double _majorUnit = 1;
        private TimeUnit _majorUnitScale = TimeUnit.Months;
        private double _maximumScale;
        private double _minimumScale;
        private ChartGridLines _minorGridLines;
        private TickMark _minorTickMark = TickMark.Inside;
        /// <summary>
        /// The minor unit starts at 0.2 against a major unit of 1, which satisfies the rule in
        /// SetMajorMinorUnit that the major unit is larger.
        /// </summary>
        private double _minorUnit = DefaultMinorUnit;
        private TimeUnit _minorUnitScale;
        private AxisPosition _position;
        private ScaleType _scaleType = ScaleType.Linear;
        private TickLabelPosition _tickLabelPosition = TickLabelPosition.NextToAxis;
        private TickLabels _tickLabels;
        private int _tickLabelSpacing = 1;
        private ChartTickLines _tickLines;
        private int _tickMarkSpacing = 1;
        private AxisType _type;

        #endregion Member Variables

        #region Bit Constants

        private const int AxisBetweenCategoriesID = 0;
        private const int AxisTitleID = 1;
        private const int BaseUnitID = 2;
        private const int BaseUnitIsAutoID = 3;
        private const int CategoryTypeID = 4;
        private const int CrossesID = 5;
        private const int CrossesAtID = 6;
        private const int DisplayUnitID = 7;
        private const int DisplayUnitCustomID = 8;
        private const int DisplayUnitLabelID = 9;
        private const int GapWidthID = 10;
        private const int LogBaseID = 11;
        private const int MajorGridLinesID = 12;
        private const int MajorTickMarkID = 13;
        private const int MajorUnitID = 14;
        private const int MajorUnitIsAutoID = 15;
        private const int MajorUnitScaleID = 16;
        private const int MaximumScaleID = 17;
        private const int MaximumScaleIsAutoID = 18;
        private const int MinimumScaleID = 19;
        private const int MinimumScaleIsAutoID = 20;
        private const int MinorGridLinesID = 21;
        private const int MinorTickMarkID = 22;
        private const int MinorUnitID = 23;
        private const int MinorUnitIsAutoID = 24;
        private const int MinorUnitScaleID = 25;
        private const int PositionID = 26;
        private const int ReversePlotOrderID = 27;
        private const int ScaleTypeID = 28;
        private const int TickLabelPositionID = 29;
        private const int TickLabelSpacingID = 30;
        private const int TickLabelSpacingIsAutoID = 31;
        private const int TickLinesID = 32;
        private const int TickMarkSpacingID = 33;
        private const int VisibleID = 34;
        private const int NextID = 35;

        #endregion Bit Constants

        #region Default Constants

        internal const double DefaultMajorUnit = 1;
        internal const double DefaultMinorUnit = 0.2;

        // Axis types for Excel format
        internal const int PRIMARY_CATEGORY_AXIS_ID = 0;//0
        internal const int PRIMARY_VALUE_AXIS_ID = 1;//1
        internal const int SECONDARY_VALUE_AXIS_ID = 2;//2
        internal const int SECONDARY_CATEGORY_AXIS_ID = 3;//3
        /// <summary>
        /// This deliberately has the same value as SECONDARY_CATEGORY_AXIS_ID, and AxisID relies on
        /// that.
        /// </summary>
        internal const int SERIES_AXIS_ID = 3; //3

        internal const double MaximumGapWidth = 500;

        #endregion Default Constants

        #region Constructor

        internal Axis(IChartObject owner, AxisType type, AxisGroup group)
            : base(owner)
        {
            _axisGroup = group;
            _type = type;

            // Only a secondary category axis gets special defaults: it crosses at the maximum and
            // starts hidden. Every other axis keeps the field defaults.
            if (type == AxisType.Category && group == AxisGroup.Secondary)
            {
                _crosses = AxisCrosses.Maximum;

                // By default, a secondary category axis is not visible.
                SetBit(BitValues.Visible, false);
            }
        }

        #endregion Constructor

        #region Base Class Overrides

        internal override ChangeInfo GetChangeInfo(int index)
        {
            // The index is one of the ID constants above. Any value outside 0 to NextID - 1
            // throws.
            return _ChangeInfos[index];
        }

		/// <summary>
		/// Called to iterate the object for coordination of formulas.
		/// </summary>
		/// <param name="callback">The method to call for each formula that needs to be processed.
		/// The first parameter provides the sheet on which the chart is located. 
		/// The second parameter specifies the formula.</param>
		internal override void IterateFormulasImpl( Action<Sheet, Formula> callback )
		{
			// Only the title and the display unit label can hold formulas, so these are the only
			// children visited when formulas are processed.
			if ( this._axisTitle != null )
				this._axisTitle.IterateFormulasImpl( callback );

			if ( this._displayUnitLabel != null )
				this._displayUnitLabel.IterateFormulasImpl( callback );
		}

        /// <summary>
        /// Determine whether or not this object references the cells in the region of another or
        /// the same worksheet.
        /// </summary>
        /// <param name="ws">The worksheet on which the region is located. If regions on one
        /// worksheet are being evaluated, then this can be null.</param>
        /// <param name="region">The region to check.</param>
        /// <returns>True if this object references any part of the specified worksheet and
        /// region.</returns>
        internal override bool IsReferencingAnythingInRegionImpl( Worksheet ws, WorksheetRegionAddress region )
        {
            // Any child that references the region makes the whole axis count as referencing it.
            if ( this._axisTitle != null && this._axisTitle.IsReferencingAnythingInRegionImpl( ws, region ) )
                return true;

            if ( this._displayUnitLabel != null && this._displayUnitLabel.IsReferencingAnythingInRegionImpl( ws, region ) )
                return true;

            return false;
        }

        /// <summary>
        /// Called when a notification is to be issued for all cells that have been shifted. If a shift operation
        /// is in progress, the operation will be notified only if it was in the affected region.
        /// </summary>
        /// <param name="callback">The method to call for each object that needs to be processed.
        /// The first parameter to the method is the object which needs to be updated.
        /// The second parameter to the method is user-supplied data specified in the callback argument to this method. </param>
        /// <param name="shiftOperation">The operation that is in progress. Pass null if no operation is in progress.</param>
        /// <param name="operationOverride">Optional override information specified by the operation.</param>
        internal override void OnShiftRegionImpl( Action<IChartObject, object> callback,
            CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride
           )
        {
            if ( this._axisTitle != null )
                this._axisTitle.OnShiftRegionImpl( callback, shiftOperation, operationOverride );

            if ( this._displayUnitLabel != null )
                this._displayUnitLabel.OnShiftRegionImpl( callback, shiftOperation, operationOverride );
        }

        /// <summary>
        /// Called to perform a check for whether or not all formulas are valid after a worksheet
        /// has been removed.
        /// </summary>
        /// <param name="removedWorksheet">The <see cref="Worksheet"/> being removed.</param>
        internal override void VerifyFormulasImpl( Worksheet removedWorksheet )
        {
			if ( this._axisTitle != null )
				this._axisTitle.VerifyFormulasImpl( removedWorksheet );

			if ( this._displayUnitLabel != null )
				this._displayUnitLabel.VerifyFormulasImpl( removedWorksheet );
        }

        #endregion Base Class Overrides

        #region ChangeInfos

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private static ChangeInfo CreateChangeInfo<TValue>(string name,
            ExcelChangeAction changeType, Func<Axis, TValue> getter, Action<Axis, TValue> setter,
            Action<Axis, TValue> setterCore = null, bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<Axis, TValue>(name, changeType, getter, setter, setterCore,
                isUndoable, permissionsRequired);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            // The array is sized by NextID. Each ID constant from 0 to 34 must be filled exactly
            // once below, and a new property needs a new ID placed below NextID.
            var changeInfos = new ChangeInfo[NextID];
            ChangeInfo.PopulateArray(changeInfos, AxisBetweenCategoriesID,
              CreateChangeInfo<bool>("AxisBetweenCategories", ExcelChangeAction.ChartModify, d => d.AxisBetweenCategories,
                    (d, v) => d.AxisBetweenCategories = v));
            ChangeInfo.PopulateArray(changeInfos, AxisTitleID,
              CreateChangeInfo<ChartTitle>("AxisTitle", ExcelChangeAction.ChartModify, d => d.AxisTitle,
                    (d, v) => d.AxisTitle = v));
            ChangeInfo.PopulateArray(changeInfos, BaseUnitID,
              CreateChangeInfo<TimeUnit>("BaseUnit", ExcelChangeAction.ChartModify, d => d.BaseUnit,
                    (d, v) => d.BaseUnit = v));
            ChangeInfo.PopulateArray(changeInfos, BaseUnitIsAutoID,
              CreateChangeInfo<bool>("BaseUnitIsAuto", ExcelChangeAction.ChartModify, d => d.BaseUnitIsAuto,
                    (d, v) => d.BaseUnitIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, CategoryTypeID,
              CreateChangeInfo<CategoryType>("CategoryType", ExcelChangeAction.ChartModify, d => d.CategoryType,
                    (d, v) => d.CategoryType = v));
            ChangeInfo.PopulateArray(changeInfos, CrossesID,
              CreateChangeInfo<AxisCrosses>("Crosses", ExcelChangeAction.ChartModify, d => d.Crosses,
                    (d, v) => d.Crosses = v));
            ChangeInfo.PopulateArray(changeInfos, CrossesAtID,
              CreateChangeInfo<double>("CrossesAt", ExcelChangeAction.ChartModify, d => d.CrossesAt,
                    (d, v) => d.CrossesAt = v));
            ChangeInfo.PopulateArray(changeInfos, DisplayUnitID,
              CreateChangeInfo<DisplayUnit>("DisplayUnit", ExcelChangeAction.ChartModify, d => d.DisplayUnit,
                    (d, v) => d.DisplayUnit = v));
            ChangeInfo.PopulateArray(changeInfos, DisplayUnitCustomID,
              CreateChangeInfo<double>("DisplayUnitCustom", ExcelChangeAction.ChartModify, d => d.DisplayUnitCustom,
                    (d, v) => d.DisplayUnitCustom = v));
            ChangeInfo.PopulateArray(changeInfos, DisplayUnitLabelID,
              CreateChangeInfo<DisplayUnitLabel>("DisplayUnitLabel", ExcelChangeAction.ChartModify, d => d.DisplayUnitLabel,
                    (d, v) => d.DisplayUnitLabel = v));
            ChangeInfo.PopulateArray(changeInfos, GapWidthID,
              CreateChangeInfo<double?>("GapWidth", ExcelChangeAction.ChartModify, d => d.GapWidth,
                    (d, v) => d.GapWidth = v));
            ChangeInfo.PopulateArray(changeInfos, LogBaseID,
              CreateChangeInfo<double>("LogBase", ExcelChangeAction.ChartModify, d => d.LogBase,
                    (d, v) => d.LogBase = v));
            ChangeInfo.PopulateArray(changeInfos, MajorGridLinesID,
              CreateChangeInfo<ChartGridLines>("MajorGridLines", ExcelChangeAction.ChartModify, d => d.MajorGridLines,
                    (d, v) => d.MajorGridLines = v));
            ChangeInfo.PopulateArray(changeInfos, MajorTickMarkID,
              CreateChangeInfo<TickMark>("MajorTickMark", ExcelChangeAction.ChartModify, d => d.MajorTickMark,
                    (d, v) => d.MajorTickMark = v));
            ChangeInfo.PopulateArray(changeInfos, MajorUnitID,
              CreateChangeInfo<double>("MajorUnit", ExcelChangeAction.ChartModify, d => d.MajorUnit,
                    (d, v) => d.MajorUnit = v));
            ChangeInfo.PopulateArray(changeInfos, MajorUnitIsAutoID,
              CreateChangeInfo<bool>("MajorUnitIsAuto", ExcelChangeAction.ChartModify, d => d.MajorUnitIsAuto,
                    (d, v) => d.MajorUnitIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, MajorUnitScaleID,
              CreateChangeInfo<TimeUnit>("MajorUnitScale", ExcelChangeAction.ChartModify, d => d.MajorUnitScale,
                    (d, v) => d.MajorUnitScale = v));
            ChangeInfo.PopulateArray(changeInfos, MaximumScaleID,
              CreateChangeInfo<double>("MaximumScale", ExcelChangeAction.ChartModify, d => d.MaximumScale,
                    (d, v) => d.MaximumScale = v));
            ChangeInfo.PopulateArray(changeInfos, MaximumScaleIsAutoID,
              CreateChangeInfo<bool>("MaximumScaleIsAuto", ExcelChangeAction.ChartModify, d => d.MaximumScaleIsAuto,
                    (d, v) => d.MaximumScaleIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, MinimumScaleID,
              CreateChangeInfo<double>("MinimumScale", ExcelChangeAction.ChartModify, d => d.MinimumScale,
                    (d, v) => d.MinimumScale = v));
            ChangeInfo.PopulateArray(changeInfos, MinimumScaleIsAutoID,
              CreateChangeInfo<bool>("MinimumScaleIsAuto", ExcelChangeAction.ChartModify, d => d.MinimumScaleIsAuto,
                    (d, v) => d.MinimumScaleIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, MinorGridLinesID,
              CreateChangeInfo<ChartGridLines>("MinorGridLines", ExcelChangeAction.ChartModify, d => d.MinorGridLines,
                    (d, v) => d.MinorGridLines = v));
            ChangeInfo.PopulateArray(changeInfos, MinorTickMarkID,
              CreateChangeInfo<TickMark>("MinorTickMark", ExcelChangeAction.ChartModify, d => d.MinorTickMark,
                    (d, v) => d.MinorTickMark = v));
            ChangeInfo.PopulateArray(changeInfos, MinorUnitID,
              CreateChangeInfo<double>("MinorUnit", ExcelChangeAction.ChartModify, d => d.MinorUnit,
                    (d, v) => d.MinorUnit = v));
            ChangeInfo.PopulateArray(changeInfos, MinorUnitIsAutoID,
              CreateChangeInfo<bool>("MinorUnitIsAuto", ExcelChangeAction.ChartModify, d => d.MinorUnitIsAuto,
                    (d, v) => d.MinorUnitIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, MinorUnitScaleID,
              CreateChangeInfo<TimeUnit>("MinorUnitScale", ExcelChangeAction.ChartModify, d => d.MinorUnitScale,
                    (d, v) => d.MinorUnitScale = v));
            ChangeInfo.PopulateArray(changeInfos, ReversePlotOrderID,
              CreateChangeInfo<bool>("ReversePlotOrder", ExcelChangeAction.ChartModify, d => d.ReversePlotOrder,
                    (d, v) => d.ReversePlotOrder = v));
            ChangeInfo.PopulateArray(changeInfos, PositionID,
              CreateChangeInfo<AxisPosition>("Position", ExcelChangeAction.ChartModify, d => d.Position,
                    (d, v) => d.Position = v));
            ChangeInfo.PopulateArray(changeInfos, ScaleTypeID,
              CreateChangeInfo<ScaleType>("ScaleType", ExcelChangeAction.ChartModify, d => d.ScaleType,
                    (d, v) => d.ScaleType = v));
            ChangeInfo.PopulateArray(changeInfos, TickLabelPositionID,
              CreateChangeInfo<TickLabelPosition>("TickLabelPosition", ExcelChangeAction.ChartModify, d => d.TickLabelPosition,
                    (d, v) => d.TickLabelPosition = v));
            ChangeInfo.PopulateArray(changeInfos, TickLabelSpacingID,
              CreateChangeInfo<int>("TickLabelSpacing", ExcelChangeAction.ChartModify, d => d.TickLabelSpacing,
                    (d, v) => d.TickLabelSpacing = v));
            ChangeInfo.PopulateArray(changeInfos, TickLabelSpacingIsAutoID,
              CreateChangeInfo<bool>("TickLabelSpacingIsAuto", ExcelChangeAction.ChartModify, d => d.TickLabelSpacingIsAuto,
                    (d, v) => d.TickLabelSpacingIsAuto = v));
            ChangeInfo.PopulateArray(changeInfos, TickMarkSpacingID,
              CreateChangeInfo<int>("TickMarkSpacing", ExcelChangeAction.ChartModify, d => d.TickMarkSpacing,
                    (d, v) => d.TickMarkSpacing = v));
            ChangeInfo.PopulateArray(changeInfos, TickLinesID,
              CreateChangeInfo<ChartTickLines>("TickLines", ExcelChangeAction.ChartModify, d => d.TickLines,
                    (d, v) => d.TickLines = v));
            ChangeInfo.PopulateArray(changeInfos, VisibleID,
              CreateChangeInfo<bool>("Visible", ExcelChangeAction.ChartModify, d => d.Visible,
                    (d, v) => d.Visible = v));
            return changeInfos;
        }

        #endregion ChangeInfos

        #region Bit Values

        /// <summary>
        /// Each flag takes one bit of a 16-bit short. Visible is at 0x100, so seven more flags fit
        /// before the type is full.
        /// </summary>
        [Flags]
        private enum BitValues : short
        {
            AxisBetweenCategories = 0x01,
            BaseUnitIsAuto = 0x02,
            MajorUnitIsAuto = 0x04,
            MaximumScaleIsAuto = 0x08,
            MinimumScaleIsAuto = 0x10,
            MinorUnitIsAuto = 0x20,
            ReversePlotOrder = 0x40,
            TickLabelSpacingIsAuto = 0x80,
            Visible = 0x100
        };

        #region BitValues Helpers

        private bool GetBit(BitValues val)
        {
            return ((_bits & val) == val);
        }

        private void SetBit(BitValues bit, bool val)
        {
            if (val)
                _bits |= bit;
            else
                _bits = (BitValues)((short)_bits & ~((short)bit));
        }

        /// <summary>
        /// Every boolean stored in the bit field goes through this method, so each change is
        /// recorded for undo and raises a property-changed notification.
        /// </summary>
        private void SetBooleanProperty(int propId, BitValues propBit, bool value)
        {
            VerifyIsMutable();

            bool oldValue = GetBit(propBit);
            // An unchanged value creates no change record and raises no notification.
            if (oldValue == value)
                return;

            // The change is recorded before the bit is changed, and the notification is raised
            // last, after the new value is in place.
            _ChangeInfos[propId].UpdateField<Axis, bool>(this, ref oldValue, value, IsInitializing);
            SetBit(propBit, value);
            ((IChartObject)this).OnPropertyChanged();
        }

        #endregion BitValues Helpers

        /// <summary>
        /// By default every "IsAuto" flag and Visible are set, while AxisBetweenCategories and
        /// ReversePlotOrder are off.
        /// </summary>
        private static readonly BitValues DefaultBitValues =
            BitValues.BaseUnitIsAuto | BitValues.MajorUnitIsAuto | BitValues.MaximumScaleIsAuto
            | BitValues.MinimumScaleIsAuto | BitValues.MinorUnitIsAuto | BitValues.TickLabelSpacingIsAuto
            | BitValues.Visible;

        #endregion Bit Values

        #region Properties

        #region Public Properties

        /// <summary>
        /// Returns or sets a value indicating whether the value axis crosses the category axis between categories. 
        /// </summary>
        /// <value>The axis between categories.</value>
        public bool AxisBetweenCategories
        {
            get { return GetBit(BitValues.AxisBetweenCategories); }
            set { SetBooleanProperty(AxisBetweenCategoriesID, BitValues.AxisBetweenCategories, value); }
        }

        /// <summary>
        /// Gets the group of an axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>AxisGroup</b> is a read-only property.
        /// </para>
        /// </remarks>
        /// <seealso cref="AxisType"/>
        /// <seealso cref="AxisGroup"/>
        /// <seealso cref="AxisCollection"/>
        public AxisGroup AxisGroup { get { return this._axisGroup; } }

        /// <summary>
        /// Gets or sets an instance of <see cref="ChartTitle"/> object that represents the title of an axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// When an axis title is created, the <see cref="ChartTitle.Text"/> property is set to the name of the axis as shown in the chart. 
        /// When you set the value of the <see cref="ChartTitle.Text"/> property, Excel replaces the name of the axis with your custom 
        /// title or linked value.
        /// </para>
        /// <para class="body">
        /// <b>AxisTitle</b> can be set to <c>null</c>. In this case, there is no axis title on the chart.
        /// </para>
        /// </remarks>
        public ChartTitle AxisTitle
        {
            get { return _axisTitle; }
            set
            {
                ChartTitle old = _axisTitle;
                // Assigning the same instance does nothing, which avoids detaching and reattaching
                // the title.
                if ((object)value == (object)old) return;

                if (value != null)
                {
                    // The new title must belong to the same owner. It is attached before the old
                    // one is detached, so a rejected owner throws before any state changes.
                    VerifyOwner(value.Owner, this.Owner);
                    value.Initialize(this);
                }

                // A replaced title is detached so it no longer refers to this axis.
                if (old != null)
                    old.Initialize(null);

                // The attach and detach steps happen outside the change record, so undo restores
                // the reference through the setter path registered in the change table.
                SetProperty(this, AxisTitleID, ref _axisTitle, value, null);
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the base unit of a category Axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// If <see cref="BaseUnit"/> is set to <see cref="TimeUnit"/>.Days, <see cref="TimeUnit"/>.Months and <see cref="TimeUnit"/>.Years,
        /// the category axis is a time scale axis. Otherwise, it is a text value axis.
        /// </para>
        /// <para class="body">
        /// Setting the <see cref="BaseUnit"/> property sets <see cref="BaseUnitIsAuto"/> to <c>false</c>.
        /// </para>
        /// </remarks>
        public TimeUnit BaseUnit
        {
            get { return _baseUnit; }
            set
            {
                if (value == _baseUnit)
                    return;

                // Undefined enum values are rejected here, before any change record is created.
                Utilities.VerifyEnumValue(value);

                VerifyChartTypeIsModifiable();

				// When the value was automatic, the unit change and the clearing of the auto flag
				// are grouped into one transaction, so a single undo reverts both. When the flag
				// is already false, only one change record is made, so no group is opened and null
				// is passed to the end call.
				object changeGroup = this.BaseUnitIsAuto
					? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;
				SetProperty( this, BaseUnitID, ref _baseUnit, value, null );
				// Setting the base unit explicitly always turns automatic base-unit selection off.
				this.BaseUnitIsAuto = false;
				this.OnTransactionalChangeEnd( changeGroup );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="BaseUnit"/> is calculated automatically.
        /// </summary>
        public bool BaseUnitIsAuto
        {
            get { return GetBit(BitValues.BaseUnitIsAuto); }
            set { SetBooleanProperty(BaseUnitIsAutoID, BitValues.BaseUnitIsAuto, value); }
        }

        /// <summary>
        /// Gets or sets the type of a category axis of a chart.
        /// </summary>
        public CategoryType CategoryType
        {
            get { return _categoryType; }
            set
            {
                if (value != _categoryType)
                    SetEnumProperty(this, CategoryTypeID, ref _categoryType, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines where the opposite axis crosses the current axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>Crosses</b> property specifies where the opposite axis crosses the current axis.
        /// </para>
        /// <list type="">
        /// <listheader>
        /// <description>Category axis (<see cref="AxisGroup"/> is <see cref="AxisGroup"/>.Primary):</description>
        /// </listheader>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Automatic, the value axis crosses the category 
        /// axis between categories.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Minimum, the value axis crosses the category axis 
        /// at the first category.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Maximum, the value axis crosses the category axis 
        /// at the last category.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Custom, the value axis crosses the category axis at the category 
        /// number specified by the <see cref="CrossesAt"/> property. 
        /// </description>
        /// </item>
        /// <item>
        /// <b>For example</b>, if <c>Crosses</c> property is set to <c>AxisCrosses.Custom</c> and the <see cref="CrossesAt"/> property is set 
        /// to 4, the value axis crosses the category axis between the fourth and fifth categories.
        /// </item>
        /// </list>
        /// <list type="">
        /// <listheader>
        /// <description>Value axis (<see cref="AxisGroup"/> is <see cref="AxisGroup"/>.Primary):</description>
        /// </listheader>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Automatic, Excel sets the category (x) axis crossing point specified by 
        /// the <see cref="CrossesAt"/> property to the lowest value in the list.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Minimum, Excel sets the <b>CrossesAt</b> property to the minimum value 
        /// on the category axis.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Maximum, Excel sets the <b>CrossesAt</b> property to the maximum value 
        /// on the category axis.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// If the <c>Crosses</c> property is set to <see cref="Charts.AxisCrosses"/>.Custom, the value axis crosses the category axis at the value 
        /// specified by the <see cref="CrossesAt"/> property.
        /// </description>
        /// </item>
        /// </list>
        /// <para class="body">
        /// By default the secondary category axis crosses the value axis at the maximum category.
        /// </para>
        /// </remarks>
        public AxisCrosses Crosses
        {
            get
            {
                return _crosses;
            }
            set
            {
                if (value != _crosses)
                    SetEnumProperty(this, CrossesID, ref _crosses, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines where the opposite axis crosses the current axis, if the <see cref="Crosses"/>
        /// property is set to <see cref="AxisCrosses"/>.Custom.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// You can specify category number or value on the axis where the crossing occurs. A positive number value is a value 
        /// on the axis. A negative number value is a category number on the axis. The number -1 represents the first category, 
        /// -2 is the second category, and so on. If the CrossesAt property is set to 0, the crossing occurs at the first category.
        /// If this property is set to a value outside the range of numbers on the axis, the crossing occurs at the closest maximum 
        /// or minimum value.
        /// </para>
        /// <para class="body">
        /// For category axes, if <c>Crosses</c> property is set to <see cref="AxisCrosses"/>.Custom, and the <b>CrossesAt</b> property is set 
        /// to 0 (zero), the value axis crosses the category axis at the maximum score.
        /// </para>
        /// <para class="body">
        /// For a value axis, the crossing point of the category axis is the lowest defined value by default. 
        /// If <c>Crosses</c> property is set to <see cref="AxisCrosses"/>.Custom, and the <b>CrossesAt</b> property is set to 0 
        /// (zero), the category axis crosses the value axis at the value 0.
        /// </para>
        /// <para class="body">
        /// <b>CrossesAt</b> property is only applicable when the <see cref="Crosses"/> property is set to <see cref="AxisCrosses"/>.Custom.
        /// </para>
        /// <para class="note">
        /// [Note: Whenever this.CrossesAt is set, the CrossesProperty is also set to AxisCrosses.Custom.]
        /// </para>
        /// </remarks>
        public double CrossesAt
        {
            get
            {
                // Values below zero are stored as a "not set" marker (the field starts at -1), so
                // callers reading the public value see 0 instead. For example, a stored -1 reads
                // back as 0, and a stored 3.5 reads back as 3.5.
                return (_crossesAt >= 0) ? _crossesAt : 0;
            }
            set
            {
                SetCrossesAt(value, true);
            }
        }

        /// <summary>
        /// This is the single path for writing the crossing value. Passing false lets callers, such
        /// as a reader of saved files, store the value without forcing Crosses to Custom.
        /// </summary>
        internal void SetCrossesAt(double value, bool setCrosses = true)
        {
            // Assigning the value already stored does nothing, so Crosses is not switched to
            // Custom in that case either.
            if (value != _crossesAt)
            {
                SetProperty(this, CrossesAtID, ref _crossesAt, value, null);
                // The value is written first and Crosses second, as two separate change records.
                // Undoing both restores the original pair.
                if (setCrosses)
                    SetProperty(this, CrossesID, ref _crosses, AxisCrosses.Custom, null);
            }
        }

        internal double? CrossesAtResolved
        {
            get
            {
                // A crossing value only counts when Crosses is Custom. Any other setting yields
                // null, even if a value was stored earlier.
                if (Crosses != AxisCrosses.Custom)
                    return null;

                // A negative stored value is the "not set" marker, so it resolves to null rather
                // than to the 0 that the public getter reports.
                if (_crossesAt >= 0)
                    return _crossesAt;

                return null;
            }
        }

        internal Axis CrossAxis
        {
            get { return _crossAxis; }
            set 
            {
                if (value != _crossAxis)
                {
                    if (value != null)
                    {
                        if (value == this)
                            throw new ArgumentException();

                        VerifyOwner(value.Owner, this.Owner);
                    }

                    _crossAxis = value;
                }
            }
        }

        internal Axis CrossAxisResolved
        {
            get
            {
                // An explicitly assigned cross axis always wins. The search below runs only when
                // none has been set.
                if (CrossAxis != null)
                    return CrossAxis;

                WorksheetChart wsChart = this.Chart;
                AxisCollection wsAxes = (wsChart != null) ? wsChart.AxisCollection : null;
                // If the axis is not attached to a chart, or the chart has no axis collection,
                // there is no cross axis and the result is null.
                if (wsAxes == null)
                    return null;

                bool seriesAxis = _type == AxisType.SeriesAxis;
                bool primaryAxisGroup = (this.AxisGroup == AxisGroup.Primary);
                bool notPrimaryAxisGroup = ! primaryAxisGroup;
                bool categoryAxis = _type == AxisType.Category;
                bool notCategoryAxis = ! categoryAxis;

                // Any of these four lookups may return null, so each fallback chain below tries
                // the next likely axis instead.
                Axis primaryCategoryAxis = wsAxes[AxisType.Category, AxisGroup.Primary];
                Axis primaryValueAxis = wsAxes[AxisType.Value, AxisGroup.Primary];
                Axis secondaryCategoryAxis = wsAxes[AxisType.Category, AxisGroup.Secondary];
                Axis secondaryValueAxis = wsAxes[AxisType.Value, AxisGroup.Secondary];
                Axis crossAxis = null;

                // Note: Series Axis and Third Axis could both be null within the axis collection object,
                // since the AxisCollection class doesn't create these.  For this reason, we also check
                // for other axes if necessary.
                if (seriesAxis)
                {
                    crossAxis = (primaryValueAxis != null) ? primaryValueAxis
                        : (secondaryValueAxis != null) ? secondaryValueAxis
                        : primaryCategoryAxis;
                }

                // Each group and kind pairs with the opposite kind in the same group when that
                // axis exists. Otherwise it falls back to the primary group. For example, a
                // secondary value axis with no secondary category axis resolves to the primary
                // category axis, and then to the primary value axis.
                else if (primaryAxisGroup & categoryAxis)
                    crossAxis = primaryValueAxis;

                else if (notPrimaryAxisGroup & categoryAxis)
                    crossAxis = (secondaryValueAxis != null) ? secondaryValueAxis : primaryValueAxis;

                else if (primaryAxisGroup & notCategoryAxis)
                    crossAxis = (primaryCategoryAxis != null) ? primaryCategoryAxis : secondaryValueAxis;

                else if (notPrimaryAxisGroup & notCategoryAxis)
                    crossAxis = (secondaryCategoryAxis != null) ? secondaryCategoryAxis : primaryCategoryAxis != null ? primaryCategoryAxis : primaryValueAxis;

                return crossAxis;
            }
        }

        internal int AxisID
        {
            get
            {
                bool seriesAxis = _type == AxisType.SeriesAxis;
                bool primaryAxisGroup = (this.AxisGroup == AxisGroup.Primary);
                bool notPrimaryAxisGroup = !primaryAxisGroup;
                bool categoryAxis = _type == AxisType.Category;
                bool notCategoryAxis = !categoryAxis;

                // A series axis is checked first. The group and kind tests that follow would
                // otherwise treat it as a non-category axis and give it a value-axis ID.
                if (seriesAxis)
                    return SERIES_AXIS_ID;

                else if (primaryAxisGroup & categoryAxis)
                    return PRIMARY_CATEGORY_AXIS_ID;

                else if (primaryAxisGroup & notCategoryAxis)
                    return PRIMARY_VALUE_AXIS_ID;

                else if (notPrimaryAxisGroup & categoryAxis)
                    return SERIES_AXIS_ID;

                else if (notPrimaryAxisGroup & notCategoryAxis)
                {
                    return SECONDARY_VALUE_AXIS_ID;
                }

                // Every combination of group and kind is covered by the branches above, so this
                // result marks an unexpected state rather than a normal case.
                return -1;
            }
        }

        internal uint? GetCrossAxisID(Axis axis)
        {
            Axis crossAxis = this.CrossAxisResolved;
            if (crossAxis == null)
                return null;

            // The ID is never negative for a resolved axis of a known kind, so the cast to an
            // unsigned value keeps the number unchanged.
            return (uint)crossAxis.AxisID;
        }

        /// <summary>
        /// Gets or sets a value that specifies display units for the value axis.
        /// </summary>
        public DisplayUnit DisplayUnit
        {
            get { return _displayUnit; }
            set
            {
                if (value != _displayUnit)
                    SetEnumProperty(this, DisplayUnitID, ref _displayUnit, value);
            }
        }

        /// <summary>
        /// Gets or sets the numeric value represented by the display units on the value Axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Setting the <b>DisplayUnitCustom</b> property does not automatically set 
        /// the <see cref="DisplayUnit"/> property to <see cref="Charts.DisplayUnit"/>.Custom.
        /// </para>
        /// </remarks>
        public double DisplayUnitCustom
        {
            get
            {
                return _displayUnitCustom;
            }
            set
            {
                if (value != _displayUnitCustom)
                {
                    SetProperty(this, DisplayUnitCustomID, ref _displayUnitCustom, value, v =>
                    {
                        // Only non-negative values up to 1e+308 are accepted. This validator runs
                        // inside SetProperty, so the value is checked before it is stored.
                        Infragistics.Documents.Core.Utilities.VerifyValueInRange<double>(v, "DisplayUnitCustom", 0, 1e+308);
                    });
                }
            }
        }

        /// <summary>
        /// Returns an instance of <see cref="DisplayUnitLabel"/> object that represents properties of the 
        /// display unit label of the specified value axis in the chart.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>DisplayUnitLabel</b> object exposes the font, alignment, size, and position of a value axis display 
        /// unit label, which appears in the chart.
        /// </para>
        /// <para class="note">
        /// [Note: <b>DisplayUnitLabel</b> object can be set to null.]
        /// </para>
        /// </remarks>
        public DisplayUnitLabel DisplayUnitLabel
        {
            get { return _displayUnitLabel; }
            set
            {
                DisplayUnitLabel old = _displayUnitLabel;
                // This follows the same ownership rule as AxisTitle: owner check, attach the new
                // label, detach the old one, then record the change.
                if ((object)value == (object)old) return;

                if (value != null)
                {
                    VerifyOwner(value.Owner, this.Owner);
                    value.Initialize(this);
                }

                if (old != null)
                    old.Initialize(null);

                SetProperty(this, DisplayUnitLabelID, ref _displayUnitLabel, value, null);
            }
        }

        /// <summary>
        /// Gets or sets the gap width in percent between bar series.
        /// </summary>
		public double? GapWidth
		{
			get { return _gapWidth; }
			set
			{
				if (value != _gapWidth)
				{
					SetProperty(this, GapWidthID, ref _gapWidth, value, 
						v =>
						{
							// Null is allowed and leaves the gap width unset. Other values must
							// lie between 0 and MaximumGapWidth (500) percent.
							if ( v != null  &&  ( v < 0 || v > MaximumGapWidth ) )
							throw new ArgumentOutOfRangeException( "value" );
						} );
				}
			}
		}

        /// <summary>
        /// Gets or sets the logarithmic base used for plotting the Axis, if the <see cref="ScaleType"/> property is set to <see cref="Charts.ScaleType"/>.Logarithmic.
        /// </summary>
        public double LogBase
        {
            get { return _logBase; }
            set
            {
                if (value != _logBase)
                {
                    SetProperty(this, LogBaseID, ref _logBase, value, v =>
                    {
                        // Bases below 2 are rejected, so 2 is the smallest logarithmic base this
                        // property accepts. The validator runs before the value is stored.
                        if (v < 2)
                            throw new ArgumentOutOfRangeException();
                    });
                }
            }
        }

        /// <summary>
        /// Gets object that represents major gridlines on the axis of a chart.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>MajorGridLines</b> object represents chart gridlines, including line style, color, and visibility.
        /// </para>
        /// <para class="note">
        /// [Note: <b>MajorGridLines</b> object can be set to null.]
        /// </para>
        /// </remarks>
        public ChartGridLines MajorGridLines
        {
            get { return _majorGridLines; }
            set
            {
                ChartGridLines old = _majorGridLines;
                // Gridlines are attached with their Major or Minor role, so the same object type
                // can serve either slot.
                if ((object)value == (object)old) return;

                if (value != null)
                {
                    VerifyOwner(value.Owner, this.Owner);
                    value.Initialize(this, GridLineType.Major);
                }

                if (old != null)
                    old.Initialize(null);

                SetProperty(this, MajorGridLinesID, ref _majorGridLines, value, null);
            }
        }

        /// <summary>
        /// Gets or sets a value that identifies the major axis tick mark style.
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// The <see cref="MajorTickMark"/> property is set to an invalid value.
        /// </exception>
        /// <remarks>
        /// <para class="body">
        /// <b>MajorTickMark</b> property specifies how to display the tick marks for the 
        /// major units on an axis of a chart. A tick mark is a short line that crosses an 
        /// axis like a division mark on a ruler. 
        /// </para>
        /// </remarks>
        public TickMark MajorTickMark
        {
            get { return _majorTickMark; }
            set
            {
                if (value != _majorTickMark)
                    SetEnumProperty(this, MajorTickMarkID, ref _majorTickMark, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="MajorUnit"/> is calculated automatically.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// For a value axis, the default value for the <b>MajorUnitIsAuto</b> property is <c>true</c>, and
        /// calling the <see cref="SetMajorMinorUnit"/> method causes <b>MajorUnitIsAuto</b> to return <c>false</c>.
        /// </para>
        /// </remarks>
        public bool MajorUnitIsAuto
        {
            get { return GetBit(Axis.BitValues.MajorUnitIsAuto); }
            set { this.SetBooleanProperty(MajorUnitIsAutoID, Axis.BitValues.MajorUnitIsAuto, value); }
        }

        /// <summary>
        /// Gets the major units for the value axis.
        /// </summary>
        public double MajorUnit
        {
            get { return _majorUnit; }
            // The setter is internal, so callers outside this library change the major unit
            // through SetMajorMinorUnit, which also clears the auto flag. This setter leaves the
            // flag untouched.
            internal set
            {
                if (value != _majorUnit)
                    SetProperty(this, MajorUnitID, ref _majorUnit, value, null);
            }
        }

        /// <summary>
        /// Gets or sets the major unit scale for auto-formatting a time scale axis.
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// The <see cref="MajorUnitScale"/> property is set to an invalid value.
        /// </exception>
        public TimeUnit MajorUnitScale
        {
            get { return _majorUnitScale; }
            set
            {
                if (value != _majorUnitScale)
                    SetEnumProperty(this, MajorUnitScaleID, ref _majorUnitScale, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value on the value Axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Setting this property sets <see cref="MaximumScaleIsAuto"/> to <c>false</c>.
        /// </para>
        /// </remarks>
		public double MaximumScale
		{
			get { return _maximumScale; }
			set
			{
				if ( value != _maximumScale )
				{
					this.VerifyChartTypeIsModifiable();

					// This uses the same grouping rule as BaseUnit. The group is opened only when
					// the auto flag will also flip, so one undo restores both the maximum and its
					// auto state.
					object changeGroup = this.MaximumScaleIsAuto 
						? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;
					SetProperty( this, MaximumScaleID, ref _maximumScale, value, null );
					this.MaximumScaleIsAuto = false;
					this.OnTransactionalChangeEnd( changeGroup );
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="MaximumScale"/> is determined automatically.
        /// </summary>
        public bool MaximumScaleIsAuto
        {
            get { return GetBit(BitValues.MaximumScaleIsAuto); }
            set { this.SetBooleanProperty(MaximumScaleIsAutoID, BitValues.MaximumScaleIsAuto, value); }
        }

        /// <summary>
        /// Gets or sets the minimum value on the value Axis.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Setting this property sets <see cref="MinimumScaleIsAuto"/> to <c>false</c>.
        /// </para>
        /// </remarks>
		public double MinimumScale
		{
			get { return _minimumScale; }
			set
			{
				if ( value != _minimumScale )
				{
					this.VerifyChartTypeIsModifiable();

					// The minimum follows the same grouping rule as MaximumScale, so the value and
					// its auto flag undo together.
					object changeGroup = this.MinimumScaleIsAuto
						? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;
					SetProperty( this, MinimumScaleID, ref _minimumScale, value, null );
					this.MinimumScaleIsAuto = false;
					this.OnTransactionalChangeEnd( changeGroup );
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="MinimumScale"/> is determined automatically.
        /// </summary>
        public bool MinimumScaleIsAuto
        {
            get { return GetBit(BitValues.MinimumScaleIsAuto); }
            set { this.SetBooleanProperty(MinimumScaleIsAutoID, BitValues.MinimumScaleIsAuto, value); }
        }

        /// <summary>
        /// Gets an object that represents minor gridlines on the axis of a chart.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>MinorGridLines</b> object represents chart gridlines, including line style, color, and visibility.
        /// </para>
        /// <para class="body">
        /// <b>MinorGridLines</b> object can be set to null. 
        /// </para>
        /// </remarks>
        public ChartGridLines MinorGridLines
        {
            get { return _minorGridLines; }
            set
            {
                ChartGridLines old = _minorGridLines;
                if ((object)value == (object)old) return;

                if (value != null)
                {
                    VerifyOwner(value.Owner, this.Owner);
                    // This is attached as minor gridlines and otherwise follows the same rules as
                    // MajorGridLines.
                    value.Initialize(this, GridLineType.Minor);
                }

                if (old != null)
                    old.Initialize(null);

                SetProperty(this, MinorGridLinesID, ref _minorGridLines, value, null);
            }
        }

        /// <summary>
        /// Gets or sets a value that identifies the minor axis tick mark style.
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// The <see cref="MinorTickMark"/> property is set to an invalid value.
        /// </exception>
        /// <remarks>
        /// <para class="body">
        /// <b>MinorTickMark</b> property specifies how to display the tick marks for the 
        /// minor units on an axis of a chart. A tick mark is a short line that crosses an 
        /// axis like a division mark on a ruler. 
        /// </para>
        /// </remarks>
        public TickMark MinorTickMark
        {
            get { return _minorTickMark; }
            set
            {
                if (value != _minorTickMark)
                    SetEnumProperty(this, MinorTickMarkID, ref _minorTickMark, value);
            }
        }

        /// <summary>
        /// Gets the minor units for the value axis.
        /// </summary>
        public double MinorUnit
        {
            get { return _minorUnit; }
            // Like MajorUnit, this internal setter does not clear MinorUnitIsAuto.
            internal set
            {
                if (value != _minorUnit)
                    SetProperty(this, MinorUnitID, ref _minorUnit, value, null);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="MinorUnit"/> is determined automatically.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// For a value axis, the default value for the <b>MinorUnitIsAuto</b> property is <c>true</c>, and
        /// calling the <see cref="SetMajorMinorUnit"/> method causes <b>MinorUnitIsAuto</b> to return <c>false</c>.
        /// </para>
        /// </remarks>
        public bool MinorUnitIsAuto
        {
            get { return GetBit(Axis.BitValues.MinorUnitIsAuto); }
            set { this.SetBooleanProperty(MinorUnitIsAutoID, Axis.BitValues.MinorUnitIsAuto, value); }
        }

        /// <summary>
        /// Gets or sets the minor unit scale for auto-formatting a time scale axis.
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// The <see cref="MinorUnitScale"/> property is set to an invalid value.
        /// </exception>
        public TimeUnit MinorUnitScale
        {
            get { return _minorUnitScale; }
            set
            {
                if (value != _minorUnitScale)
                    SetEnumProperty(this, MinorUnitScaleID, ref _minorUnitScale, value);
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the position of the axis on the plot area of a chart.
        /// </summary>
        public AxisPosition Position
        {
            get { return _position; }
            set
            {
                if (value != _position)
                    SetEnumProperty(this, PositionID, ref _position, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to reverse the order of values on the value Axis.
        /// </summary>
        public bool ReversePlotOrder
        {
            get { return GetBit(BitValues.ReversePlotOrder); }
            set { this.SetBooleanProperty(ReversePlotOrderID, BitValues.ReversePlotOrder, value); }
        }

        /// <summary>
        /// Gets or sets the scaling type value on the axis.
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// The <see cref="ScaleType"/> property is set to an invalid value.
        /// </exception>
        public ScaleType ScaleType
        {
            get { return _scaleType; }
            set
            {
                if (value != _scaleType)
                    SetEnumProperty(this, ScaleTypeID, ref _scaleType, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines how tick-mark labels are positioned on the axis.
        /// </summary>
        public TickLabelPosition TickLabelPosition
        {
            get { return _tickLabelPosition; }
            set
            {
                if (value != _tickLabelPosition)
                    SetEnumProperty(this, TickLabelPositionID, ref _tickLabelPosition, value);
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="TickLabels"/> object that represents tick-mark labels on the axis.
        /// </summary>
        public TickLabels TickLabels
        {
            get
            {
                // The tick labels object is created on first read. Code inside the class reads the
                // field directly so that it does not force creation; a null field means the
                // defaults apply.
                if (_tickLabels == null)
                    _tickLabels = new TickLabels(this);
                return _tickLabels;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the interval between tick-mark labels. 
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// For example, if the tick label spacing is set to 2, Excel draws the first tick label on the first unit
        /// on the category axis and draws a tick label for every two units after that.
        /// </para>
        /// <para class="body">
        /// Setting this property sets <see cref="TickLabelSpacingIsAuto"/> to <c>false</c>.
        /// </para>
        /// </remarks>
		public int TickLabelSpacing
		{
			get { return _tickLabelSpacing; }
			set
			{
				if ( value != _tickLabelSpacing )
				{
					// The range is checked before the transaction opens, so a rejected value
					// leaves no open change group behind. Accepted values run from 1 to 31999.
					Infragistics.Documents.Core.Utilities.VerifyValueInRange<int>( value, "TickLabelSpacing", 1, 31999 );

					this.VerifyChartTypeIsModifiable();

					// This follows the same grouping rule as the scale properties. When the
					// spacing was automatic, the spacing and its auto flag are recorded as one
					// undoable change.
					object changeGroup = this.TickLabelSpacingIsAuto
						? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;
					SetProperty( this, TickLabelSpacingID, ref _tickLabelSpacing, value, null );
					this.TickLabelSpacingIsAuto = false;
					this.OnTransactionalChangeEnd( changeGroup );
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="TickLabelSpacing"/> is determined automatically.
        /// </summary>
        public bool TickLabelSpacingIsAuto
        {
            get { return GetBit(BitValues.TickLabelSpacingIsAuto); }
            set { this.SetBooleanProperty(TickLabelSpacingIsAutoID, BitValues.TickLabelSpacingIsAuto, value); }
        }

        /// <summary>
        /// Returns an instance of <see cref="ChartTickLines"/> object that represents properties of the tick lines for 
        /// the specified axis in the chart.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>TickLines</b> object exposes properties of tick lines for the specified axis in the chart.
        /// </para>
        /// <para class="body">
        /// When the <see cref="MajorTickMark"/> or/and <see cref="MinorTickMark"/> property is set to <see cref="TickMark"/>.None, 
        /// Excel does not show tick marks on the chart and ignores the corresponding settings of <b>TickLines</b> property.
        /// </para>
        /// <para class="note">
        /// [Note: <b>TickLines</b> object can be set to <c>null</c>.]
        /// </para>
        /// </remarks>
        public ChartTickLines TickLines
        {
            get { return _tickLines; }
            set
            {
                // This is the same attach and detach sequence as the other owned sub-objects.
                // Setting null removes the tick lines.
                if (value != _tickLines)
                {
                    if (value != null)
                    {
                        VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (_tickLines != null)
                        _tickLines.Initialize(null);

                    SetProperty(this, TickLinesID, ref _tickLines, value, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the interval between tick marks.            
        /// </summary>
		public int TickMarkSpacing
		{
			get { return _tickMarkSpacing; }
			set
			{
				if ( value != _tickMarkSpacing )
					SetProperty( this, TickMarkSpacingID, ref _tickMarkSpacing, value, 
					v =>
					{
						// Accepted tick-mark spacing runs from 1 to 31999, the same range as
						// TickLabelSpacing.
						Infragistics.Documents.Core.Utilities.VerifyValueInRange<int>( v, "TickMarkSpacing", 1, 31999 );
					} );
			}
		}

        /// <summary>
        /// Gets a value specifying what kind of axis this is.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>Type</b> property is read-only. Axis type is determined when an axis is created.
        /// </para>
        /// </remarks>
        public AxisType Type { get { return _type; } }

        /// <summary>
        /// Gets or sets a value indicating whether or not the axis is visible.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// A secondary category axis is not visible by default.
        /// </para>
        /// </remarks>
        public bool Visible
        {
            get { return GetBit(BitValues.Visible); }
            set { this.SetBooleanProperty(VisibleID, BitValues.Visible, value); }
        }

        #endregion Public Properties
        
        #endregion Properties

        #region Private/Internal Properties

        #region DebuggerDisplayString

        internal string DebuggerDisplayString
        {
            get
            {
                // The resolved cross axis is shown rather than the stored one, so the debugger
                // display matches what the ID and crossing logic use. The lookup walks the chart's
                // axis collection, so every display of this axis repeats that search.
                Axis crossAxis = this.CrossAxisResolved;
                string crossAxisString = crossAxis == null ? "NULL" : string.Format("[{0}, {1}]", crossAxis.Type, crossAxis.AxisGroup);
                return string.Format("[{0}, {1}] ID={2}; CrossAxis={3}", Type, this.AxisGroup, AxisID, crossAxisString);
            }
        }

        #endregion DebuggerDisplayString

        #region MaximumScaleResolved

        internal double MaximumScaleResolved
        {
            get
            {
                double maximum = this.MaximumScale;

                // A logarithmic scale cannot start at zero or below, so the resolved bound is
                // raised to at least 1. For example, a stored maximum of 0 resolves to 1, and 250
                // stays 250.
                if (_scaleType == Charts.ScaleType.Logarithmic)
                {
                    maximum = Math.Max(maximum, 1);
                }

                return maximum;
            }
        }

        #endregion MaximumScaleResolved

        #region MinimumScaleResolved

        internal double MinimumScaleResolved
        {
            get
            {
                double minimum = this.MinimumScale;

                // As with the maximum, a logarithmic axis has its minimum raised to at least 1.
                // For example, -5 resolves to 1.
                if (_scaleType == Charts.ScaleType.Logarithmic)
                {
                    minimum = Math.Max(minimum, 1);
                }

                return minimum;
            }
        }

        #endregion MinimumScaleResolved

        #endregion Private/Internal Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// This method sets major units and minor unit of a value axis.
        /// </summary>
        /// <param name="majorUnit">The major unit of a value axis.</param>
        /// <param name="minorUnit">The minor unit of a value axis.</param>
        /// <exception cref="System.Exception">
        /// value of majorUnit is the same as minor unit, or minor unit is bigger than the major unit.
        /// </exception>
        /// <remarks>
        /// <para class="body">
        /// You must set this method as a pair to set both the major unit and minor unit. 
        /// The minor unit should be less than the major unit.
        /// </para>
        /// </remarks>
        public void SetMajorMinorUnit( double majorUnit, double minorUnit )
        {
            // Equal units are rejected as well as a minor unit larger than the major unit. For
            // example, 5 and 5 throws, while 5 and 1 is accepted. The check runs before anything
            // is changed, so a rejected pair leaves both units as they were.
            if ( majorUnit <= minorUnit )
                throw new Exception( Utilities.GetString( "LE_Axis_MajorMinorUnit" ) );

            // Each unit is written, and its auto flag cleared, only when the value actually
            // differs. Repeating the current value therefore leaves an automatic unit automatic.
            if ( majorUnit != _majorUnit )
            {
                SetProperty( this, MajorUnitID, ref _majorUnit, majorUnit, null );
                SetBooleanProperty( MajorUnitIsAutoID, BitValues.MajorUnitIsAuto, false );
            }

            if ( minorUnit != _minorUnit )
            {
                SetProperty( this, MinorUnitID, ref _minorUnit, minorUnit, null );
                SetBooleanProperty( MinorUnitIsAutoID, BitValues.MinorUnitIsAuto, false );
            }
        }

        /// <summary>
        /// This mirrors GetMinorMajorUnit. A null unit means "automatic" and only sets the auto
        /// flag, keeping whatever unit value is already stored. It skips the ordering check in
        /// SetMajorMinorUnit, so loaded values are taken as given.
        /// </summary>
        internal void DeserializeMajorMinorUnit(double? majorUnit, double? minorUnit)
        {
            if (majorUnit != null)
            {
                SetProperty(this, MajorUnitID, ref _majorUnit, (double)majorUnit, null);
                SetBooleanProperty(MajorUnitIsAutoID, BitValues.MajorUnitIsAuto, false);
            }
            else
            {
                SetBooleanProperty(MajorUnitIsAutoID, BitValues.MajorUnitIsAuto, true);
            }

            if (minorUnit != null)
            {
                SetProperty(this, MinorUnitID, ref _minorUnit, (double)minorUnit, null);
                SetBooleanProperty(MinorUnitIsAutoID, BitValues.MinorUnitIsAuto, false);
            }
            else
            {
                SetBooleanProperty(MinorUnitIsAutoID, BitValues.MinorUnitIsAuto, true);
            }
        }

        /// <summary>
        /// Only units the user fixed are reported. An automatic unit yields null even though a
        /// stored value exists, which lets DeserializeMajorMinorUnit reproduce the same state.
        /// </summary>
        internal void GetMinorMajorUnit( out double? majorUnit, out double? minorUnit )
        {
            majorUnit = null;
            minorUnit = null;

            if ( ! this.MajorUnitIsAuto )
                majorUnit = this.MajorUnit;

            if ( ! this.MinorUnitIsAuto )
                minorUnit = this.MinorUnit;
        }

        internal List<Series> GetSeries()
        {
            List<Series> retVal = new List<Series>();
            // The visitor returns true each time so the walk continues over every series in this
            // axis group.
            Func<Series, bool> fn = delegate( Series series ) { retVal.Add( series ); return true; };
            this.VisitSeries( fn );
            return retVal;
        }

        internal Series GetFirstSeries()
        {
            Series retVal = null;
            // The visitor returns false after the first match so the walk stops. The result is
            // null when no series shares this axis group.
            Func<Series, bool> fn = delegate( Series series ) { retVal = series; return /*stop*/false; };
            this.VisitSeries( fn );
            return retVal;
        }

        internal void Initialize(IChartObject owner, AxisGroup group)
        {
            this.Initialize(owner);

            // The group is replaced after the base initialization, so an axis can be moved to a
            // different group when it is reattached.
            _axisGroup = group;
        }

        internal ValueFormatter ResolveLabelFormat()
        {
            Sheet sheet = Sheet;
            Workbook wb = sheet != null ? sheet.Workbook : null;
            if (wb == null)
                return null;

            // With no tick-label object yet, labels are treated as linked to the source data. A
            // linked format ignores any explicit label format string.
            bool shouldLinkToData = _tickLabels != null ? _tickLabels.NumberFormatLinked : true;
            string numFmtFromLabel = _tickLabels != null ? (!shouldLinkToData ? _tickLabels.NumberFormat : null) : null;

            ValueFormatter format = null;
            if (!String.IsNullOrEmpty(numFmtFromLabel))
                format = new ValueFormatter(wb, numFmtFromLabel, wb.CultureResolved);
            // An explicit format that fails to parse is dropped, so the linked-data path or the
            // default format can take over.
            if (format != null && !format.IsValid)
                format = null;

            // The source data is consulted only when labels are linked and no usable explicit
            // format was found.
            if (shouldLinkToData && format == null)
            {
                Series series = GetFirstSeries();

                // get source cell from first series
                SingleTargetFormula formula = null;
                if (series != null)
                {
                    // A category axis takes its format from the series' X values, while any other
                    // axis uses the series' Y values.
                    if (_type == AxisType.Category)
                    {
                        XValues xValues = series.XValues;
                        if (xValues != null && xValues._formula != null)
                            formula = xValues._formula;
                    }
                    else
                    {
                        SeriesValues values = series != null ? series.Values : null;
                        if (values != null && values._formula != null)
                            formula = values._formula;
                    }
                }

                if (formula != null)
                {
                    IWorksheetCellFormat cellFormat = GetFirstCellFormat(formula);
                    if (cellFormat != null)
                        format = new ValueFormatter(wb, cellFormat.FormatString, wb.CultureResolved);
                }
            }

            // The final fallback is the workbook's format at index 0. A workbook that is present
            // therefore always yields a formatter, and null is returned only when there is no
            // workbook.
            if (format == null || !format.IsValid)
                format = wb.Formats.GetValueFormatter(0);

            return format;
        }

        private IWorksheetCellFormat GetFirstCellFormat(SingleTargetFormula formula)
        {
            Sheet sheet = this.Sheet;
            IWorksheetCellFormat cellFormat = null;
            if (sheet != null && formula != null)
            {
                // The callback records the format of the top-left cell of the first referenced
                // region and returns null. The cell values themselves are not used, only the side
                // effect on cellFormat.
                Func<IList<ExcelCalcValue>, object[]> fn = delegate (IList<ExcelCalcValue> args)
				{
					ExcelCalcValue value = args.Count > 0 ? args[0] : null;
					FormulaUtilities.CalcEngine.RefBase r = (value != null && 
						value.IsReference) ? value.ToReference() as FormulaUtilities.CalcEngine.RefBase : null;
					IList<WorksheetRegion> regions = r != null ? r.GetRegionGroup() : null;
					// A formula that references several regions contributes only its first region.
					// A result that is not a reference leaves the format null.
					WorksheetRegion region = regions != null && regions.Count > 0 ? regions[0] : null;
					WorksheetRow topRow = region != null ? region.TopRow : null;

					if (topRow != null)
						cellFormat = topRow.GetResolvedCellFormat(region.FirstColumn);

					return null;
				};

                // The call is made only to drive the callback above. Its returned values are
                // discarded.
                object[] vals = SeriesValuesBase.GetCellValues<object>(formula, sheet, WorksheetChart.GetShouldSkipHiddenCells(this), fn);
            }

            return cellFormat;
        }

        #endregion Public Methods

        #region Internal Methods

        #region VisitSeries

        /// <summary>
        /// I made this method private, because presumably we would rather have an enumerator
        /// object to walk around in, rather than having a callback.
        /// </summary>
        /// <param name="callback">The method to call for each series in this axis group; returning false stops the walk.</param>
        private void VisitSeries(Func<Series, bool> callback)
        {
            WorksheetChart chart = Chart;

            if (chart != null)
            {
                // The series are visited in collection order, which decides which series counts as
                // "first" when the label format is resolved.
                foreach (var series in chart.SeriesCollection)
                {
                    bool keepGoing = true;

                    // Only series in the same group as this axis are passed to the callback.
                    // Series in other groups never stop the walk.
                    if (series.AxisGroup == this.AxisGroup)
                    {
                        keepGoing = callback(series);
                    }

                    if (!keepGoing)
                        break;
                }
            }
        }

        #endregion VisitSeries

        #endregion Internal Methods

        #endregion Methods
	}
}
