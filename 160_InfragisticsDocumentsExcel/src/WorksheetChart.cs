/*
 * Models a chart shape on a worksheet. It holds the chart-wide settings (type, 3-D view, gaps,
 * boolean flags), creates its parts (axes, series, walls, areas) on first access, and builds
 * series from a cell range. Every setter goes through SetProperty or SetBooleanProperty: these
 * check that the workbook allows chart edits, validate ranges, record the old value in the static
 * _ChangeInfos table, and then call OnPropertyChanged so saved round-trip data is dropped.
 * Changing ChartType or calling SetSourceData runs between one workbook transaction begin/end pair
 * and then adapts series, axes and helper lines to the type. BeginInitialize and EndInitialize
 * bracket bulk changes; while the IsInitializing bit is set, notifications, transactions and
 * type-transition checks are skipped.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Documents.Core;

using Infragistics.Documents.OfficeOpenXml.Core;

using CoreUtilities = Infragistics.Documents.Core.Utilities;

#endregion // Using directives

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a Chart object that consists of many saved properties which allow Microsoft Excel to load the chart object in sufficient detail to be represented where and when necessary.
	/// </summary>
	public class WorksheetChart : WorksheetShapeGroupBase, Charts.IChartObject, ISheetProvider, IWorkbookProvider
    {
        #region Constructors

        /// <summary>
        /// Creates an empty chart. Every setting starts from the field initializers below, and
        /// parts such as the axes, series and walls are only created when their property is first
        /// read.
        /// </summary>
        internal WorksheetChart()
            : base()
        {

        }

        /// <summary>
        /// Wraps a shape read from a file whose kind was not otherwise recognised, and keeps its
        /// record option flags so they stay available through ShapeRecordOptionFlags.
        /// </summary>
        internal WorksheetChart(UnknownShape unknownShape)
            : base(unknownShape)
        {
            // This is the only place the flags are set; a chart made with the parameterless
            // constructor keeps 0.
            this.shapeRecordOptionFlags = unknownShape.ShapeRecordOptionFlags;
        }
        #endregion Constructors

        #region Base class overrides

        #region Internal/Private

        /// <summary>
        /// Double dispatch: routes the visitor to its chart-specific overload, so code that walks
        /// shapes never needs a type test to reach charts.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitWorksheetChart(this, argument);
        }


        /// <summary>
        /// In the older binary shape records the chart reports itself as a host control shape.
        /// </summary>
        internal override ShapeType? Type2003
        {
            get { return ShapeType.HostControl; }
        }

        /// <summary>
        /// No preset geometry applies to a chart in the newer format, so null is returned.
        /// </summary>
        internal override ST_ShapeType? Type2007
        {
            get { return null; }
        }

        /// <summary>
        /// Charts never accept an orientation change; every attempt throws with a localized
        /// message.
        /// </summary>
        internal override void VerifyOrientationChange()
        {
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShapeCantChangeOrientation"));
        }

        #endregion Internal/Private

        #endregion Base class overrides

        #region Members

        /// <summary>
        /// Packs the boolean chart settings into one short. GetBit, SetBit and SetBooleanProperty
        /// are the only readers and writers of these flags, and IsInitializing shares the same
        /// storage.
        /// </summary>
        [Flags]
        private enum BitValues : short
        {
            AutoScaling = 0x0001,
            IsInitializing = 0x0002,
            PlotByRows = 0x0004, // Not yet supported or exposed.
            PlotVisibleOnly = 0x0008,
            RightAngleAxes = 0x0010,
            VaryColors = 0x0020,
        }

        /// <summary>
        /// Never assigned in this class, so it holds the enum default and a new chart starts with
        /// every flag cleared, including VaryColors until InitializeDefaultValues switches it on.
        /// </summary>
        private static readonly BitValues DefaultBitValues;

        /// <summary>
        /// Values reported when the matching field holds no explicit setting; for example GapWidth
        /// returns DefaultGapWidth while _gapWidth is still -1.
        /// </summary>
        internal const int DefaultGapWidth = 150;
        internal const int DefaultGapDepth = 150;
        internal const int DefaultDepthPercent = 100;
        internal const int DefaultHeightPercent = 100;
        internal const int DefaultSecondPlotSize = 50;
        internal const int DefaultSeriesOverlap = 100;
        /// <summary>
        /// Upper bound enforced by the Perspective setter; the lower bound is 0.
        /// </summary>
        internal const int MaxPerspective = 120;

        // Default member values.
        private BitValues _bits = DefaultBitValues; // Initial default bit values.
        /// <summary>
        /// Area is the type a chart reports until ChartType is assigned.
        /// </summary>
        private Infragistics.Documents.Excel.Charts.ChartType _chartType = Infragistics.Documents.Excel.Charts.ChartType.Area;
        private int _depthPercent = 100; // Default satisfies [20, 2000] interval.
        private Infragistics.Documents.Excel.Charts.DisplayBlanksAs _displayBlanksAs = Infragistics.Documents.Excel.Charts.DisplayBlanksAs.Interpolated;
        internal const int DefaultDoughnutHoleSize = 50;
        private int _doughnutHoleSize = DefaultDoughnutHoleSize; // Default satisfies [0, 90] interval.
        /// <summary>
        /// -1 means "not set": GapDepth then returns DefaultGapDepth and GapDepthResolved returns
        /// null. The setter accepts -1, so a caller can return to that state.
        /// </summary>
        private int _gapDepth = -1;
        /// <summary>
        /// Same -1 convention as _gapDepth: GapWidth reports DefaultGapWidth and GapWidthResolved
        /// reports null while it is unset.
        /// </summary>
        private int _gapWidth = -1;
        private int _heightPercent = 100; // Default satisfies [5, 500] interval.
        /// <summary>
        /// Default 3-D view angles; InitializeDefaultValues replaces them with 90 and 0 for the
        /// top-view surface types.
        /// </summary>
        internal const int DefaultRotationX = 15, DefaultRotationY = 20;
        private int _rotationX = DefaultRotationX; // Default satisfies [-90, 90] interval.
        private int _rotationY = DefaultRotationY; // Default satisfies [-90, 90] interval.
        private int _secondPlotSize = 50; // Default satisfies [5, 200] interval.

        // Actual members
        private Charts.AxisCollection _axisCollection;
        /// <summary>
        /// The wall, floor, side wall and all-walls objects are created lazily by their properties,
        /// each with this chart as owner and its own WallType.
        /// </summary>
        private Charts.Wall _backWall;
        /// <summary>
        /// Null means no explicit shape; BarShapeResolved then falls back to GetDefaultBarShape for
        /// the current chart type.
        /// </summary>
        private Charts.BarShape? _barShape;
        private Charts.ChartArea _chartArea;
        private Charts.ChartTitle _chartTitle;
        private Charts.ChartDropLines _dropLines;
        private Charts.Wall _floor;
        /// <summary>
        /// Starting angle of the first pie slice, starts at 0 and is validated to [0, 360] by its
        /// setter.
        /// </summary>
        private int _firstSliceAngle;
        private Charts.ChartHighLowLines _highLowLines;
        private Charts.Legend _legend;
        /// <summary>
        /// Starts at 0; the setter allows values up to MaxPerspective.
        /// </summary>
        private int _perspective;
        private Charts.PlotArea _plotArea;
        private Charts.SeriesCollection _seriesCollection;
        private Charts.ChartSeriesLines _seriesLines;
        /// <summary>
        /// Starts at 0 for every chart type. InitializeDefaultValues sets 100 for the stacked
        /// column and bar types, and OnChartTypeTransition adjusts it when switching between
        /// clustered and stacked types.
        /// </summary>
        private int _seriesOverlap;
        private Charts.Wall _sideWall;
        private Charts.UpDownBars _upDownBars;
        private Charts.Wall _wall;
        /// <summary>
        /// Raw data of the older binary chart records; OnPropertyChanged discards it on any edit of
        /// the chart.
        /// </summary>
        private BinaryData excel2003RoundTripData;
        /// <summary>
        /// Non-null only between BeginInitialize(sheet) and EndInitialize; while set, the Sheet
        /// property returns it instead of the base sheet.
        /// </summary>
        private Sheet _tempSheet;
        /// <summary>
        /// Created on first access of ComboChartGroups. GetComboChartGroup and
        /// RemoveComboChartGroup return null or false while it is still null, without creating it.
        /// </summary>
        private ComboChartGroupCollection _comboChartGroups;
        /// <summary>
        /// Theme-colored fills created lazily by the internal properties below, each built once per
        /// chart and owned by it.
        /// </summary>
        private Charts.ChartSolidFill _solidFill_Dark1;
        private Charts.ChartSolidFill _solidFill_Light1;
        private Charts.ChartSolidFill _solidFill_Accent1;
        private Charts.ChartEmptyFill _emptyFill;
        /// <summary>
        /// Data for the newer XML chart part; OnPropertyChanged clears its data and user shape, and
        /// DirtyForSerialization clears only its data.
        /// </summary>
        private Excel2007ChartData excel2007RoundTripData;

        /// <summary>
        /// Copied from an UnknownShape by the second constructor; otherwise 0.
        /// </summary>
        private uint shapeRecordOptionFlags = 0;
        #endregion // Members

        #region Properties

        #region Public

        /// <summary>
        /// Gets or sets whether the chart scales automatically.
        /// </summary>
        public bool AutoScaling
        {
            get { return this.GetBit(BitValues.AutoScaling); }
            // SetBooleanProperty copies the current bit, records it through the change info for
            // undo, flips the bit and then raises OnPropertyChanged; the other flag properties
            // below follow the same path.
            set { this.SetBooleanProperty(AutoScalingID, BitValues.AutoScaling, value); }
        }

        /// <summary>
        /// Returns the collection of axes of the chart.
        /// </summary>
        public Charts.AxisCollection AxisCollection
        {
            get
            {
                // Lazy creation: the axes collection exists only after first access, which is why
                // the interface members further down test _axisCollection directly instead of
                // reading this property.
                if (_axisCollection == null)
                    _axisCollection = new Charts.AxisCollection(this);

                return _axisCollection;
            }
        }

        /// <summary>
        /// Returns the back wall of a 3-D chart.
        /// </summary>
        public Charts.Wall BackWall
        {
            get
            {
                // Created on first request with WallType.Back; later reads return the same
                // instance.
                if (_backWall == null)
                    _backWall = new Charts.Wall(this, Charts.WallType.Back);

                return _backWall;
            }
        }

        /// <summary>
        /// Gets or sets the shape of the bars, or null to use the default for the chart type.
        /// </summary>
        public Charts.BarShape? BarShape
        {
            get { return _barShape; }
            set
            {
                // Equal values are filtered out here, so assigning the current value produces no
                // undo record and no notification; the other setters use the same guard.
                if (value != _barShape)
                    this.SetProperty(BarShapeID, ref _barShape, value);
            }
        }

        /// <summary>
        /// Returns the bar shape actually used by the chart.
        /// </summary>
        public Charts.BarShape BarShapeResolved
        {
            get
            {
                // Null falls back to the default of the current chart type; for example
                // ConeColStacked resolves to ConeToMax and ColumnClustered to Box.
                if (_barShape == null)
                    return this.DefaultBarShape;

                return _barShape.Value;
            }
        }

        /// <summary>
        /// Default shape for the chart's own type; GetDefaultBarShape is kept separate so callers
        /// can also ask about a type the chart does not have yet.
        /// </summary>
        internal Charts.BarShape DefaultBarShape
        {
            get { return this.GetDefaultBarShape(this.ChartType); }
        }

        /// <summary>
        /// Maps the cone, cylinder and pyramid families to their shape; every other type, including
        /// types with no bars at all, yields Box.
        /// </summary>
        internal Charts.BarShape GetDefaultBarShape(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.ConeColClustered:
                case Charts.ChartType.ConeColStacked:
                case Charts.ChartType.ConeColStacked100:
                case Charts.ChartType.ConeBarClustered:
                case Charts.ChartType.ConeBarStacked:
                case Charts.ChartType.ConeBarStacked100:
                case Charts.ChartType.ConeCol:
                    return Charts.BarShape.ConeToMax;

                case Charts.ChartType.CylinderColClustered:
                case Charts.ChartType.CylinderColStacked:
                case Charts.ChartType.CylinderColStacked100:
                case Charts.ChartType.CylinderBarClustered:
                case Charts.ChartType.CylinderBarStacked:
                case Charts.ChartType.CylinderBarStacked100:
                case Charts.ChartType.CylinderCol:
                    return Charts.BarShape.Cylinder;

                case Charts.ChartType.PyramidColClustered:
                case Charts.ChartType.PyramidColStacked:
                case Charts.ChartType.PyramidColStacked100:
                case Charts.ChartType.PyramidBarClustered:
                case Charts.ChartType.PyramidBarStacked:
                case Charts.ChartType.PyramidBarStacked100:
                case Charts.ChartType.PyramidCol:
                    return Charts.BarShape.PyramidToMax;

                default:
                    return Charts.BarShape.Box;
            }
        }

        /// <summary>
        /// Returns the chart area.
        /// </summary>
        public Charts.ChartArea ChartArea
        {
            get
            {
                if (_chartArea == null)
                    _chartArea = new Charts.ChartArea(this);

                return _chartArea;
            }
        }

        /// <summary>
        /// Gets or sets the title of the chart.
        /// </summary>
        public Charts.ChartTitle ChartTitle
        {
            get { return _chartTitle; }
            set
            {
                Charts.ChartTitle oldValue = _chartTitle;
                if (value == oldValue)
                    return;

                // A title that already belongs to a different chart is rejected by VerifyOwner;
                // Initialize(this) then attaches the new title to this chart before the field
                // changes.
                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                // Initialize(null) clears the previous title's link to this chart, so only the
                // current title refers back to it.
                if (oldValue != null)
                    oldValue.Initialize(null);

                this.SetProperty(ChartTitleID, ref _chartTitle, value);
            }
        }

        /// <summary>
        /// Gets or sets the type of the chart.
        /// </summary>
        public Charts.ChartType ChartType
        {
            get { return _chartType; }
            set
            {
                // Setting the current type again is a no-op, so none of the checks or transition
                // work below runs.
                if (value == _chartType)
                    return;

                Charts.ChartType oldValue = _chartType;
                // All checks run before the transaction starts, so a rejected type leaves the
                // chart unchanged: the combo and extended-type boundaries cannot be crossed, the
                // workbook must allow chart edits, and Unknown is refused outside loading.
                this.VerifyComboChartTransition(oldValue, value);
                this.VerifyChartExTransition(oldValue, value);
                this.VerifyIsMutable();
                WorksheetChart.VerifyChartType(this.Sheet, value);

                // The type write, the series and helper-object changes in OnChartTypeTransition
                // and the axis additions in VerifyAxes all happen between this begin call and the
                // matching end call.
                object beginReturnValue = this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify);
                this.SetProperty(ChartTypeID, ref _chartType, value);
                // Must follow SetProperty: VerifySeries, which the transition calls for stock
                // types, reads this.ChartType, so the field has to hold the new type already.
                this.OnChartTypeTransition(oldValue, value);
                // Axes are added for the new type after the transition; for example switching from
                // Pie to ColumnClustered gains a primary value axis and a primary category axis.
                this.VerifyAxes();
                this.OnTransactionalChangeEnd(beginReturnValue);
            }
        }

        /// <summary>
        /// Returns the groups of a combo chart.
        /// </summary>
        public ComboChartGroupCollection ComboChartGroups
        {
            get
            {
                if (_comboChartGroups == null)
                    _comboChartGroups = new ComboChartGroupCollection(this);

                return _comboChartGroups;
            }
        }

        /// <summary>
        /// Gets or sets the depth of a 3-D chart as a percentage of its width.
        /// </summary>
        public int DepthPercent
        {
            get { return _depthPercent; }
            set
            {
                // Range [20, 2000]; the validator throws before any change is recorded, leaving
                // the old value in place.
                if (value != _depthPercent)
                    this.SetProperty(DepthPercentID, ref _depthPercent, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "DepthPercent", 20, 2000); });
            }
        }

        /// <summary>
        /// Gets or sets how blank cells are plotted.
        /// </summary>
        public Charts.DisplayBlanksAs DisplayBlanksAs
        {
            get { return _displayBlanksAs; }
            set
            {
                // SetEnumProperty rejects values that are not defined members of the enum before
                // anything changes.
                if (value != _displayBlanksAs)
                    this.SetEnumProperty(DisplayBlanksAsID, ref _displayBlanksAs, value);
            }
        }

        /// <summary>
        /// Gets or sets the size of the hole in a doughnut chart.
        /// </summary>
        public int DoughnutHoleSize
        {
            get { return _doughnutHoleSize; }
            set
            {
                // Range [0, 90]; validated the same way as DepthPercent.
                if (value != _doughnutHoleSize)
                    this.SetProperty(DoughnutHoleSizeID, ref _doughnutHoleSize, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "DoughnutHoleSize", 0, 90); });
            }
        }

        /// <summary>
        /// Gets or sets the drop lines of the chart.
        /// </summary>
        public Charts.ChartDropLines DropLines
        {
            get { return _dropLines; }
            set
            {
                // Same attach and detach sequence as ChartTitle: owner check and Initialize(this)
                // for the new lines, Initialize(null) for the old ones, then the recorded write.
                Charts.ChartDropLines oldValue = _dropLines;
                if (value == oldValue)
                    return;

                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                if (oldValue != null)
                    oldValue.Initialize(null);

                this.SetProperty(DropLinesID, ref _dropLines, value);
            }
        }

        /// <summary>
        /// Returns the floor of a 3-D chart.
        /// </summary>
        public Charts.Wall Floor
        {
            get
            {
                if (_floor == null)
                    _floor = new Charts.Wall(this, Charts.WallType.Floor);

                return _floor;
            }
        }

        /// <summary>
        /// Gets or sets the depth of the gap between series in a 3-D chart.
        /// </summary>
        public int GapDepth
        {
            get
            {
                // Below zero means unset, so the default is reported; callers that need to know
                // whether a value was chosen use GapDepthResolved.
                if (_gapDepth < 0)
                    return DefaultGapDepth;

                return _gapDepth;
            }
            set
            {
                // Range [-1, 500]: -1 is allowed so the explicit value can be cleared back to "use
                // the default".
                if (value != _gapDepth)
                    this.SetProperty(GapDepthID, ref _gapDepth, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "GapDepth", -1, 500); });
            }
        }

        /// <summary>
        /// Unlike GapDepth, returns null instead of the default when nothing was set, so an
        /// explicit 150 can be told apart from the default 150.
        /// </summary>
        internal int? GapDepthResolved
        {
            get
            {
                if (_gapDepth < 0)
                    return null;

                return _gapDepth;
            }
        }

        /// <summary>
        /// Gets or sets the width of the gap between bar clusters.
        /// </summary>
        public int GapWidth
        {
            get
            {
                if (_gapWidth < 0)
                    return DefaultGapWidth;

                return _gapWidth;
            }
            set
            {
                if (value != _gapWidth)
                    this.SetProperty(GapWidthID, ref _gapWidth, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "GapWidth", -1, 500); });
            }
        }

        /// <summary>
        /// Same as GapDepthResolved for the gap width: null when unset, otherwise the stored value.
        /// </summary>
        internal int? GapWidthResolved
        {
            get
            {
                if (_gapWidth < 0)
                    return null;

                return _gapWidth;
            }
        }

        /// <summary>
        /// Gets or sets the angle of the first slice of a pie or doughnut chart.
        /// </summary>
        public int FirstSliceAngle
        {
            get { return _firstSliceAngle; }
            set
            {
                // Range [0, 360].
                if (value != _firstSliceAngle)
                    this.SetProperty(FirstSliceAngleID, ref _firstSliceAngle, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "FirstSliceAngle", 0, 360); });
            }
        }

        /// <summary>
        /// Gets or sets the height of a 3-D chart as a percentage of its width.
        /// </summary>
        public int HeightPercent
        {
            get { return _heightPercent; }
            set
            {
                // Range [5, 500].
                if (value != _heightPercent)
                    this.SetProperty(HeightPercentID, ref _heightPercent, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "HeightPercent", 5, 500); });
            }
        }

        /// <summary>
        /// Gets or sets the high-low lines of the chart.
        /// </summary>
        public Charts.ChartHighLowLines HighLowLines
        {
            get { return _highLowLines; }
            set
            {
                // Same attach and detach sequence as ChartTitle, applied to the high-low lines.
                Charts.ChartHighLowLines oldValue = _highLowLines;
                if (value == oldValue)
                    return;

                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                if (oldValue != null)
                    oldValue.Initialize(null);

                this.SetProperty(HighLowLinesID, ref _highLowLines, value);
            }
        }

        /// <summary>
        /// Gets or sets the legend of the chart.
        /// </summary>
        public Charts.Legend Legend
        {
            get { return _legend; }
            set
            {
                // Unlike the other child setters, the legend does not go through SetProperty: the
                // old legend and its entries are captured in a LegendChangeContext so an undo can
                // restore both together.
                Charts.Legend oldLegend = _legend;
                if (value == oldLegend)
                    return;

                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                // The old legend's entries are copied and then cleared, so the detached legend
                // holds none; the copy travels in the context for undo. oldEntries stays null when
                // there was no legend or it had no entries.
                Charts.LegendEntry[] oldEntries = null;
                if (oldLegend != null)
                {
                    oldLegend.Initialize(null);
                    if (oldLegend.LegendEntries.Count > 0)
                    {
                        oldEntries = oldLegend.LegendEntries.ToArray();
                        oldLegend.LegendEntries.Clear();
                    }
                }

                // The field is written directly. When a series collection already exists its
                // entries are synchronized into the new legend; a null legend, or a chart whose
                // series were never created, skips the sync.
                _legend = value;
                if (_legend != null && _seriesCollection != null)
                    _seriesCollection.SynchonizeLegendEntries();

                // The legend slot of _ChangeInfos holds a ChangeInfo over LegendChangeContext;
                // OnChange records the context with no old or new value because Undo restores
                // everything from the context itself.
                ChangeInfo<LegendChangeContext, object> changeInfo = (ChangeInfo<LegendChangeContext, object>)_ChangeInfos[LegendID];
                LegendChangeContext context = new LegendChangeContext(this, oldLegend, oldEntries);
                changeInfo.OnChange(context, null, null);
            }
        }

        /// <summary>
        /// Gets or sets the perspective of a 3-D chart.
        /// </summary>
        public int Perspective
        {
            get { return _perspective; }
            set
            {
                // Range [0, MaxPerspective], that is [0, 120].
                if (value != _perspective)
                    this.SetProperty(PerspectiveID, ref _perspective, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "Perspective", 0, MaxPerspective); });
            }
        }

        /// <summary>
        /// Returns the plot area.
        /// </summary>
        public Charts.PlotArea PlotArea
        {
            get
            {
                if (_plotArea == null)
                    _plotArea = new Charts.PlotArea(this);

                return _plotArea;
            }
        }

        /// <summary>
        /// Gets or sets whether only visible cells are plotted.
        /// </summary>
        public bool PlotVisibleOnly
        {
            get { return this.GetBit(BitValues.PlotVisibleOnly); }
            set { this.SetBooleanProperty(PlotVisibleOnlyID, BitValues.PlotVisibleOnly, value); }
        }

        /// <summary>
        /// Gets or sets whether the axes of a 3-D chart are at right angles.
        /// </summary>
        public bool RightAngleAxes
        {
            get { return this.GetBit(BitValues.RightAngleAxes); }
            set { this.SetBooleanProperty(RightAngleAxesID, BitValues.RightAngleAxes, value); }
        }

        /// <summary>
        /// Gets or sets the rotation of a 3-D chart around the X axis.
        /// </summary>
        public int RotationX
        {
            get { return _rotationX; }
            set
            {
                // Both rotations share the range [-90, 90]; the defaults 15 and 20 lie inside it.
                if (value != _rotationX)
                    this.SetProperty(RotationXID, ref _rotationX, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "RotationX", -90, 90); });
            }
        }

        /// <summary>
        /// Gets or sets the rotation of a 3-D chart around the Y axis.
        /// </summary>
        public int RotationY
        {
            get { return _rotationY; }
            set
            {
                // Same [-90, 90] range as RotationX.
                if (value != _rotationY)
                    this.SetProperty(RotationYID, ref _rotationY, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "RotationY", -90, 90); });
            }
        }

        /// <summary>
        /// Gets or sets the size of the secondary plot of a pie-of-pie or bar-of-pie chart.
        /// </summary>
        public int SecondPlotSize
        {
            get { return _secondPlotSize; }
            set
            {
                // Range [5, 200].
                if (value != _secondPlotSize)
                    this.SetProperty(SecondPlotSizeID, ref _secondPlotSize, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "SecondPlotSize", 5, 200); });
            }
        }

        /// <summary>
        /// Returns the collection of series of the chart.
        /// </summary>
        public Charts.SeriesCollection SeriesCollection
        {
            get
            {
                // First access both creates the collection and synchronizes legend entries, so a
                // legend assigned before any series existed still receives the entries; the Legend
                // setter covers the opposite order.
                if (_seriesCollection == null)
                {
                    _seriesCollection = new Charts.SeriesCollection(this);
                    _seriesCollection.SynchonizeLegendEntries();
                }

                return _seriesCollection;
            }
        }

        /// <summary>
        /// Gets or sets the series lines of the chart.
        /// </summary>
        public Charts.ChartSeriesLines SeriesLines
        {
            get { return _seriesLines; }
            set
            {
                // Same attach and detach sequence as ChartTitle, applied to the series lines.
                if (value == _seriesLines)
                    return;

                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                if (_seriesLines != null)
                    _seriesLines.Initialize(null);

                this.SetProperty(SeriesLinesID, ref _seriesLines, value);
            }
        }

        /// <summary>
        /// Gets or sets how much the bars of a cluster overlap.
        /// </summary>
        public int SeriesOverlap
        {
            get { return _seriesOverlap; }
            set
            {
                // Range [-100, 100].
                if (value != _seriesOverlap)
                    this.SetProperty(SeriesOverlapID, ref _seriesOverlap, value, delegate(int v) { CoreUtilities.VerifyValueInRange<int>(v, "SeriesOverlap", -100, 100); });
            }
        }

        /// <summary>
        /// Returns the side wall of a 3-D chart.
        /// </summary>
        public Charts.Wall SideWall
        {
            get
            {
                if (_sideWall == null)
                    _sideWall = new Charts.Wall(this, Charts.WallType.Side);

                return _sideWall;
            }
        }

        /// <summary>
        /// Gets or sets the up-down bars of the chart.
        /// </summary>
        public Charts.UpDownBars UpDownBars
        {
            get { return _upDownBars; }
            set
            {
                // Same attach and detach sequence as ChartTitle, applied to the up-down bars.
                Charts.UpDownBars oldValue = _upDownBars;
                if (value == oldValue)
                    return;

                if (value != null)
                {
                    Charts.ChartObject.VerifyOwner(value.Owner, this);
                    value.Initialize(this);
                }

                if (oldValue != null)
                    oldValue.Initialize(null);

                this.SetProperty(UpDownBarsID, ref _upDownBars, value);
            }
        }

        /// <summary>
        /// Gets or sets whether each data point gets its own color.
        /// </summary>
        public bool VaryColors
        {
            get { return this.GetBit(BitValues.VaryColors); }
            set { this.SetBooleanProperty(VaryColorsID, BitValues.VaryColors, value); }
        }

        /// <summary>
        /// Returns the object which applies to all walls of a 3-D chart.
        /// </summary>
        public Charts.Wall WallDefault
        {
            get
            {
                // WallType.All gives an object separate from BackWall, SideWall and Floor; each is
                // created once on first read.
                if (_wall == null)
                    _wall = new Charts.Wall(this, Charts.WallType.All);

                return _wall;
            }
        }

        /// <summary>
        /// Returns the sheet of the chart.
        /// </summary>
        public override Sheet Sheet
        {
            get
            {
                // Between BeginInitialize(sheet) and EndInitialize the given sheet is reported
                // instead of the one the shape belongs to, so references built during
                // initialization resolve against it.
                if (_tempSheet == null)
                    return base.Sheet;

                return _tempSheet;
            }
        }

        #endregion // Public

        #region Internal

        internal Charts.ChartSolidFill SolidFill_Dark1
        {
            get
            {
                // Built once and then cached; Initialize(this) makes the chart the fill's owner.
                // The Light1 and Accent1 fills below follow the same pattern.
                if (_solidFill_Dark1 == null)
                {
                    _solidFill_Dark1 = new Charts.ChartSolidFill(new WorkbookColorInfo(WorkbookThemeColorType.Dark1));
                    _solidFill_Dark1.Initialize(this);
                }

                return _solidFill_Dark1;
            }
        }

        internal Charts.ChartSolidFill SolidFill_Light1
        {
            get
            {
                if (_solidFill_Light1 == null)
                {
                    _solidFill_Light1 = new Charts.ChartSolidFill(new WorkbookColorInfo(WorkbookThemeColorType.Light1));
                    _solidFill_Light1.Initialize(this);
                }

                return _solidFill_Light1;
            }
        }

        internal Charts.ChartSolidFill SolidFill_Accent1
        {
            get
            {
                if (_solidFill_Accent1 == null)
                {
                    _solidFill_Accent1 = new Charts.ChartSolidFill(new WorkbookColorInfo(WorkbookThemeColorType.Accent1));
                    _solidFill_Accent1.Initialize(this);
                }

                return _solidFill_Accent1;
            }
        }

        /// <summary>
        /// Empty fill created and owned the same way as the solid fills above.
        /// </summary>
        internal Charts.ChartEmptyFill EmptyFill
        {
            get
            {
                if (_emptyFill == null)
                {
                    _emptyFill = new Charts.ChartEmptyFill();
                    _emptyFill.Initialize(this);
                }

                return _emptyFill;
            }
        }

        /// <summary>
        /// True between BeginInitialize and EndInitialize. SetProperty, the transaction hooks, the
        /// type-transition checks, VerifySeries and OnPropertyChanged all test it to skip work
        /// during bulk setup.
        /// </summary>
        internal bool IsInitializing
        {
            get { return this.GetBit(BitValues.IsInitializing); }
        }

        /// <summary>
        /// Cleared by OnPropertyChanged when newer-format round-trip data exists, so an edited
        /// pivot chart is afterwards treated as an ordinary chart; ShouldSkipHiddenCells depends on
        /// it.
        /// </summary>
        internal bool IsPivotChart
        {
            get;
            set;
        }

        /// <summary>
        /// True while the newer-format chart part data is still present, meaning no edit has
        /// cleared it since it was set.
        /// </summary>
        internal bool ShouldRoundTripChartPart
        {
            get
            {
                Excel2007ChartData data = this.Excel2007RoundTripData;
                return data != null && data.Data != null;
            }
        }

        /// <summary>
        /// Both the color style and the style data must be present; either one missing gives false.
        /// </summary>
        internal bool ShouldRoundTripChartStyles
        {
            get
            {
                Excel2007ChartData data = this.Excel2007RoundTripData;
                return data != null && data.ColorStyle != null && data.Style != null;
            }
        }

        /// <summary>
        /// Plain XYScatter never auto-fills its line; every other type, including the other scatter
        /// variants, follows VaryColors.
        /// </summary>
        internal bool ShouldAutoFillLine
        {
            get
            {
                if (this.ChartType == Charts.ChartType.XYScatter)
                    return false;

                return this.VaryColors;
            }
        }

        /// <summary>
        /// Hidden cells are skipped for ordinary charts and included for pivot charts.
        /// </summary>
        internal bool ShouldSkipHiddenCells
        {
            get { return !this.IsPivotChart; }
        }

        #endregion // Internal

        #endregion // Properties

        #region Methods

        #region Public

        /// <summary>
        /// Sets the data source(s) for a Combo chart.
        /// </summary>
        /// <param name="dataRange">The range(s) of data to become the source.</param>
        /// <param name="seriesChartTypes">An array of <see cref="Infragistics.Documents.Excel.Charts.ChartType"/> indicating the ChartType settings of each individual series in the Combo chart. If no chart types are specified, ColumnClustered and Line are used for all series.</param>
        /// <param name="plotByRows">True to plot each row as a separate data series. False to plot each column as a separate data series.</param>
        /// <param name="cellReferenceMode">The mode indicating the format of the cell reference in the formula, or null if the current format indicated by the workbook should be used.</param>
        public void SetComboChartSourceData(string dataRange, Charts.ChartType[] seriesChartTypes, bool plotByRows = false, CellReferenceMode? cellReferenceMode = null)
        {
            // Only a chart that is already of type Combo can take per-series types; the check uses
            // the current type, so ChartType has to be set first.
            if (this.ChartType != Charts.ChartType.Combo)
                throw new Exception(Utilities.GetString("LE_WorksheetChart_SetComboChartSourceData_NotAComboChart", this.ChartType));

            // Null or empty means the two-type default; the helper later fits this array to the
            // actual series count with CorrectArrays.
            if ( seriesChartTypes == null || seriesChartTypes.Length == 0 )
                seriesChartTypes = new Charts.ChartType[] { Charts.ChartType.ColumnClustered, Charts.ChartType.Line };

            SetSourceDataHelper(dataRange, plotByRows, cellReferenceMode, seriesChartTypes);
        }

        /// <summary>
        /// Sets the data source(s) for the chart.
        /// </summary>
        /// <param name="dataRange">The range(s) of data to become the source.</param>
        /// <param name="plotByRows">True to plot each row as a separate data series. False to plot each column as a separate data series.</param>
        /// <param name="cellReferenceMode">The mode indicating the format of the cell reference in the formula, or null if the current format indicated by the workbook should be used.</param>
        public void SetSourceData(string dataRange, bool plotByRows = false, CellReferenceMode? cellReferenceMode = null)
        {
            // Non-combo charts pass null, so the per-series type logic in the helper is skipped;
            // combo charts get the same two-type default as SetComboChartSourceData.
            Charts.ChartType[] seriesChartTypes = null;
            if ( this.ChartType == Charts.ChartType.Combo )
                seriesChartTypes = new Charts.ChartType[] { Charts.ChartType.ColumnClustered, Charts.ChartType.Line };

            SetSourceDataHelper(dataRange, plotByRows, cellReferenceMode, seriesChartTypes);
        }

        /// <summary>
        /// Shared body of both public setters: validates the input, splits dataRange into per-line
        /// regions, guesses header cells and x-value lines from cell contents, rebuilds
        /// SeriesCollection inside one transaction, and then applies type-specific follow-up in
        /// OnAfterSetSourceData.
        /// </summary>
        private void SetSourceDataHelper(
            string dataRange, 
            bool plotByRows, 
            CellReferenceMode? cellReferenceMode, 
            Charts.ChartType[] seriesChartTypes )
        {
            // Throws before anything is read if the workbook does not allow chart edits.
            this.VerifyIsMutable();

            Charts.ChartType chartType = this.ChartType;

            bool isChartEx = WorksheetChart.IsChartEx(chartType);
            if ( isChartEx )
            {
                // Extended chart types always read their data by column, whatever the caller asked
                // for.
                plotByRows = false;
            }

            CoreUtilities.VerifyNotNull(dataRange, "dataRange");
            // Null means the workbook's own reference mode is used (see mode below); a non-null
            // value must be a defined enum member.
            if (cellReferenceMode != null)
                Utilities.VerifyEnumValue(cellReferenceMode.Value, "cellReferenceMode");

            // Verify the set of series chart types, if appropriate.

            ComboChartGroupValidationResult result = null;

            if ( seriesChartTypes != null && seriesChartTypes.Length > 0 )
            {
                // Per-series types only apply to a Combo chart; any other type with a non-empty
                // array throws.
                if (chartType != Charts.ChartType.Combo)
                    throw new Exception(Utilities.GetString("LE_WorksheetChart_SetComboChartSourceData_SeriesChartTypesNotSupported", chartType));

                Charts.ChartType[] invalidChartTypes;
                // Rejects types that cannot appear in a combo; the message lists each distinct
                // offending type once, separated by commas.
                if (!WorksheetChart.IsValidForComboChart(seriesChartTypes, out invalidChartTypes))
                    throw new Exception(Utilities.GetString("LE_WorksheetChart_SetComboChartSourceData_InvalidChartTypes", Utilities.StringifyChartTypes(invalidChartTypes, ", ")));

                // The analysis fails when the types would need more axes than are available; when
                // it returns a normalized array, that array replaces the caller's.
                result = ComboChartGroupValidator.Analyze(seriesChartTypes, true);
                if (!result.IsValid)
                    throw new NotSupportedException(Utilities.GetString("LE_WorksheetChart_SetSourceData_TooManyAxes"));

                if (result.Normalized != null)
                    seriesChartTypes = result.Normalized;
            }

            Sheet sheet = this.Sheet;
            CellReferenceMode mode = cellReferenceMode ?? sheet.Workbook.CellReferenceMode;
            
            // Split the references to count the number of series referenced by the string.
            string[] dataItems = dataRange.Split( ',' );
            // Counts comma-separated parts to scale the string thresholds below; for example
            // "A1:C5,E1:E5" gives 2. Split on a non-null string returns at least one element, so
            // the result is never below 1.
            int seriesReferenced = Math.Max( 1, dataItems != null ? dataItems.Length : 1 );

            // Each entry is one line of data: its worksheet, its cell region and its sheet
            // reference text, in the order SplitRegions reports them.
            List<Tuple<Worksheet, WorksheetRegionAddress, String>> splits = new List<Tuple<Worksheet, WorksheetRegionAddress, string>>();

            int extent = 0;
            // SplitRegions reports the extent through the first callback and each line through the
            // last one; lines without a worksheet are dropped.
            Utilities.SplitRegions(
                sheet,
                dataRange,
                plotByRows,
                false,
                null,
                mode,
                x => extent = x, // Extent
                () => { }, // References 3D
                (rgnWS, lineLocationAddress, dataAddress, rgnName) =>
                {
                    if (rgnWS == null)
                        return;

                    splits.Add(new Tuple<Worksheet, WorksheetRegionAddress, string>(rgnWS, dataAddress, rgnName));
                });

            // Nothing could be resolved: return before any transaction starts, leaving the
            // existing series untouched.
            if (splits.Count == 0)
                return;

            object beginReturnValue = this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify);
            // Axes are brought in line with the chart type before the series are rebuilt.
            this.VerifyAxes();

            // Scatter and bubble charts use some lines as x values or bubble sizes instead of
            // values; AddSeriesForSplits groups the lines accordingly.
            bool isScatter = false, isBubble = false;
            switch (chartType)
            {
                case Charts.ChartType.XYScatter:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                    isScatter = true;
                    break;

                case Charts.ChartType.Bubble:
                case Charts.ChartType.Bubble3DEffect:
                    isBubble = true;
                    break;
            }

            // headerLineCount is the number of leading cells in every line used for series names;
            // seriesNameCount is the number of leading lines used as x values (category labels).
            // Both stay 0 when nothing matches.
            int headerLineCount = 0, seriesNameCount = 0;

            // The header and series name detection only applies when the extent is greater than one.
            if (extent > 1)
            {
                // First strategy, a blank corner: if the first line begins with N blank cells, N
                // header cells are assumed, and the first line plus each following line with at
                // least N leading blanks become x-value lines. For example columns A..C with A1
                // blank and B1 "Sales": A gives 1, B gives 0, so headerLineCount=1 and
                // seriesNameCount=1.
                for (int x = 0; x < splits.Count; x++)
                {
                    Tuple<Worksheet, WorksheetRegionAddress, string> token = splits[x];
                    Worksheet tokenWS = token.Item1;
                    WorksheetRegionAddress tokenWSR = token.Item2;
                    if (tokenWS == null)
                        break;

                    int count = this.CountBlankCellsAtStart(tokenWS, tokenWSR);
                    if (x == 0)
                    {
                        // If the first one has no blank cells, there is no header.
                        if (count == 0)
                            break;

                        headerLineCount = count;
                        seriesNameCount = 1;
                    }
                    else
                    {
                        // The blank cells must apply to all series.
                        if (count < headerLineCount)
                            break;

                        seriesNameCount++;
                    }
                }

                // If there are no blank header cells, look for leading lines which contain enough strings to be headers.
                if (headerLineCount == 0)
                {
                    // Second strategy: count non-empty string cells across all lines at each
                    // leading position and treat each position with enough strings as a header
                    // cell, stopping at the first that falls short.
                    int lineCount = splits.Count;

                    Tuple<Worksheet, WorksheetRegionAddress, string> first = splits[0];
                    WorksheetRegionAddress firstAddress = first.Item2;
                    // The address spans the first cell of every line: across the columns of the
                    // first row when plotting by column, down the rows of the first column when
                    // plotting by row.
                    WorksheetRegionAddress row = plotByRows // Strings should be calculated against the first column or row.
                            ? firstAddress.WithLastColumnIndex(firstAddress.FirstColumnIndex).WithLastRowIndex(firstAddress.FirstRowIndex + lineCount - 1)
                            : firstAddress.WithLastRowIndex(firstAddress.FirstRowIndex).WithLastColumnIndex((short)(firstAddress.FirstColumnIndex + lineCount - 1));

                    // Every position except the last may become a header, so at least one data
                    // cell remains per line.
                    int rowCount = plotByRows ? firstAddress.Width - 1 : firstAddress.Height - 1;

                    // Threshold of string cells needed, never below 1: 3 lines from one referenced
                    // range gives 3.001/2 = 1.5005, so 2 string cells are needed; the same 3 lines
                    // from 3 comma-separated ranges gives about 0.5, raised to 1.
                    double percentile = Math.Max(1, (lineCount + .001) / (2 * seriesReferenced));
                    for (int j = 0; j < rowCount; j++)
                    {
                        WorksheetRegionAddress wsRow = plotByRows
                            ? row.WithFirstColumnIndex((short)(row.FirstColumnIndex + j)).WithLastColumnIndex((short)(row.FirstColumnIndex + j))
                            : row.WithFirstRowIndex(row.FirstRowIndex + j).WithLastRowIndex(row.FirstRowIndex + j);

                        int count = this.CountCellsWithStrings(first.Item1, wsRow);

                        // Header positions must be contiguous from the start: the first position
                        // below the threshold ends the count.
                        if (count >= percentile)
                            headerLineCount++;
                        else
                            break;
                    }
                }

                // If there is still no header, look for leading lines which contain enough strings to be series names.
                if (headerLineCount == 0 && seriesNameCount == 0)
                {
                    // Third strategy, used only when neither earlier pass found anything: test the
                    // leading lines themselves for enough strings to serve as x-value labels.
                    // headerLineCount is 0 here, so the offset adds nothing.
                    Tuple<Worksheet, WorksheetRegionAddress, string> first = splits[0];
                    WorksheetRegionAddress firstAddress = first.Item2;
                    WorksheetRegionAddress strings = plotByRows // Strings should be calculated against the first column or row.
                            ? firstAddress.WithFirstColumnIndex((short)(firstAddress.FirstColumnIndex + headerLineCount))
                            : firstAddress.WithFirstRowIndex(firstAddress.FirstRowIndex + headerLineCount);

                    // Number of cells along one line available for the test; if none remain, no
                    // line qualifies.
                    int lineCount = plotByRows ? strings.Width - headerLineCount : strings.Height - headerLineCount;
                    if (lineCount > 0)
                    {
                        // Same threshold formula, now over the cells of one line: a 5-cell column
                        // from a single range gives 5.001/2 ≈ 2.5, so 3 string cells are needed.
                        double percentile = Math.Max(1, (lineCount + .001) / (2 * seriesReferenced));
                        // Stops one short of the last line so at least one line is left for data;
                        // the first line below the threshold ends the run.
                        for (int j = 0; j < splits.Count - 1; j++)
                        {
                            WorksheetRegionAddress wsRow = plotByRows
                                ? strings.WithFirstRowIndex(strings.FirstRowIndex + j).WithLastRowIndex(strings.FirstRowIndex + j)
                                : strings.WithFirstColumnIndex((short)(strings.FirstColumnIndex + j)).WithLastColumnIndex((short)(strings.FirstColumnIndex + j));
                            int count = this.CountCellsWithStrings(first.Item1, wsRow);

                            if (count >= percentile)
                                seriesNameCount++;
                            else
                                break;
                        }
                    }
                }
            }

            // Existing series are removed once any split was found, even if the check below then
            // adds none.
            this.SeriesCollection.Clear();

            // Series are built only when cells remain after the header and lines remain after the
            // x-value lines; if every line were taken as x values, seriesNameCount equals
            // splits.Count and the chart is left without series.
            if (headerLineCount < extent && seriesNameCount < splits.Count)
            {
                // The try/finally guarantees EndInitialize even if series creation throws, so the
                // chart does not stay in initializing mode.
                this.BeginInitialize();

                try
                {
                    if ( isChartEx )
                    {
                        this.AddSeriesForSplits_ChartEx( this, sheet, splits, chartType );
                    }
                    else
                    {
                        // Every series first gets the chart's own type; combo series are retyped
                        // below.
                        Charts.SeriesType seriesType = Utilities.ToSeriesType( chartType );
                        this.AddSeriesForSplits(plotByRows, sheet, isBubble, isScatter, splits, headerLineCount, seriesNameCount, chartType, seriesType);

                        // Apply the chart types of the individual series of a combo chart.
                        if (seriesChartTypes != null && seriesChartTypes.Length > 0)
                        {
                            // A combo needs at least two series; the throw happens inside the try,
                            // so EndInitialize still runs.
                            if (this.SeriesCollection.Count < 2)
                                throw new Exception(Utilities.GetString("LE_WorksheetChart_SetSourceData_NotEnoughSeries"));

                            // result is non-null here: this branch needs a non-empty
                            // seriesChartTypes, which was analyzed above, and it then holds the
                            // axis group for each type.
                            Charts.AxisGroup[] seriesAxisGroups = result.GetAxisGroups(seriesChartTypes);
                            // CorrectArrays takes both arrays by reference so it can replace them
                            // to match the series count before the indexed loop below.
                            ComboChartGroupValidator.CorrectArrays(this.SeriesCollection, ref seriesChartTypes, ref seriesAxisGroups);

                            for (int i = 0; i < this.SeriesCollection.Count; i++)
                            {
                                Charts.Series series = this.SeriesCollection[i];
                                Charts.ChartType seriesChartType = seriesChartTypes[i];
                                seriesType = Utilities.ToSeriesType(seriesChartType);
                                Charts.AxisGroup seriesAxisGroup = seriesAxisGroups[i];

                                // Each series gets its own chart type, series kind and primary or
                                // secondary axis group.
                                series.ChartType = seriesChartType;
                                series.Type = seriesType;
                                series.AxisGroup = seriesAxisGroup;
                            }
                        }
                    }
                }
                finally
                {
                    this.EndInitialize();
                }
            }

            // Type-specific adjustments run after the series exist, inside their own initializing
            // bracket.
            this.OnAfterSetSourceData(chartType);
            // Pairs with the begin call above; a null token (chart initializing, or no workbook
            // with an owner) makes this a no-op.
            this.OnTransactionalChangeEnd(beginReturnValue);
        }

        /// <summary>
        /// Adds the secondary category and value axes when missing; axes that already exist are
        /// left unchanged.
        /// </summary>
        internal void EnsureSecondaryAxes()
        {
            Charts.AxisCollection axisColl = this.AxisCollection;
            if (axisColl[Charts.AxisType.Category, Charts.AxisGroup.Secondary] == null)
                axisColl.Add(Charts.AxisType.Category, Charts.AxisGroup.Secondary);
            if (axisColl[Charts.AxisType.Value, Charts.AxisGroup.Secondary] == null)
                axisColl.Add(Charts.AxisType.Value, Charts.AxisGroup.Secondary);
        }

        /// <summary>
        /// Returns a List containing references to the legend entries for the entire chart object.
        /// </summary>
        /// <returns>A List of references to the LegendEntries in the chart object.</returns>
        /// <seealso cref="Infragistics.Documents.Excel.Charts.LegendEntry"/>
        /// <seealso cref="Infragistics.Documents.Excel.Charts.Legend"/>
        internal List<Charts.LegendEntry> GetLegendEntries()
        {
            // Legend entries come first, then one entry for each trendline of each series, in
            // series order. Reading SeriesCollection creates the collection if it did not yet
            // exist.
            List<Charts.LegendEntry> entries = new List<Charts.LegendEntry>();

            if (this.Legend != null)
            {
                foreach (Charts.LegendEntry entry in this.Legend.LegendEntries)
                    entries.Add(entry);
            }

            foreach (Charts.Series series in this.SeriesCollection)
            {
                foreach (Charts.Trendline trendline in series.TrendlineCollection)
                    entries.Add(trendline.LegendEntry);
            }

            return entries;
        }

        /// <summary>
        /// Minimum series for stock types: HLC needs 3, OHLC and VHLC need 4, VOHLC needs 5; any
        /// other type gives null, meaning no minimum.
        /// </summary>
        internal static int? GetMinRequiredSeriesCount(Infragistics.Documents.Excel.Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.StockHLC:
                    return 3;

                case Charts.ChartType.StockOHLC:
                case Charts.ChartType.StockVHLC:
                    return 4;

                case Charts.ChartType.StockVOHLC:
                    return 5;
            }

            return null;
        }

        /// <summary>
        /// Defaults to skipping hidden cells when the owner or its chart is missing; otherwise the
        /// chart decides, and it includes hidden cells only for pivot charts.
        /// </summary>
        internal static bool GetShouldSkipHiddenCells( Charts.ChartObject owner )
        {
            return owner == null || owner.Chart == null || owner.Chart.ShouldSkipHiddenCells;
        }

        /// <summary>
        /// Null means the union over every combo-capable series kind; a kind that cannot appear in
        /// a combo returns an empty set; any other kind returns its own family, for example Line
        /// gives the six line and line-with-markers types.
        /// </summary>
        internal static HashSet<Charts.ChartType> GetValidComboChartTypes( Charts.SeriesType? seriesType )
        {
            HashSet<Charts.ChartType> chartTypes = new HashSet<Charts.ChartType>();
            if ( seriesType.HasValue && !Charts.Series.IsSeriesTypeValidForComboChart( seriesType.Value ) )
                return chartTypes;

            if ( seriesType == null || seriesType == Charts.SeriesType.Area )
            {
                chartTypes.Add( Charts.ChartType.Area );
                chartTypes.Add( Charts.ChartType.AreaStacked);
                chartTypes.Add( Charts.ChartType.AreaStacked100);
            }

            if ( seriesType == null || seriesType == Charts.SeriesType.Bar )
            {
                chartTypes.Add( Charts.ChartType.ColumnClustered);
                chartTypes.Add( Charts.ChartType.ColumnStacked);
                chartTypes.Add( Charts.ChartType.ColumnStacked100);
                chartTypes.Add( Charts.ChartType.BarClustered);
                chartTypes.Add( Charts.ChartType.BarStacked);
                chartTypes.Add( Charts.ChartType.BarStacked100);
            }

            if ( seriesType == null || seriesType == Charts.SeriesType.Line )
            {
                chartTypes.Add(Charts.ChartType.Line);
                chartTypes.Add(Charts.ChartType.LineStacked);
                chartTypes.Add(Charts.ChartType.LineStacked100);
                chartTypes.Add(Charts.ChartType.LineMarkers);
                chartTypes.Add(Charts.ChartType.LineMarkersStacked);
                chartTypes.Add(Charts.ChartType.LineMarkersStacked100);
            }

            if ( seriesType == null || seriesType == Charts.SeriesType.Pie )
            {
                chartTypes.Add( Charts.ChartType.Pie);
                chartTypes.Add( Charts.ChartType.PieExploded);
                chartTypes.Add( Charts.ChartType.BarOfPie);
                chartTypes.Add( Charts.ChartType.PieOfPie);
                chartTypes.Add( Charts.ChartType.Doughnut);
                chartTypes.Add( Charts.ChartType.DoughnutExploded );
            }

            if ( seriesType == null || seriesType == Charts.SeriesType.Scatter)
            {
                chartTypes.Add(Charts.ChartType.XYScatter);
                chartTypes.Add(Charts.ChartType.XYScatterLines);
                chartTypes.Add(Charts.ChartType.XYScatterLinesNoMarkers);
                chartTypes.Add(Charts.ChartType.XYScatterSmooth);
                chartTypes.Add(Charts.ChartType.XYScatterSmoothNoMarkers);
            }

            if ( seriesType == null || seriesType == Charts.SeriesType.Radar )
            {
                chartTypes.Add(Charts.ChartType.Radar);
                chartTypes.Add(Charts.ChartType.RadarFilled);
                chartTypes.Add(Charts.ChartType.RadarMarkers);
            }

            return chartTypes;
        }

        /// <summary>
        /// Convenience overload that discards the list of invalid types.
        /// </summary>
        internal static bool IsValidForComboChart(Charts.ChartType[] chartTypes)
        {
            Charts.ChartType[] invalidTypes = null;
            return IsValidForComboChart(chartTypes, out invalidTypes);
        }

        /// <summary>
        /// Collects each distinct invalid type once in a HashSet and copies them into the out
        /// array; an empty input yields an empty array and true.
        /// </summary>
        internal static bool IsValidForComboChart(Charts.ChartType[] chartTypes, out Charts.ChartType[] invalidChartTypes)
        {
            invalidChartTypes = null;
            HashSet<Charts.ChartType> duplicates = new HashSet<Charts.ChartType>();
            foreach (Charts.ChartType type in chartTypes)
            {
                if (!IsValidForComboChart(type))
                    duplicates.Add(type);
            }

            invalidChartTypes = new Charts.ChartType[duplicates.Count];
            if (duplicates.Count > 0)
            {
                int index = 0;
                foreach (Charts.ChartType type in duplicates)
                {
                    invalidChartTypes[index] = type;
                    index++;
                }
            }

            return invalidChartTypes.Length == 0;
        }

        /// <summary>
        /// Flat list of types allowed inside a combo; 3-D, stock, surface, bubble and extended
        /// types all fall to false.
        /// </summary>
        internal static bool IsValidForComboChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.XYScatter:
                case Charts.ChartType.Radar:
                case Charts.ChartType.Doughnut:
                case Charts.ChartType.Area:
                case Charts.ChartType.Line:
                case Charts.ChartType.Pie:
                case Charts.ChartType.ColumnClustered:
                case Charts.ChartType.ColumnStacked:
                case Charts.ChartType.ColumnStacked100:
                case Charts.ChartType.BarClustered:
                case Charts.ChartType.BarStacked:
                case Charts.ChartType.BarStacked100:
                case Charts.ChartType.LineStacked:
                case Charts.ChartType.LineStacked100:
                case Charts.ChartType.LineMarkers:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.PieOfPie:
                case Charts.ChartType.PieExploded:
                case Charts.ChartType.BarOfPie:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                case Charts.ChartType.AreaStacked:
                case Charts.ChartType.AreaStacked100:
                case Charts.ChartType.DoughnutExploded:
                case Charts.ChartType.RadarMarkers:
                case Charts.ChartType.RadarFilled:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns false for non-bar types and leaves both outs false. Column3D and ConeCol count
        /// as column but not clustered, and every stacked type reports isClustered false.
        /// </summary>
        internal static bool IsBarChart(Charts.ChartType chartType, out bool isColumn, out bool isClustered)
        {
            isColumn = false;
            isClustered = false;
            switch (chartType)
            {
                case Charts.ChartType.Column3D:
                case Charts.ChartType.ConeCol:
                    isColumn = true;
                    isClustered = false;
                    break;
                case Charts.ChartType.ColumnClustered:
                case Charts.ChartType.Column3DClustered:
                case Charts.ChartType.CylinderColClustered:
                case Charts.ChartType.ConeColClustered:
                case Charts.ChartType.PyramidColClustered:
                    isColumn = true;
                    isClustered = true;
                    break;
                case Charts.ChartType.ColumnStacked:
                case Charts.ChartType.ColumnStacked100:
                case Charts.ChartType.Column3DStacked:
                case Charts.ChartType.Column3DStacked100:
                case Charts.ChartType.CylinderColStacked:
                case Charts.ChartType.CylinderColStacked100:
                case Charts.ChartType.ConeColStacked:
                case Charts.ChartType.ConeColStacked100:
                case Charts.ChartType.PyramidColStacked:
                case Charts.ChartType.PyramidColStacked100:
                    isColumn = true;
                    isClustered = false;
                    break;
                case Charts.ChartType.BarClustered:
                case Charts.ChartType.Bar3DClustered:
                case Charts.ChartType.CylinderBarClustered:
                case Charts.ChartType.ConeBarClustered:
                case Charts.ChartType.PyramidBarClustered:
                    isColumn = false;
                    isClustered = true;
                    break;
                case Charts.ChartType.BarStacked:
                case Charts.ChartType.BarStacked100:
                case Charts.ChartType.Bar3DStacked:
                case Charts.ChartType.Bar3DStacked100:
                case Charts.ChartType.CylinderBarStacked:
                case Charts.ChartType.CylinderBarStacked100:
                case Charts.ChartType.ConeBarStacked:
                case Charts.ChartType.ConeBarStacked100:
                case Charts.ChartType.PyramidBarStacked:
                case Charts.ChartType.PyramidBarStacked100:
                    isColumn = false;
                    isClustered = false;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Scatter types always count as line charts; stock types only when asked in the Series
        /// context, since each stock series is charted as a line.
        /// </summary>
        internal static bool IsLineChart(Charts.ChartType chartType, Charts.ChartTypeContext context = Charts.ChartTypeContext.Default)
        {
            if ( IsScatterChart( chartType ) )
                return true;

            // Stock charts are charted as line series.
            if ( context == Charts.ChartTypeContext.Series && IsStockChart( chartType ) )
                return true;

            switch (chartType)
            {
                case Charts.ChartType.Line:
                case Charts.ChartType.LineStacked:
                case Charts.ChartType.LineStacked100:
                case Charts.ChartType.LineMarkers:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.Line3D:
                case Charts.ChartType.Radar:
                case Charts.ChartType.RadarMarkers:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Bar-of-pie and pie-of-pie count as pie types here, as do the exploded and 3-D variants.
        /// </summary>
        internal static bool IsPieOrDoughnutChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Pie:
                case Charts.ChartType.PieOfPie:
                case Charts.ChartType.PieExploded:
                case Charts.ChartType.Pie3D:
                case Charts.ChartType.Pie3DExploded:
                case Charts.ChartType.BarOfPie:
                case Charts.ChartType.DoughnutExploded:
                case Charts.ChartType.Doughnut:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsStockChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.StockHLC:
                case Charts.ChartType.StockOHLC:
                case Charts.ChartType.StockVHLC:
                case Charts.ChartType.StockVOHLC:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsAreaChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.AreaStacked:
                case Charts.ChartType.AreaStacked100:
                case Charts.ChartType.Area3DStacked:
                case Charts.ChartType.Area3DStacked100:
                case Charts.ChartType.Area:
                case Charts.ChartType.Area3D:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsSurfaceChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Surface:
                case Charts.ChartType.SurfaceWireframe:
                case Charts.ChartType.SurfaceTopView:
                case Charts.ChartType.SurfaceTopViewWireframe:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsRadarChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Radar:
                case Charts.ChartType.RadarMarkers:
                case Charts.ChartType.RadarFilled:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsScatterChart(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.XYScatter:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Extends the scatter set with the two bubble types.
        /// </summary>
        internal static bool IsScatterOrBubbleChart(Charts.ChartType chartType)
        {
            if ( IsScatterChart( chartType ) )
                return true;

            if ( chartType == Charts.ChartType.Bubble || chartType == Charts.ChartType.Bubble3DEffect )
                return true;

            return false;
        }

        /// <summary>
        /// Extended chart types handled by the separate _ChartEx paths; VerifyChartExTransition
        /// stops a chart from moving between these and the classic types outside initialization.
        /// </summary>
        internal static bool IsChartEx( Charts.ChartType chartType )
        {
            switch ( chartType )
            {
                case Charts.ChartType.BoxAndWhisker:
                case Charts.ChartType.Funnel:
                case Charts.ChartType.Pareto:
                case Charts.ChartType.Histogram:
                case Charts.ChartType.Sunburst:
                case Charts.ChartType.Treemap:
                case Charts.ChartType.Waterfall:
                case Charts.ChartType.RegionMap:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pie and doughnut variants, sunburst and treemap have no axes, so VerifyAxes adds none
        /// for them.
        /// </summary>
        internal static bool HasAxes( Charts.ChartType chartType )
        {
            switch ( chartType )
            {
                case Charts.ChartType.Doughnut:
                case Charts.ChartType.Pie3D:
                case Charts.ChartType.Pie:
                case Charts.ChartType.PieOfPie:
                case Charts.ChartType.PieExploded:
                case Charts.ChartType.Pie3DExploded:
                case Charts.ChartType.BarOfPie:
                case Charts.ChartType.DoughnutExploded:
                case Charts.ChartType.Sunburst:
                case Charts.ChartType.Treemap:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Scatter and bubble types have no category axis; VerifyAxes gives them a secondary value
        /// axis instead.
        /// </summary>
        internal static bool RequiresCategoryAxis(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.XYScatter:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                case Charts.ChartType.Bubble:
                case Charts.ChartType.Bubble3DEffect:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Types whose series show markers by default; OnChartTypeTransition compares the old and
        /// new answer to switch markers on or off.
        /// </summary>
        internal static bool HasMarkers(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Infragistics.Documents.Excel.Charts.ChartType.XYScatterSmooth:
                case Infragistics.Documents.Excel.Charts.ChartType.XYScatterLines:
                case Infragistics.Documents.Excel.Charts.ChartType.LineMarkers:
                case Infragistics.Documents.Excel.Charts.ChartType.LineMarkersStacked:
                case Infragistics.Documents.Excel.Charts.ChartType.LineMarkersStacked100:
                case Infragistics.Documents.Excel.Charts.ChartType.XYScatter:
                case Infragistics.Documents.Excel.Charts.ChartType.RadarMarkers:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Default line fill and marker style for a series in a combo; null outs mean "leave as
        /// is". Plain and smooth scatter get an empty line fill with automatic markers. The last
        /// case group sets nothing and behaves like the default.
        /// </summary>
        internal static void GetSeriesDefaultAppearance(
            Charts.ChartType chartType,
            out Charts.ChartFillBase lineFill,
            out Charts.MarkerStyle? markerStyle )
        {
            lineFill = null;
            markerStyle = null;

            switch ( chartType )
            {
                case Charts.ChartType.LineMarkers:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.RadarMarkers:
                    markerStyle = Charts.MarkerStyle.Automatic;
                    break;

                case Charts.ChartType.XYScatter:
                case Charts.ChartType.XYScatterSmooth:
                    lineFill = new Charts.ChartEmptyFill();
                    markerStyle = Charts.MarkerStyle.Automatic;
                    break;

                case Charts.ChartType.Radar:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                    markerStyle = Charts.MarkerStyle.None;
                    break;

                case Charts.ChartType.PieOfPie:
                case Charts.ChartType.PieExploded:
                case Charts.ChartType.Pie3DExploded:
                case Charts.ChartType.BarOfPie:
                case Charts.ChartType.XYScatterLines:
                    break;
            }
        }

        /// <summary>
        /// Starts a bulk-update bracket: sets IsInitializing and, when a sheet is given, makes
        /// Sheet return it. The flag is one bit, not a counter, so brackets must not nest: the
        /// first EndInitialize clears it for every caller.
        /// </summary>
        internal void BeginInitialize(Sheet sheet = null)
        {
            _tempSheet = sheet;
            SetBit(BitValues.IsInitializing, true);
        }

        /// <summary>
        /// Clears both the temporary sheet and the flag unconditionally.
        /// </summary>
        internal void EndInitialize()
        {
            _tempSheet = null;
            SetBit(BitValues.IsInitializing, false);
        }

        /// <summary>
        /// Line-style types (line, line and smooth scatter, radar) and plain XYScatter report no
        /// fill or border support; every other type, including area, bar and pie, returns true.
        /// </summary>
        internal static bool SupportsFillAndBorder(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Line:
                case Charts.ChartType.LineStacked:
                case Charts.ChartType.LineStacked100:
                case Charts.ChartType.LineMarkers:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterLinesNoMarkers:
                case Charts.ChartType.Radar:
                case Charts.ChartType.RadarMarkers:
                    return false;

                case Charts.ChartType.XYScatter:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Applies new-chart defaults for the current type, mostly by writing fields directly so no
        /// change is recorded for them; the chart area fill and the pie-of-pie series lines are
        /// assigned through properties instead.
        /// </summary>
        internal void InitializeDefaultValues()
        {
            WorkbookColorInfo lightInfo = null;
            // A chart area without a fill gets a solid Light1 theme fill; an existing fill is
            // kept.
            if (this.ChartArea.Fill == null)
            {
                lightInfo = new WorkbookColorInfo(WorkbookThemeColorType.Light1);
                this.ChartArea.Fill = new Charts.ChartSolidFill(lightInfo);
            }

            // Written straight into the bits, so VaryColors is switched on for every type without
            // a notification.
            this.SetBit(BitValues.VaryColors, true);

            Charts.ChartType type = this.ChartType;
            switch (type)
            {
                case Charts.ChartType.Area3D:
                case Charts.ChartType.Line3D:
                    // 3-D area and line types store an explicit gap depth of 150, which
                    // GapDepthResolved then reports instead of null.
                    this._gapDepth = 150;
                    break;

                case Charts.ChartType.ColumnStacked:
                case Charts.ChartType.ColumnStacked100:
                case Charts.ChartType.BarStacked:
                case Charts.ChartType.BarStacked100:
                    // Stacked bars and columns get overlap 100 in place of the field's initial 0.
                    this._seriesOverlap = 100;
                    break;

                case Charts.ChartType.SurfaceTopView:
                case Charts.ChartType.SurfaceTopViewWireframe:
                    // Top-view surfaces use X rotation 90 and Y rotation 0.
                    this._rotationX = 90;
                    this._rotationY = 0;
                    break;

                case Charts.ChartType.PieOfPie:
                case Charts.ChartType.BarOfPie:
                    // Series lines are only added when none exist; they get a solid Dark1 fill and
                    // go through the SeriesLines setter.
                    if (this.SeriesLines == null)
                    {
                        WorkbookColorInfo darkInfo = new WorkbookColorInfo(WorkbookThemeColorType.Dark1);
                        this.SeriesLines = new Charts.ChartSeriesLines()
                        {
                            Fill = new Charts.ChartSolidFill(darkInfo),
                        };
                    }
                    break;

                case Charts.ChartType.StockHLC:
                case Charts.ChartType.StockOHLC:
                case Charts.ChartType.StockVHLC:
                case Charts.ChartType.StockVOHLC:
                    // These are set directly on the fields so no change notifications are raised.

                    this._highLowLines = new Charts.ChartHighLowLines();

                    // The open-based stock types also get up-down bars; HLC and VHLC only get
                    // high-low lines.
                    Charts.ChartType chartType = this.ChartType;
                    if (chartType == Charts.ChartType.StockOHLC || chartType == Charts.ChartType.StockVOHLC)
                        this._upDownBars = new Charts.UpDownBars();

	                break;
                case Charts.ChartType.Area3DStacked:
                case Charts.ChartType.Area3DStacked100:
                    this._gapDepth = 150;
                    break;

                // These types need no extra defaults; the explicit cases behave like the absent
                // default.
                case Charts.ChartType.DoughnutExploded:
                case Charts.ChartType.RadarMarkers:
                case Charts.ChartType.RadarFilled:
                case Charts.ChartType.Surface:
                case Charts.ChartType.SurfaceWireframe:
                case Charts.ChartType.Bubble3DEffect:
                    break;
            }

            // Every 3-D bar or column type stores gap width and gap depth of 150; the array only
            // receives IsBarChart's outs.
            if (WorksheetChart.Is3D(type))
            {
                bool[] dummy = new bool[2];
                if (WorksheetChart.IsBarChart(type, out dummy[0], out dummy[1]))
                {
                    this._gapWidth = 150;
                    this._gapDepth = 150;
                }
            }
        }

        /// <summary>
        /// Validates the enum value; Unknown is refused only when the sheet belongs to a workbook
        /// that is not loading, so charts read as Unknown during load and charts without a workbook
        /// pass.
        /// </summary>
        internal static void VerifyChartType(Sheet sheet, Charts.ChartType chartType)
        {
            Utilities.VerifyEnumValue(chartType);
            Workbook workbookProvider = (sheet != null) ? sheet.Workbook : null;
            if (chartType == Charts.ChartType.Unknown && workbookProvider != null && !workbookProvider.IsLoading)
                throw new NotSupportedException(Utilities.GetString("LE_WorksheetChart_UnknownChartNotSupported"));
        }
        #endregion Public

        #region Internal

        /// <summary>
        /// Forwards the load-complete notification to each series; reading SeriesCollection creates
        /// an empty collection if none exists.
        /// </summary>
        internal void OnWorkbookLoaded()
        {
            foreach (Charts.Series series in this.SeriesCollection)
                series.OnWorkbookLoaded();
        }

        /// <summary>
        /// Post-processing once the series exist; runs between its own BeginInitialize and
        /// EndInitialize, so OnPropertyChanged and the transition checks skip their work for the
        /// property sets below.
        /// </summary>
        private void OnAfterSetSourceData(Charts.ChartType chartType)
        {
            BeginInitialize();

            try
            {
                if ( IsChartEx( this.ChartType ) )
                {
                    OnAfterSetSourceData_ChartEx( chartType );
                }
                else
                {
                    // For the volume stock types the first series becomes a clustered column
                    // series and every other series a line series of the stock type.
                    if ( chartType == Charts.ChartType.StockVHLC || chartType == Charts.ChartType.StockVOHLC )
                    {
                        for ( int i = 0; i < this.SeriesCollection.Count; i++ )
                        {
                            Charts.Series s = this.SeriesCollection[i];
                            s.ChartType = i == 0 ? Charts.ChartType.ColumnClustered : chartType;
                            s.Type = i == 0 ? Charts.SeriesType.Bar : Charts.SeriesType.Line;
                        }
                    }

                    // Every stock type gives its series an empty line fill.
                    if ( WorksheetChart.IsStockChart( chartType ) )
                        this.SeriesCollection.SetLineFill( new Charts.ChartEmptyFill() );

                    if ( chartType == Charts.ChartType.Combo )
                    {
                        // First pass only detects whether any series uses the secondary axis
                        // group.
                        bool hasSecondaryAxisSeries = false;
                        foreach ( Charts.Series series in this.SeriesCollection )
                        {
                            if ( series.AxisGroup == Charts.AxisGroup.Secondary )
                            {
                                hasSecondaryAxisSeries = true;
                                break;
                            }
                        }

                        foreach ( Charts.Series series in this.SeriesCollection )
                        {
                            Charts.ChartFillBase lineFill = null;
                            Charts.MarkerStyle? markerStyle = null;
                            // Each series gets its type's default look; types without defaults
                            // keep their current line and markers.
                            GetSeriesDefaultAppearance(series.ChartType, out lineFill, out markerStyle);

                            if ( lineFill != null )
                                series.Line = new Charts.ChartLine() { Fill = lineFill };

                            if ( markerStyle != null )
                                series.MarkerStyle = markerStyle.Value;
                        }

                        // Secondary axes are added only when some series needs them; a newly added
                        // secondary category axis is hidden and set to cross at the maximum.
                        if ( hasSecondaryAxisSeries )
                        {
                            if ( this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary] == null )
                                this.AxisCollection.Add( Charts.AxisType.Value, Charts.AxisGroup.Secondary );

                            if ( this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Secondary] == null )
                            {
                                Charts.Axis axis = this.AxisCollection.Add( Charts.AxisType.Category, Charts.AxisGroup.Secondary );
                                axis.Visible = false;
                                axis.Crosses = Charts.AxisCrosses.Maximum;
                            }
                        }
                    }

                }
            }
            finally
            {
                EndInitialize();
            }
        }

        /// <summary>
        /// Setup for extended types: primary axes without tick marks, ensureSeries handed to Trim
        /// (2 for Pareto, 1 otherwise), then type-specific series, axis and label defaults.
        /// </summary>
        private void OnAfterSetSourceData_ChartEx( Charts.ChartType chartType )
        {
            this.AxisCollection.EnsurePrimaryAxes();
            this.AxisCollection.SetTickmarks( Charts.TickMark.None, Charts.TickMark.None );

            bool hasSecondMap = ( chartType == Charts.ChartType.Pareto );
            bool isRegionMap = ( chartType == Charts.ChartType.RegionMap );
            int ensureSeries = hasSecondMap ? 2 : 1;
            this.SeriesCollection.Trim( ensureSeries );

            Charts.Series firstMapSeries = this.SeriesCollection.Count > 0 ? this.SeriesCollection[0] : null;
            Charts.Series secondMapSeries = this.SeriesCollection.Count > 1 ? this.SeriesCollection[1] : null;

            if ( firstMapSeries != null )
            {
                if ( hasSecondMap )
                {
                    // Pareto needs a second series: it is added when missing, typed Pareto, linked
                    // to the first series through OwningSeries and placed on the secondary axis,
                    // while the first series becomes clustered columns.
                    if ( secondMapSeries == null )
                        secondMapSeries = this.SeriesCollection.Add();

                    firstMapSeries.SetChartType( Charts.ChartType.ColumnClustered, false );
                    secondMapSeries.SetChartType( Charts.ChartType.Pareto, false );
                    secondMapSeries.OwningSeries = firstMapSeries;

                    // The pareto line is plotted on the secondary axis.
                    secondMapSeries.AxisGroup = Charts.AxisGroup.Secondary;

                    // Without x values the column series gets category binning.
                    if ( firstMapSeries.XValues == null )
                        firstMapSeries.AxisBinning = new Charts.CategoryAxisBinning();
                }
                else if ( isRegionMap )
                {
                    // Region maps get default geographic settings on the first series.
                    firstMapSeries.GeographicMapSettings = Charts.GeographicMapSettings.CreateDefault();
                }
            }

            if ( hasSecondMap )
            {
                // The Pareto axis is fixed to 0..1 with a percentage display unit; the auto flags
                // are cleared so the explicit bounds apply.
                this.AxisCollection.EnsureSecondaryValueAxis();
                var secondaryValueAxis = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary];
                secondaryValueAxis.DisplayUnit = Charts.DisplayUnit.Percentage;
                secondaryValueAxis.MinimumScale = 0;
                secondaryValueAxis.MaximumScale = 1;
                secondaryValueAxis.MinimumScaleIsAuto = false;
                secondaryValueAxis.MaximumScaleIsAuto = false;
            }

            if ( firstMapSeries != null )
            {
                // Label defaults: none for box-and-whisker, Pareto, histogram and region map;
                // category names at the inside base for sunburst and treemap; values above for
                // waterfall and centered for funnel. InitializeAllShowProperties(False) first
                // turns every label part off, so only the chosen part shows.
                switch ( chartType )
                {
                    case Charts.ChartType.BoxAndWhisker:
                    case Charts.ChartType.Pareto:
                    case Charts.ChartType.Histogram:
                    case Charts.ChartType.RegionMap:
                        firstMapSeries.ShowDataLabels = false;
                        break;

                    case Charts.ChartType.Sunburst:
                    case Charts.ChartType.Treemap:
                        firstMapSeries.ShowDataLabels = true;
                        firstMapSeries.DataLabels.InitializeAllShowProperties( ExcelDefaultableBoolean.False );
                        firstMapSeries.DataLabels.ShowCategoryName = ExcelDefaultableBoolean.True;
                        firstMapSeries.DataLabels.LabelPosition = Charts.DataLabelPosition.InsideBase;
                        break;

                    case Charts.ChartType.Waterfall:
                        firstMapSeries.ShowDataLabels = true;
                        firstMapSeries.DataLabels.InitializeAllShowProperties( ExcelDefaultableBoolean.False );
                        firstMapSeries.DataLabels.ShowValue = ExcelDefaultableBoolean.True;
                        firstMapSeries.DataLabels.LabelPosition = Charts.DataLabelPosition.Above;
                        break;

                    case Charts.ChartType.Funnel:
                        firstMapSeries.ShowDataLabels = true;
                        firstMapSeries.DataLabels.InitializeAllShowProperties( ExcelDefaultableBoolean.False );
                        firstMapSeries.DataLabels.ShowValue = ExcelDefaultableBoolean.True;
                        firstMapSeries.DataLabels.LabelPosition = Charts.DataLabelPosition.Center;
                        break;
                }
            }
        }

        internal ComboChartGroup AddComboChartGroup(Charts.ChartType chartType, Charts.AxisGroup axisGroup)
        {
            return this.ComboChartGroups.Add(chartType, axisGroup);
        }

        /// <summary>
        /// Looks up by family: the chart type is first reduced to its SeriesChartTypeGroup, so
        /// types that map to the same group on the same axis group find the same entry.
        /// </summary>
        internal ComboChartGroup GetComboChartGroup(Infragistics.Documents.Excel.Charts.ChartType chartType, Charts.AxisGroup axisGroup)
        {
            SeriesChartTypeGroup chartTypeGroup = ComboChartGroup.ToSeriesChartTypeGroup(chartType);
            return this.GetComboChartGroup(chartTypeGroup, axisGroup);
        }

        internal ComboChartGroup GetComboChartGroup(SeriesChartTypeGroup chartTypeGroup, Charts.AxisGroup axisGroup)
        {
            // Returns null rather than creating the collection when none exists yet.
            if (_comboChartGroups == null)
                return null;

            string key = ComboChartGroup.BuildKey(chartTypeGroup, axisGroup);
            return _comboChartGroups[key];
        }

        internal bool RemoveComboChartGroup(Charts.ChartType chartType, Charts.AxisGroup axisGroup)
        {
            if (_comboChartGroups == null)
                return false;

            return _comboChartGroups.Remove(chartType, axisGroup);
        }

        /// <summary>
        /// Works out where an axis sits. Series axes are always Automatic; an explicit Position
        /// wins only when usePropertySetting is true; otherwise a default comes from the chart type
        /// and is then mirrored if the crossing axis crosses at its maximum.
        /// </summary>
        internal Infragistics.Documents.Excel.Charts.AxisPosition GetResolvedAxisPosition(Charts.Axis axis, bool usePropertySetting = false)
        {
            if (axis.Type == Charts.AxisType.SeriesAxis)
                return Charts.AxisPosition.Automatic;

            if (usePropertySetting && axis.Position != Infragistics.Documents.Excel.Charts.AxisPosition.Automatic)
                return axis.Position;

            Infragistics.Documents.Excel.Charts.ChartType chartType = this.ChartType;
            bool isComboChart = WorksheetChart.IsComboChart(chartType);
            bool isPrimaryGroup = axis.AxisGroup == Charts.AxisGroup.Primary;
            bool isValueAxis = axis.Type == Charts.AxisType.Value;
            bool isCategoryAxis = !isValueAxis;

            Infragistics.Documents.Excel.Charts.AxisPosition defaultPosition;
            if (!isComboChart)
            {
                bool isColumn;
                bool isClustered;
                bool isBarChart = WorksheetChart.IsBarChart(chartType, out isColumn, out isClustered);
                // Horizontal bar charts swap the usual roles: categories on the left, values along
                // the bottom.
                if (isBarChart && !isColumn)
                {
                    defaultPosition = isCategoryAxis
                        ? Infragistics.Documents.Excel.Charts.AxisPosition.Left
                        : Infragistics.Documents.Excel.Charts.AxisPosition.Bottom;
                }
                else if (WorksheetChart.IsScatterOrBubbleChart(chartType))
                {
                    // Scatter and bubble charts have two value axes: the primary along the bottom
                    // and the secondary on the left.
                    defaultPosition = isPrimaryGroup
                        ? Infragistics.Documents.Excel.Charts.AxisPosition.Bottom
                        : Infragistics.Documents.Excel.Charts.AxisPosition.Left;
                }
                else
                {
                    // Every other non-combo type: value axis left, category axis bottom.
                    defaultPosition = isValueAxis
                        ? Infragistics.Documents.Excel.Charts.AxisPosition.Left
                        : Infragistics.Documents.Excel.Charts.AxisPosition.Bottom;
                }
            }
            else
            {
                // Determine whether the value axis is used by a series which is a horizontal bar chart.
                bool inBarGroup = false;
                // For a category axis, the value axis it crosses decides whether it serves
                // horizontal bar series.
                Charts.Axis valueAxis = axis.Type == Charts.AxisType.Value
                    ? axis
                    : axis.CrossAxis;

                if (valueAxis != null)
                {
                    List<Charts.Series> seriesList = valueAxis.GetSeries();
                    foreach (Charts.Series series in seriesList)
                    {
                        bool isColumn;
                        bool isClustered;
                        bool isBarChart = WorksheetChart.IsBarChart(series.ChartType, out isColumn, out isClustered);
                        if (isBarChart && !isColumn)
                        {
                            inBarGroup = true;
                            break;
                        }
                    }
                }

                if (inBarGroup)
                {
                    if (isCategoryAxis)
                        defaultPosition = isPrimaryGroup
                            ? Infragistics.Documents.Excel.Charts.AxisPosition.Bottom
                            : Infragistics.Documents.Excel.Charts.AxisPosition.Right;
                    else
                        defaultPosition = isPrimaryGroup
                            ? Infragistics.Documents.Excel.Charts.AxisPosition.Left
                            : Infragistics.Documents.Excel.Charts.AxisPosition.Top;
                }
                else
                {
                    // Combo axes not serving horizontal bars: primary value left, secondary value
                    // right, primary category bottom, secondary category top.
                    defaultPosition = isValueAxis
                        ? (isPrimaryGroup
                            ? Infragistics.Documents.Excel.Charts.AxisPosition.Left
                            : Infragistics.Documents.Excel.Charts.AxisPosition.Right)
                        : (isPrimaryGroup
                            ? Infragistics.Documents.Excel.Charts.AxisPosition.Bottom
                            : Infragistics.Documents.Excel.Charts.AxisPosition.Top);
                }
            }

            Charts.Axis crossAxis = axis.CrossAxisResolved;
            Infragistics.Documents.Excel.Charts.AxisPosition resolvedPosition;
            // Mirroring: when the crossing axis crosses at its maximum, Left becomes Right and
            // Bottom becomes Top; Right and Top are kept. For example a column chart's value axis
            // defaults to Left and moves to Right when its category axis crosses at the maximum.
            if (crossAxis != null && crossAxis.Crosses == Charts.AxisCrosses.Maximum)
            {
                switch (defaultPosition)
                {
                    case Charts.AxisPosition.Left:
                        resolvedPosition = Charts.AxisPosition.Right;
                        break;

                    case Charts.AxisPosition.Bottom:
                        resolvedPosition = Charts.AxisPosition.Top;
                        break;

                    default:
                        resolvedPosition = defaultPosition;
                        break;
                }
            }
            else
            {
                // All other cases can rely on the default axis position.
                resolvedPosition = defaultPosition;
            }

            return resolvedPosition;
        }

        /// <summary>
        /// Turns the detected splits into series. The first seriesNameCount splits supply x values,
        /// the first headerLineCount cells of each line supply series names, and the remaining
        /// splits are consumed in groups whose roles (values, x values, bubble sizes) depend on the
        /// chart kind.
        /// </summary>
        private void AddSeriesForSplits(bool plotByRows, Sheet sheet, bool isBubble, bool isScatter, List<Tuple<Worksheet, WorksheetRegionAddress, string>> splits, int headerLineCount, int seriesNameCount, Charts.ChartType? chartType = null, Charts.SeriesType? seriesType = null)
        {
            WorksheetRegionAddress? headerAddress = null;
            WorksheetRegionAddress? seriesNameAddress = null;
            
            int count = 0;
            // Number of data splits; with none left no series is created.
            int runningCount = splits.Count - seriesNameCount;
            if (runningCount == 0)
                return;

            Tuple<Worksheet, WorksheetRegionAddress, string> split0 = null;
            Tuple<Worksheet, WorksheetRegionAddress, string> split1 = null;
            Tuple<Worksheet, WorksheetRegionAddress, string> split2 = null;

            // Which region of a group holds the values (0), the x values (1) and the bubble sizes (2).
            int index0 = 0;
            int index1 = -1;
            int index2 = -1;
            int currentRegionIndex = 0;
            // Group size; a series is emitted after each full group, or at the last split if a
            // group is incomplete.
            int regionCount = 1;

            // When set, the first data region is used as the x values of all series.
            bool shareFirstAsXValues = false;

            // Bubble grouping by number of data splits: 1 gives values only; 2 gives values then
            // sizes; 3 without x-value lines gives x, values, sizes; 3 with them gives a
            // values/sizes pair and a final values-only series; more uses pairs, and an odd count
            // first takes one split as shared x values. For example 5 splits: split 1 is shared x,
            // then pairs 2-3 and 4-5.
            if (isBubble)
            {
                switch (runningCount)
                {
                    case 1:
                        break;

                    case 2:
                        index2 = 1;
                        regionCount = 2;
                        break;

                    case 3:
                        if (seriesNameCount == 0)
                        {
                            index1 = 0;
                            index0 = 1;
                            index2 = 2;
                            regionCount = 3;
                        }
                        else
                        {
                            index2 = 1;
                            regionCount = 2;
                        }
                        break;

                    default:
                        shareFirstAsXValues = runningCount % 2 != 0;
                        regionCount = 2;
                        index2 = 1;
                        break;
                }
            }
            else if (isScatter && runningCount != 1)
            {
                // Scatter with several data splits and no x-value lines: the first data split
                // becomes the x values of every series.
                shareFirstAsXValues = seriesNameCount == 0;
            }

            for (int i = 0, size = splits.Count; i < size; i++)
            {
                Tuple<Worksheet, WorksheetRegionAddress, string> split = splits[i];
                WorksheetRegionAddress rgn = split.Item2;
                // The header and x-value blocks are derived once, from the first split's region.
                if (i == 0)
                {
                    // Header block: the first headerLineCount cells across all lines; plotting by
                    // column with lines A..D starting at row 1 and one header cell gives A1:D1.
                    if (headerLineCount > 0)
                    {
                        if (plotByRows)
                            headerAddress = rgn.WithLastRowIndex(rgn.FirstRowIndex + splits.Count - 1).WithLastColumnIndex((short)(rgn.FirstColumnIndex + headerLineCount - 1));
                        else
                            headerAddress = rgn.WithLastRowIndex(rgn.FirstRowIndex + headerLineCount - 1).WithLastColumnIndex((short)(rgn.FirstColumnIndex + splits.Count - 1));
                    }

                    // x-value block: the first seriesNameCount lines, below the header; with lines
                    // starting at A1:A5, one header cell and one x-value line it is A2:A5.
                    if (seriesNameCount > 0)
                    {
                        if (plotByRows)
                            seriesNameAddress = rgn.WithFirstColumnIndex((short)(rgn.FirstColumnIndex + headerLineCount)).WithLastRowIndex(rgn.FirstRowIndex + seriesNameCount - 1);
                        else
                            seriesNameAddress = rgn.WithFirstRowIndex(rgn.FirstRowIndex + headerLineCount).WithLastColumnIndex((short)(rgn.FirstColumnIndex + seriesNameCount - 1));
                    }
                }

                // Skip the splits which hold the series names.
                if (seriesNameCount > 0 && i < seriesNameCount)
                    continue;

                if (split.Item1 == null)
                    continue;

                // The first data split is held back as the shared x values and produces no series
                // of its own.
                if (shareFirstAsXValues && split1 == null)
                {
                    split1 = split;
                    continue;
                }

                // Set the series data based on which split we're on
                if (currentRegionIndex == index0)
                    split0 = split;
                else if (currentRegionIndex == index1)
                    split1 = split;
                else if (currentRegionIndex == index2)
                    split2 = split;

                // Add the series only once the last region of the group or the last split is reached.
                if ((i < size - 1) && (currentRegionIndex < regionCount - 1))
                {
                    currentRegionIndex++;
                    continue;
                }

                // Created series are numbered 1, 2, 3 and so on in PlotOrder, counting only series
                // actually added.
                Charts.Series series = this.SeriesCollection.Add();
                if (chartType != null)
                    series.ChartType = chartType.Value;
                if (seriesType != null)
                    series.Type = seriesType.Value;

                count++; // Total count of calls to add series
                series.PlotOrder = count;

                // x values come from the x-value block when one exists (string array when it spans
                // more than one line), otherwise from this group's x-value split or the shared
                // one.
                Charts.XValuesDataType xValueDataType = Charts.XValuesDataType.String;
                string sheetName = "";
                // If we have a name address then we need to use it for the x values, otherwise use the x values region.
                if (seriesNameAddress != null)
                {
                    if (plotByRows)
                    {
                        WorksheetRegionAddress nameTest = seriesNameAddress.Value;
                        if (nameTest.Height > 1)
                            xValueDataType = Charts.XValuesDataType.StringArray;
                    }
                    else
                    {
                        WorksheetRegionAddress nameTest = seriesNameAddress.Value;
                        if (nameTest.Width > 1)
                            xValueDataType = Charts.XValuesDataType.StringArray;
                    }

                    // References are built in A1 style with the worksheet name in front,
                    // independent of the workbook's reference mode.
                    sheetName = Utilities.CreateReferenceString(null, split.Item1.Name);
                    series.SetXValues(new Charts.XValues(
                        split.Item1, plotByRows, xValueDataType,
                        sheetName + seriesNameAddress.Value.ToString(false, false, sheet.Workbook.CurrentFormat, CellReferenceMode.A1),
                        CellReferenceMode.A1), true); 
                }
                else if (split1 != null)
                {
                    int nonStringCount = this.CountCellsWithStrings(split1.Item1, split1.Item2);
                    xValueDataType = nonStringCount == 0 ? Charts.XValuesDataType.StringArray : Charts.XValuesDataType.Number;
                    sheetName = Utilities.CreateReferenceString(null, split1.Item1.Name);
                    series.SetXValues(new Charts.XValues(
                        split1.Item1, plotByRows, xValueDataType, sheetName + split1.Item2.ToString(false, false, sheet.Workbook.CurrentFormat, CellReferenceMode.A1),
                        CellReferenceMode.A1), true);
                }

                // Skip the header lines of the region.
                if (headerLineCount > 0)
                {
                    // Header cells hold names, not data, so they are cut off the region; for
                    // example B1:B5 with one header cell becomes B2:B5.
                    if (plotByRows)
                        rgn = rgn.WithFirstColumnIndex((short)(rgn.FirstColumnIndex + headerLineCount));
                    else
                        rgn = rgn.WithFirstRowIndex(rgn.FirstRowIndex + headerLineCount);
                }

                if (split0 != null)
                {
                    sheetName = Utilities.CreateReferenceString(null, split0.Item1.Name);
                    series.Values = new Charts.SeriesValues(split0.Item1, sheetName + rgn.ToString(false, false, sheet.Workbook.CurrentFormat, CellReferenceMode.A1), CellReferenceMode.A1, Charts.SeriesValuesColorBy.NumericalValue);
                }

                if (split2 != null)
                {
                    series.BubbleSizes = new Charts.SeriesValues(split2.Item1, sheetName + rgn.ToString(false, false, sheet.Workbook.CurrentFormat, CellReferenceMode.A1), CellReferenceMode.A1, Charts.SeriesValuesColorBy.NumericalValue);
                }

                // The series name is this line's header cells, found by narrowing the header block
                // to the line's columns; header A1:D1 with line B2:B5 gives B1:B1.
                if( headerLineCount > 0 )
                {
                    WorksheetRegionAddress name;
                    if( plotByRows == false )
                    {
                         WorksheetRegionAddress cat = headerAddress.Value;
                         cat = cat.WithFirstColumnIndex(rgn.FirstColumnIndex);
                         name = cat.WithLastColumnIndex(rgn.LastColumnIndex);
                    }
                    else
                    {
                         WorksheetRegionAddress cat = headerAddress.Value;
                         cat = cat.WithFirstRowIndex(rgn.FirstRowIndex);
                         name = cat.WithLastRowIndex(rgn.LastRowIndex);
                    }                                
                    // sheetName is still empty only when neither x values nor values set it; fall
                    // back to this split's worksheet.
                    if( string.IsNullOrEmpty( sheetName ) )
                        sheetName = Utilities.CreateReferenceString(null, split.Item1.Name);
                    
                    series.Name = new Charts.SeriesName(split.Item1, sheetName + name.ToString(false, false, sheet.Workbook.CurrentFormat, CellReferenceMode.A1), CellReferenceMode.A1);
                }
                else
                {
                    // Without a header the name is the split's 1-based position among all splits,
                    // x-value splits included; the third split is named "3".
                    series.Name = new Charts.SeriesName( ( i + 1 ).ToString( ) );
                }

                // Do not carry the regions of this series to the next series, unless the x values are shared.
                if( shareFirstAsXValues == false )
                    split1 = null;
                
                // Values and sizes never carry over, and the group position restarts for the next
                // series.
                split0 = split2 = null;
                currentRegionIndex = 0;
            }
        }
        
        /// <summary>
        /// Builds the series of an extended chart: leading text lines become the x values (bins),
        /// the first numeric line becomes the values, and a text first cell can become the series
        /// name.
        /// </summary>
        private void AddSeriesForSplits_ChartEx( WorksheetChart chart, Sheet sheet, List<Tuple<Worksheet, WorksheetRegionAddress, String>> splits, Charts.ChartType chartType )
        {
            // Each split is classified by its last cell: Numeric if that cell holds a number,
            // otherwise String, which includes blank cells.
            Charts.SeriesValuesType[] dataTypes = new Charts.SeriesValuesType[splits.Count];
            for ( int i = 0; i < splits.Count; i++ )
            {
                Tuple<Worksheet, WorksheetRegionAddress, string> tuple = splits[i];
                var region = tuple.Item2;
                var ws = tuple.Item1;
                dataTypes[i] = GetLastCellDataType( ws, region );
            }

            // Determine the cells of text to use for the header.
            int? headerStartIndex = null;
            int? headerEndIndex = null;
            // Header run: consecutive String splits from the start; a numeric first split means no
            // header.
            for ( int i = 0; i < dataTypes.Length; i++ )
            {
                var dataType = dataTypes[i];
                if ( i == 0 && dataType == Charts.SeriesValuesType.Numeric )
                    break;

                if ( dataType != Charts.SeriesValuesType.String )
                    break;

                if ( headerStartIndex == null )
                    headerStartIndex = i;

                headerEndIndex = i;
            }

            // If there is only one set of text, then use that as the header.
            WorksheetRegionAddress? headerRegion = null;
            Sheet headerSheet = null;
            string headerReference = null;
            if ( headerStartIndex != null )
            {
                var startRegion = splits[headerStartIndex.Value].Item2;
                // A single text split is used as is; several are merged into one bounding region
                // from the first's top-left to the last's bottom-right, so A1:A5 and B1:B5 give
                // A1:B5, with the last split's reference text.
                if ( headerStartIndex.Value == headerEndIndex.Value )
                {
                    headerRegion = startRegion;
                    headerSheet = splits[headerStartIndex.Value].Item1;
                    headerReference = splits[headerStartIndex.Value].Item3;
                }
                else
                {
                    var endRegion = splits[headerEndIndex.Value].Item2;
                    short startColumnIndex = startRegion.FirstColumnIndex;
                    short endColumnIndex = endRegion.LastColumnIndex;
                    int startRowIndex = startRegion.FirstRowIndex;
                    int endRowIndex = endRegion.LastRowIndex;
                    headerRegion = new WorksheetRegionAddress( startRowIndex, endRowIndex, startColumnIndex, endColumnIndex );
                    headerReference = splits[headerEndIndex.Value].Item3;
                }
            }

            // Determine the range of data values that will be used to pull it into the first series.
            WorksheetRegionAddress? firstRegion = null;
            Sheet firstSheet = null;
            string firstReference = null;
            // The first numeric split supplies the values.
            for ( int i = 0; i < dataTypes.Length; i++ )
            {
                Charts.SeriesValuesType dataType = dataTypes[i];
                if ( dataType == Charts.SeriesValuesType.Numeric )
                {
                    firstRegion = splits[i].Item2;
                    firstSheet = splits[i].Item1;
                    firstReference = splits[i].Item3;
                    break;
                }
            }

            // With no numeric split the first split is used for the values and any header is
            // dropped.
            bool usingFirstRow = !firstRegion.HasValue;
            if ( usingFirstRow )
            {
                firstRegion = splits[0].Item2;
                headerRegion = null;
                headerSheet = null;
                headerReference = null;
            }

            // Use the first cell for the series name, if it holds text.
            WorksheetRegionAddress? anotherRegion = null;
            Sheet anotherSheet = null;
            string anotherReference = null;
            // The first cell of the values region is tested, reading from the first split's
            // worksheet; if it holds text it becomes the series name and the values start one row
            // lower, narrowed to the first column. Values A1:A10 with A1 "Score" give values
            // A2:A10 and name A1.
            Charts.SeriesValuesType firstBinValueDataType = WorksheetChart.GetColumnDataType( splits[0].Item1, firstRegion.Value, true );
            if ( firstBinValueDataType == Charts.SeriesValuesType.String )
            {
                // Narrow the region of the first series.
                int oldIndex = firstRegion.Value.FirstRowIndex;
                var newRegion = new WorksheetRegionAddress( oldIndex + 1, firstRegion.Value.LastRowIndex, firstRegion.Value.FirstColumnIndex, firstRegion.Value.FirstColumnIndex );
                firstRegion = newRegion;

                // The series name is the cell above the values.
                anotherRegion = new WorksheetRegionAddress( oldIndex, oldIndex, newRegion.FirstColumnIndex, newRegion.FirstColumnIndex );
                anotherSheet = firstSheet;
                anotherReference = firstReference;

                // Also ensure that the header is narrowed to account for the first cell.
                if ( headerRegion.HasValue )
                {
                    newRegion = new WorksheetRegionAddress( headerRegion.Value.FirstRowIndex + 1, headerRegion.Value.LastRowIndex, headerRegion.Value.FirstColumnIndex, headerRegion.Value.LastColumnIndex );
                    headerRegion = newRegion;
                }
            }

            Charts.Series firstSeries = null;
            // Both flags false, so references are written relative, in A1 mode, qualified with
            // each split's reference text.
            bool useAbsoluteR1C1 = false;
            bool useAbsoluteA1 = false;

            // Use the workbook's format for the references.
            var activeMode = sheet.Workbook.CurrentFormat;

            // Always favor the A1 reference mode.
            CellReferenceMode mode = CellReferenceMode.A1;

            // Add the first series and data.
            firstSeries = chart.SeriesCollection.Add();
            var valueSource = firstRegion.Value.ToString( useAbsoluteR1C1, useAbsoluteA1, activeMode, mode, firstReference );
            firstSeries.Values = new Charts.SeriesValues( firstSheet, valueSource, mode, Charts.SeriesValuesColorBy.NumericalValue );
            if ( headerRegion.HasValue )
            {
                string sheetName = headerReference;
                string bins = headerRegion.Value.ToString( useAbsoluteR1C1, useAbsoluteA1, activeMode, mode, sheetName );
                firstSeries.SetXValues( new Charts.XValues( headerSheet, bins, mode ), true );
            }
          
            if ( anotherRegion.HasValue )
            {
                string seriesName = anotherReference;
                string binSource = anotherRegion.Value.ToString( useAbsoluteR1C1, useAbsoluteA1, activeMode, mode, seriesName );
                firstSeries.Name = new Charts.SeriesName( anotherSheet, binSource, mode );
            }
        }

        /// <summary>
        /// Counts leading blank cells (null or empty string) of a line, walking right along a
        /// multi-column region and down otherwise, stopping at the first non-blank; blank A1, blank
        /// A2 and "x" in A3 give 2. A fully blank line returns its whole length.
        /// </summary>
        private int CountBlankCellsAtStart(Worksheet ws, WorksheetRegionAddress address)
        {
            int startRowIndex = address.FirstRowIndex;
            int startColIndex = address.FirstColumnIndex;
            int endRowIndex = address.LastRowIndex;
            int endColIndex = address.LastColumnIndex;
            int retVal = 0;

            bool isRowsByCol = address.Width > 1;
            while (startRowIndex <= endRowIndex && startColIndex <= endColIndex)
            {
                WorksheetRow row = ws.Rows[startRowIndex];
                object cElt = row.GetCellValue(startColIndex);
                if (cElt != null && !(cElt is string && string.IsNullOrEmpty(cElt as string)))
                    break;

                retVal++;
                if (isRowsByCol)
                    startColIndex++;
                else
                    startRowIndex++;
            }

            return retVal;
        }

        /// <summary>
        /// Counts non-empty string cells over the whole line using the same walk as
        /// CountBlankCellsAtStart; numbers, booleans and empty strings are not counted.
        /// </summary>
        private int CountCellsWithStrings(Worksheet ws, WorksheetRegionAddress address)
        {
            int startRowIndex = address.FirstRowIndex;
            int startColIndex = address.FirstColumnIndex;
            int endRowIndex = address.LastRowIndex;
            int endColIndex = address.LastColumnIndex;
            int retVal = 0;
            bool isRowsByCol = address.Width > 1;
            while (startRowIndex <= endRowIndex && startColIndex <= endColIndex)
            {
                WorksheetRow row = ws.Rows[startRowIndex];
				object cElt = row.GetCellValue(startColIndex);
                if (cElt is string && !string.IsNullOrEmpty(cElt as string))
                    retVal++;

                if (isRowsByCol)
                    startColIndex++;
                else
                    startRowIndex++;
            }

            return retVal;
        }

        /// <summary>
        /// Reads the first or the last row of the region, always in its first column.
        /// </summary>
        private static object GetCellValue( Worksheet sheet, WorksheetRegionAddress address, bool first )
        {
            int startRowIndex = address.FirstRowIndex;
            int startColIndex = address.FirstColumnIndex;
            int endRowIndex = address.LastRowIndex;
            int endColIndex = address.LastColumnIndex;

            int rowIndex = first ? startRowIndex : endRowIndex;
            WorksheetRow row = sheet.Rows[rowIndex];
            return row.GetCellValue( startColIndex );
        }

        private static Charts.SeriesValuesType GetFirstCellDataType( Worksheet sheet, WorksheetRegionAddress address )
        {
            return WorksheetChart.GetColumnDataType( sheet, address, true );
        }

        private static Charts.SeriesValuesType GetLastCellDataType( Worksheet sheet, WorksheetRegionAddress address )
        {
            return WorksheetChart.GetColumnDataType( sheet, address, false );
        }

        /// <summary>
        /// Numeric only when the cell holds a number according to Utilities.IsNumber; null, text
        /// and any other value count as String.
        /// </summary>
        private static Charts.SeriesValuesType GetColumnDataType( Worksheet sheet, WorksheetRegionAddress address, bool first )
        {
            object cellValue = WorksheetChart.GetCellValue( sheet, address, first );
            return cellValue != null && Utilities.IsNumber( cellValue )
                ? Charts.SeriesValuesType.Numeric
                : Charts.SeriesValuesType.String;
        }
        #endregion // Internal

        #region Private

        #region CreateChangeInfo

        /// <summary>
        /// Wraps a getter and setter pair in a typed ChangeInfo. The setters registered below
        /// assign the public properties, so restoring a value reruns their validation and
        /// notifications.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<WorksheetChart, TValue> getter,
            Action<WorksheetChart, TValue> setter,
            Action<WorksheetChart, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<WorksheetChart, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        /// <summary>
        /// Same for the legend, whose change info works on a LegendChangeContext instead of the
        /// chart itself.
        /// </summary>
        private static ChangeInfo CreateLegendChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<LegendChangeContext, TValue> getter,
            Action<LegendChangeContext, TValue> setter,
            Action<LegendChangeContext, TValue> setterCore = null,
            bool isUndoable = true,
            bool isTransactional = false,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<LegendChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        /// <summary>
        /// Indexes into _ChangeInfos; NextID is the array length, so a new property needs the next
        /// free ID, a raised NextID and an entry in CreateChangeInfos.
        /// </summary>
        private const int
            AutoScalingID = 0,
            BarShapeID = 1,
            ChartTitleID = 2,
            ChartTypeID = 3,
            DepthPercentID = 4,
            DisplayBlanksAsID = 5,
            DoughnutHoleSizeID = 6,
            DropLinesID = 7,
            FirstSliceAngleID = 8,
            GapDepthID = 9,
            GapWidthID = 10,
            HeightPercentID = 11,
            HighLowLinesID = 12,
            LegendID = 13,
            PerspectiveID = 14,
            PlotVisibleOnlyID = 15,
            RightAngleAxesID = 16,
            RotationXID = 17,
            RotationYID = 18,
            SecondPlotSizeID = 19,
            SeriesLinesID = 20,
            SeriesOverlapID = 21,
            UpDownBarsID = 22,
            VaryColorsID = 23,
            NextID = 24;

        /// <summary>
        /// Built once for the type and shared by all charts; each setter finds its entry by ID.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private static ChangeInfo[] CreateChangeInfos()
        {
            // Entries may be filled in any order because each goes to its ID's slot, as
            // FirstSliceAngle shows.
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(
                changeInfos, AutoScalingID,
                CreateChangeInfo<bool>(
                    "AutoScaling",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.AutoScaling; },
                    delegate(WorksheetChart d, bool v) { d.AutoScaling = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, BarShapeID,
                CreateChangeInfo<Charts.BarShape?>(
                    "BarShape",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.BarShape; },
                    delegate(WorksheetChart d, Charts.BarShape? v) { d.BarShape = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, ChartTitleID,
                CreateChangeInfo<Charts.ChartTitle>(
                    "ChartTitle",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.ChartTitle; },
                    delegate(WorksheetChart d, Charts.ChartTitle v) { d.ChartTitle = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, ChartTypeID,
                CreateChangeInfo<Charts.ChartType>(
                    "ChartType",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.ChartType; },
                    delegate(WorksheetChart d, Charts.ChartType v) { d.ChartType = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, DepthPercentID,
                CreateChangeInfo<int>(
                    "DepthPercent",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.DepthPercent; },
                    delegate(WorksheetChart d, int v) { d.DepthPercent = v; },
                    null));

            ChangeInfo.PopulateArray(
                changeInfos, DisplayBlanksAsID,
                CreateChangeInfo<Charts.DisplayBlanksAs>(
                    "DisplayBlanksAs",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.DisplayBlanksAs; },
                    delegate(WorksheetChart d, Charts.DisplayBlanksAs v) { d.DisplayBlanksAs = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, DoughnutHoleSizeID,
                CreateChangeInfo<int>(
                    "DoughnutHoleSize",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.DoughnutHoleSize; },
                    delegate(WorksheetChart d, int v) { d.DoughnutHoleSize = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, DropLinesID,
                CreateChangeInfo<Charts.ChartDropLines>(
                    "DropLines",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.DropLines; },
                    delegate(WorksheetChart d, Charts.ChartDropLines v) { d.DropLines = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, GapDepthID,
                CreateChangeInfo<int>(
                    "GapDepth",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.GapDepth; },
                    delegate(WorksheetChart d, int v) { d.GapDepth = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, GapWidthID,
                CreateChangeInfo<int>(
                    "GapWidth",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.GapWidth; },
                    delegate(WorksheetChart d, int v) { d.GapWidth = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, FirstSliceAngleID,
                CreateChangeInfo<int>(
                    "FirstSliceAngle",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.FirstSliceAngle; },
                    delegate(WorksheetChart d, int v) { d.FirstSliceAngle = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, HeightPercentID,
                CreateChangeInfo<int>(
                    "HeightPercent",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.HeightPercent; },
                    delegate(WorksheetChart d, int v) { d.HeightPercent = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, HighLowLinesID,
                CreateChangeInfo<Charts.ChartHighLowLines>(
                    "HighLowLines",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.HighLowLines; },
                    delegate(WorksheetChart d, Charts.ChartHighLowLines v) { d.HighLowLines = v; }));

            // The legend entry records no value: its getter returns null and its setter calls
            // LegendChangeContext.Undo, which restores the saved legend. The trailing true is
            // isUndoable; isTransactional keeps its default of false.
            ChangeInfo.PopulateArray(
                changeInfos, LegendID,
                CreateLegendChangeInfo<object>(
                    "Legend",
                    ExcelChangeAction.ChartModify,
                    delegate { return null; },
                    delegate(LegendChangeContext d, object v) { d.Undo(); },
                    null,
                    true));

            ChangeInfo.PopulateArray(
                changeInfos, PerspectiveID,
                CreateChangeInfo<int>(
                    "Perspective",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.Perspective; },
                    delegate(WorksheetChart d, int v) { d.Perspective = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, PlotVisibleOnlyID,
                CreateChangeInfo<bool>(
                    "PlotVisibleOnly",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.PlotVisibleOnly; },
                    delegate(WorksheetChart d, bool v) { d.PlotVisibleOnly = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, RightAngleAxesID,
                CreateChangeInfo<bool>(
                    "RightAngleAxes",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.RightAngleAxes; },
                    delegate(WorksheetChart d, bool v) { d.RightAngleAxes = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, RotationXID,
                CreateChangeInfo<int>(
                    "RotationX",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.RotationX; },
                    delegate(WorksheetChart d, int v) { d.RotationX = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, RotationYID,
                CreateChangeInfo<int>(
                    "RotationY",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.RotationY; },
                    delegate(WorksheetChart d, int v) { d.RotationY = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, SecondPlotSizeID,
                CreateChangeInfo<int>(
                    "SecondPlotSize",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.SecondPlotSize; },
                    delegate(WorksheetChart d, int v) { d.SecondPlotSize = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, SeriesLinesID,
                CreateChangeInfo<Charts.ChartSeriesLines>(
                    "SeriesLines",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.SeriesLines; },
                    delegate(WorksheetChart d, Charts.ChartSeriesLines v) { d.SeriesLines = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, SeriesOverlapID,
                CreateChangeInfo<int>(
                    "SeriesOverlap",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.SeriesOverlap; },
                    delegate(WorksheetChart d, int v) { d.SeriesOverlap = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, UpDownBarsID,
                CreateChangeInfo<Charts.UpDownBars>(
                    "UpDownBars",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.UpDownBars; },
                    delegate(WorksheetChart d, Charts.UpDownBars v) { d.UpDownBars = v; }));

            ChangeInfo.PopulateArray(
                changeInfos, VaryColorsID,
                CreateChangeInfo<bool>(
                    "VaryColors",
                    ExcelChangeAction.ChartModify,
                    delegate(WorksheetChart d) { return d.VaryColors; },
                    delegate(WorksheetChart d, bool v) { d.VaryColors = v; }));

            return changeInfos;
        }
        #endregion // CreateChangeInfos

        #region GetBit

        /// <summary>
        /// True only when every bit in val is set.
        /// </summary>
        private bool GetBit(BitValues val)
        {
            return (_bits & val) == val;
        }
        #endregion // GetBit

        #region OnTransactionalChangeBegin

        /// <summary>
        /// Returns a token for a workbook transaction, or null when the chart is initializing, has
        /// no workbook, or the workbook has no owner; callers hand the token back to
        /// OnTransactionalChangeEnd.
        /// </summary>
        private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            if (this.IsInitializing)
                return null;

            Workbook workbook = ((IWorkbookProvider)this).Workbook;
            if (workbook == null || workbook.HasOwner == false)
                return null;

            return workbook.OnTransactionalChangeBegin(((ISheetProvider)this).Sheet, changeType, null);
        }
        #endregion // OnTransactionalChangeBegin

        #region OnTransactionalChangeEnd

        /// <summary>
        /// Null tokens are ignored, matching the null cases of the begin call.
        /// </summary>
        private void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (beginReturnValue != null)
            {
                Workbook workbook = ((IWorkbookProvider)this).Workbook;
                if (workbook != null)
                    workbook.OnTransactionalChangeEnd(beginReturnValue);
            }
        }
        #endregion // OnTransactionalChangeEnd

        #region SetBit

        /// <summary>
        /// Clearing goes through short because the flags enum is backed by short.
        /// </summary>
        private void SetBit(BitValues bit, bool val)
        {
            if (val)
            {
                _bits |= bit;
            }
            else
            {
                _bits = (BitValues)(((short)_bits) & ~((short)bit));
            }
        }
        #endregion // SetBit

        #region SetBooleanProperty

        /// <summary>
        /// Flag counterpart of SetProperty: the old bit is copied into a local so UpdateField can
        /// take it by reference, then the bit changes and OnPropertyChanged fires. Unchanged values
        /// return early, after the mutability check.
        /// </summary>
        private void SetBooleanProperty(int propId, BitValues propBit, bool value)
        {
            this.VerifyIsMutable();
            bool oldValue = this.GetBit(propBit);
            if (oldValue == value)
                return;

            _ChangeInfos[propId].UpdateField(this, ref oldValue, value, this.IsInitializing);

            this.SetBit(propBit, value);
            ((Charts.IChartObject)this).OnPropertyChanged();
        }
        #endregion // SetBooleanProperty

        #region SetEnumProperty

        /// <summary>
        /// SetProperty with a validator that rejects undefined enum values.
        /// </summary>
        private void SetEnumProperty<T>(int propId, ref T existingValue, T newValue) where T : struct
        {
            this.SetProperty(propId, ref existingValue, newValue, delegate(T v) { Utilities.VerifyEnumValue(v); });
        }
        #endregion // SetEnumProperty

        #region SetProperty

        /// <summary>
        /// Common setter path: mutability check, optional validator, UpdateField with the old value
        /// and the initializing flag, then the write and OnPropertyChanged. A validator that throws
        /// stops everything before the field changes.
        /// </summary>
        private void SetProperty<T>(int propId, ref T existingValue, T newValue, Action<T> validate = null)
        {
            this.VerifyIsMutable();
            if (validate != null)
                validate(newValue);

            _ChangeInfos[propId].UpdateField(this, ref existingValue, newValue, this.IsInitializing);
            existingValue = newValue;
            ((Charts.IChartObject)this).OnPropertyChanged();
        }
        #endregion // SetProperty

        #region VerifyAxes

        /// <summary>
        /// Ensures the axes the current type needs. It only adds axes and never removes any, so
        /// axes from an earlier type remain.
        /// </summary>
        private void VerifyAxes()
        {
            Infragistics.Documents.Excel.Charts.ChartType chartType = this.ChartType;
            // Volume stock types need primary and secondary category and value axes; the secondary
            // category axis is hidden and the secondary value axis puts its labels at the high
            // end.
            if (chartType == Charts.ChartType.StockVHLC || chartType == Charts.ChartType.StockVOHLC)
            {
                // Verify that we have: 2 Category Axes, and 2 Value Axes.
                if (this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Primary] == null)
                    this.AxisCollection.Add(Charts.AxisType.Category, Charts.AxisGroup.Primary);

                if (this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Primary] == null)
                    this.AxisCollection.Add(Charts.AxisType.Value, Charts.AxisGroup.Primary);

                if (this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Secondary] == null)
                    this.AxisCollection.Add(Charts.AxisType.Category, Charts.AxisGroup.Secondary);

                if (this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary] == null)
                    this.AxisCollection.Add(Charts.AxisType.Value, Charts.AxisGroup.Secondary);

                Charts.Axis catLowPrimary = this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Primary];
                Charts.Axis catHiSecondary = this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Secondary];
                Charts.Axis valLowPrimary = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Primary];
                Charts.Axis valHiSecondary = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary];

                catLowPrimary.TickLabelPosition = Infragistics.Documents.Excel.Charts.TickLabelPosition.NextToAxis;
                catHiSecondary.Visible = false;
                valLowPrimary.TickLabelPosition = Infragistics.Documents.Excel.Charts.TickLabelPosition.NextToAxis;
                valHiSecondary.TickLabelPosition = Infragistics.Documents.Excel.Charts.TickLabelPosition.High;
            } 
            else if ( HasAxes(chartType))
            {
                // Types with axes always get a primary value axis; category types also get a
                // primary category axis, and each is set to cross the other only when it has no
                // cross axis yet.
                bool hasCategoryAxis = RequiresCategoryAxis(chartType); // No category axis for scatter and bubble charts.
                Charts.Axis valuePrimary = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Primary];
                if (valuePrimary == null)
                    valuePrimary = this.AxisCollection.Add(Charts.AxisType.Value, Charts.AxisGroup.Primary);

                Charts.Axis category = this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Primary];

                // Check if we need to pair up the axes.
                if (hasCategoryAxis)
                {
                    if (category == null)
                        category = this.AxisCollection.Add(Charts.AxisType.Category, Charts.AxisGroup.Primary);

                    if (category.CrossAxis == null)
                        category.CrossAxis = valuePrimary;

                    if (valuePrimary.CrossAxis == null)
                        valuePrimary.CrossAxis = category;
                }
                else
                {
                    // Scatter and bubble types get a secondary value axis instead of a category
                    // axis.
                    Charts.Axis valueSecondary = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary];
                    if (valueSecondary == null)
                        valueSecondary = this.AxisCollection.Add(Charts.AxisType.Value, Charts.AxisGroup.Secondary);
                }
            }
        }

        #endregion // VerifyAxes

        #region VerifyAxisRequirements

        /// <summary>
        /// Only the volume stock types are checked: all four primary and secondary category and
        /// value axes must exist; every other type passes.
        /// </summary>
        internal void VerifyAxisRequirements()
        {
            Infragistics.Documents.Excel.Charts.ChartType chartType = this.ChartType;
            bool hasPrimaryCat, hasPrimaryVal, hasSecondaryCat, hasSecondaryVal, hasSeriesAxis;
            this.GetAxisContent(out hasPrimaryCat, out hasPrimaryVal, out hasSecondaryCat, out hasSecondaryVal, out hasSeriesAxis);
            bool axisMatchesStock = true;

            if (chartType == Charts.ChartType.StockVHLC || chartType == Charts.ChartType.StockVOHLC)
            {
                axisMatchesStock = hasPrimaryCat && hasPrimaryVal && hasSecondaryCat && hasSecondaryVal;
            }

            if (axisMatchesStock == false)
                throw new Exception(Utilities.GetString("LE_WorksheetChart_MissingRequiredAxis_StockCharts", chartType));
        }

        private void GetAxisContent(out bool hasPrimaryCat, out bool hasPrimaryVal, out bool hasSecondaryCat, out bool hasSecondaryVal, out bool hasSeriesAxis)
        {
            hasPrimaryCat = this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Primary] != null;
            hasPrimaryVal = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Primary] != null;
            hasSecondaryCat = this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Secondary] != null;
            hasSecondaryVal = this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary] != null;
            hasSeriesAxis = this.AxisCollection[Charts.AxisType.SeriesAxis, Charts.AxisGroup.Primary] != null;
        }
        #endregion // VerifyAxisRequirements

        #region VerifyComboChartTransition

        /// <summary>
        /// Switching to or from Combo is refused outside initialization; ColumnClustered to Combo
        /// throws, while loading code can set any type with IsInitializing set.
        /// </summary>
        private void VerifyComboChartTransition(Charts.ChartType oldValue, Charts.ChartType newValue)
        {
            if (this.IsInitializing)
                return;

            bool wasCombo = oldValue == Charts.ChartType.Combo;
            bool willBeCombo = newValue == Charts.ChartType.Combo;
            if (wasCombo != willBeCombo)
            {
                string error = willBeCombo
                    ? Utilities.GetString("LE_WorksheetChart_ChartType_ComboChart_To", oldValue)
                    : Utilities.GetString("LE_WorksheetChart_ChartType_ComboChart_From", newValue);
                throw new NotSupportedException(error);
            }
        }
        #endregion // VerifyComboChartTransition

        #region VerifyChartExTransition

        /// <summary>
        /// Same rule for the extended types: Funnel to Treemap is allowed, Funnel to Line is not.
        /// </summary>
        private void VerifyChartExTransition( Charts.ChartType oldValue, Charts.ChartType newValue )
        {
            if ( this.IsInitializing )
                return;

            bool wasChartEx = IsChartEx( oldValue );
            bool willBeChartEx = IsChartEx( newValue );
            if ( wasChartEx != willBeChartEx )
            {
                string error = Utilities.GetString("LE_WorksheetChart_ChartType_ChartEx_CannotTransition", oldValue, newValue);
                throw new NotSupportedException( error );
            }
        }
        #endregion // VerifyChartExTransition

        #region VerifyIsMutable

        /// <summary>
        /// Without a workbook nothing is checked; with one, VerifyChartSupport decides whether
        /// chart edits are allowed.
        /// </summary>
        private void VerifyIsMutable()
        {
            Workbook workbook = ((IWorkbookProvider)this).Workbook;
            if (workbook != null)
                workbook.VerifyChartSupport();
        }
        #endregion // VerifyIsMutable

        #region VerifySeries

        /// <summary>
        /// Series checks, skipped while initializing: if there are series, at least one must be on
        /// the primary axis; stock types need their minimum count; combos need at least two. A
        /// StockOHLC chart with three series throws.
        /// </summary>
        internal void VerifySeries()
        {
            if (this.IsInitializing)
                return;

            if (this.SeriesCollection.Count > 0 && !this.SeriesCollection.HasSeriesOnPrimaryAxis)
                throw new NotSupportedException(Utilities.GetString("LE_Series_NoPrimaryAxis"));

            Charts.ChartType chartType = this.ChartType;
            if (WorksheetChart.IsStockChart(chartType))
            {
                int? minRequiredSeries = WorksheetChart.GetMinRequiredSeriesCount(chartType);
                if (minRequiredSeries == null)
                    return;

                int seriesCount = this.SeriesCollection.Count;
                if (seriesCount < minRequiredSeries.Value)
                    throw new Exception(Utilities.GetString("LE_WorksheetChart_NotEnoughSeries", chartType, minRequiredSeries.Value));
            }
            else if (chartType == Charts.ChartType.Combo)
            {
                if (this.SeriesCollection.Count < 2)
                    throw new Exception(Utilities.GetString("LE_WorksheetChart_ComboChart_NotEnoughSeries"));
            }
        }
        #endregion // VerifySeries

        #region OnChartTypeTransition

        /// <summary>
        /// Adapts existing series and helper objects after ChartType changed, and does nothing
        /// while initializing. It runs from the ChartType setter after the field already holds the
        /// new type.
        /// </summary>
        private void OnChartTypeTransition(Charts.ChartType oldValue, Charts.ChartType newValue)
        {
            if (this.IsInitializing)
                return;

            // Pie explosion is set only for the plain and exploded pie and doughnut types; every
            // other type leaves it as it is.
            bool? willBeExploded = WorksheetChart.IsExploded(newValue);
            if (willBeExploded != null)
                this.SeriesCollection.SetPieExplosion(willBeExploded.Value, false);

            bool hadMarkers = WorksheetChart.HasMarkers(oldValue);
            bool willHaveMarkers = WorksheetChart.HasMarkers(newValue);
            // Markers switch only when marker support changes: leaving a marker type sets None,
            // entering one sets Circle. Line to LineMarkers sets Circle, and the explicit style
            // below then replaces it with Automatic.
            if (hadMarkers != willHaveMarkers)
            {
                Charts.MarkerStyle mstyle = hadMarkers ? Charts.MarkerStyle.None : Charts.MarkerStyle.Circle;
                this.SeriesCollection.SetMarkerStyle(mstyle);
            }

            Charts.MarkerStyle? explicitMarkerStyle = WorksheetChart.GetExplicitMarkerStyle(newValue);
            if (explicitMarkerStyle != null)
                this.SeriesCollection.SetMarkerStyle(explicitMarkerStyle.Value);

            this.SeriesCollection.SetChartType(oldValue, newValue);

            bool wasClustered = WorksheetChart.IsClustered(oldValue);
            bool willBeClustered = WorksheetChart.IsClustered(newValue);
            bool wasStacked = WorksheetChart.IsStacked(oldValue);
            bool willBeStacked = WorksheetChart.IsStacked(newValue);
            // Overlap follows the layout: clustered to stacked sets 100, stacked to clustered sets
            // 0, any other change keeps it. These go through the public setter, so they are
            // recorded.
            if ((wasClustered & willBeStacked))
                this.SeriesOverlap = 100;
            else if (wasStacked & willBeClustered)
                this.SeriesOverlap = 0;

            bool wasStockChart = WorksheetChart.IsStockChart(oldValue);
            bool isStockChart = WorksheetChart.IsStockChart(newValue);

            // Checked after the series were retyped, so too few series for the new stock type
            // throws here.
            if (isStockChart) this.VerifySeries();

            // High-low lines and up-down bars are created on entering any stock type and removed
            // on leaving one.
            if (wasStockChart != isStockChart)
            {
                Charts.UpDownBars upDownBars = isStockChart ? new Charts.UpDownBars() : null;
                Charts.ChartHighLowLines highLowLines = isStockChart ? new Charts.ChartHighLowLines() : null;
                this.UpDownBars = upDownBars;
                this.HighLowLines = highLowLines;
            }

            if ( WorksheetChart.IsChartEx( newValue ) )
            {
                OnChartTypeTransition_ChartEx( oldValue, newValue );
            }
        }

        /// <summary>
        /// Pareto ensures primary category, primary value and secondary value axes, then needs one
        /// clustered column series and one Pareto series. A lone Pareto series is turned into
        /// columns on the primary axis, and a new Pareto series owned by it is added on the
        /// secondary axis.
        /// </summary>
        private void OnChartTypeTransition_ChartEx( Charts.ChartType oldValue, Charts.ChartType newValue )
        {
            switch ( newValue )
            {
                case Charts.ChartType.Pareto:
                    if ( this.AxisCollection[Charts.AxisType.Category, Charts.AxisGroup.Primary] == null )
                        this.AxisCollection.Add( Charts.AxisType.Category, Charts.AxisGroup.Primary );

                    if ( this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Primary] == null )
                        this.AxisCollection.Add( Charts.AxisType.Value, Charts.AxisGroup.Primary );

                    if ( this.AxisCollection[Charts.AxisType.Value, Charts.AxisGroup.Secondary] == null )
                        this.AxisCollection.Add( Charts.AxisType.Value, Charts.AxisGroup.Secondary );

                    Charts.Series firstPareto = null;
                    Charts.Series firstBar = null;
                    foreach ( var series in this.SeriesCollection )
                    {
                        if ( firstPareto == null && series.ChartType == Charts.ChartType.Pareto )
                            firstPareto = series;

                        if ( firstBar == null && series.ChartType == Charts.ChartType.ColumnClustered )
                            firstBar = series;
                    }

                    if ( firstBar == null && firstPareto != null )
                    {
                        firstBar = firstPareto;
                        firstBar.SetChartType( Charts.ChartType.ColumnClustered, false );
                        firstBar.AxisGroup = Charts.AxisGroup.Primary;

                        // If the first Pareto needs to be converted
                        // to a column series, then create a new pareto
                        // series to be overlayed on the second axis.
                        firstPareto = null;
                    }

                    if ( firstPareto == null )
                    {
                        firstPareto = this.SeriesCollection.Add();
                        firstPareto.SetChartType( Charts.ChartType.Pareto, false );
                        firstPareto.OwningSeries = firstBar;
                        firstPareto.AxisGroup = Charts.AxisGroup.Secondary;
                    }

                    break;
                
                case Charts.ChartType.RegionMap:
                    if ( this.SeriesCollection.Count > 0 )
                        this.SeriesCollection[0].GeographicMapSettings = Charts.GeographicMapSettings.CreateDefault();
                    break;
            }

            // Leaving Pareto keeps only the first series, retyped to the new type and without
            // binning.
            bool wasPareto = oldValue == Charts.ChartType.Pareto;
            if ( wasPareto && this.SeriesCollection.Count > 0 )
            {
                this.SeriesCollection.Trim( 1 );
                this.SeriesCollection[0].SetChartType( newValue, false );
                this.SeriesCollection[0].AxisBinning = null;
            }
        }

        /// <returns>Returns true if the chart type is an exploded chart type, false if the chart type is a standard chart type, and null otherwise.</returns>
        private static bool? IsExploded(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Pie:
                case Charts.ChartType.Doughnut:
                case Charts.ChartType.Pie3D:
                    return false;

                case Charts.ChartType.PieExploded:
                case Charts.ChartType.Pie3DExploded:
                case Charts.ChartType.DoughnutExploded:
                    return true;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Includes the top-view surface types but not the other surface types; Column3D and
        /// ConeCol also count as 3-D.
        /// </summary>
        internal static bool Is3D(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.Line3D:
                case Charts.ChartType.Column3D:
                case Charts.ChartType.Area3D:
                case Charts.ChartType.Pie3D:
                case Charts.ChartType.Column3DClustered:
                case Charts.ChartType.Column3DStacked:
                case Charts.ChartType.Column3DStacked100:
                case Charts.ChartType.Bar3DClustered:
                case Charts.ChartType.Bar3DStacked:
                case Charts.ChartType.Bar3DStacked100:
                case Charts.ChartType.Pie3DExploded:
                case Charts.ChartType.Area3DStacked:
                case Charts.ChartType.Area3DStacked100:
                case Charts.ChartType.SurfaceTopView:
                case Charts.ChartType.SurfaceTopViewWireframe:
                case Charts.ChartType.CylinderColClustered:
                case Charts.ChartType.CylinderColStacked:
                case Charts.ChartType.CylinderColStacked100:
                case Charts.ChartType.CylinderBarClustered:
                case Charts.ChartType.CylinderBarStacked:
                case Charts.ChartType.CylinderBarStacked100:
                case Charts.ChartType.ConeColClustered:
                case Charts.ChartType.ConeColStacked:
                case Charts.ChartType.ConeColStacked100:
                case Charts.ChartType.ConeBarClustered:
                case Charts.ChartType.ConeBarStacked:
                case Charts.ChartType.ConeBarStacked100:
                case Charts.ChartType.ConeCol:
                case Charts.ChartType.PyramidColClustered:
                case Charts.ChartType.PyramidColStacked:
                case Charts.ChartType.PyramidColStacked100:
                case Charts.ChartType.PyramidBarClustered:
                case Charts.ChartType.PyramidBarStacked:
                case Charts.ChartType.PyramidBarStacked100:
                    return true;

                default:
                    return false;
            }
        }

        internal static bool IsStacked(Charts.ChartType chartType)
        {
            bool unused = false;
            return WorksheetChart.IsStacked(chartType, out unused);
        }

        /// <summary>
        /// Two-level answer: true for any stacked type, with isStacked100 set for the percent
        /// variants.
        /// </summary>
        internal static bool IsStacked(Charts.ChartType chartType, out bool isStacked100)
        {
            isStacked100 = false;
            switch (chartType)
            {
                case Charts.ChartType.ColumnStacked100:
                case Charts.ChartType.Column3DStacked100:
                case Charts.ChartType.BarStacked100:
                case Charts.ChartType.Bar3DStacked100:
                case Charts.ChartType.LineStacked100:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.AreaStacked100:
                case Charts.ChartType.Area3DStacked100:
                case Charts.ChartType.CylinderBarStacked100:
                case Charts.ChartType.ConeColStacked100:
                case Charts.ChartType.ConeBarStacked100:
                case Charts.ChartType.PyramidColStacked100:
                case Charts.ChartType.PyramidBarStacked100:
                    isStacked100 = true;
                    return true;

                case Charts.ChartType.ColumnStacked:
                case Charts.ChartType.Column3DStacked:
                case Charts.ChartType.BarStacked:
                case Charts.ChartType.Bar3DStacked:
                case Charts.ChartType.LineStacked:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.AreaStacked:
                case Charts.ChartType.Area3DStacked:
                case Charts.ChartType.CylinderBarStacked:
                case Charts.ChartType.ConeColStacked:
                case Charts.ChartType.ConeBarStacked:
                case Charts.ChartType.PyramidColStacked:
                case Charts.ChartType.PyramidBarStacked:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Clustered column and bar types in flat and 3-D forms; OnChartTypeTransition pairs this
        /// with IsStacked to adjust overlap.
        /// </summary>
        internal static bool IsClustered(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.ColumnClustered:
                case Charts.ChartType.Column3DClustered:
                case Charts.ChartType.BarClustered:
                case Charts.ChartType.Bar3DClustered:
                case Charts.ChartType.CylinderColClustered:
                case Charts.ChartType.CylinderBarClustered:
                case Charts.ChartType.ConeColClustered:
                case Charts.ChartType.ConeBarClustered:
                case Charts.ChartType.PyramidColClustered:
                case Charts.ChartType.PyramidBarClustered:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Types whose series may mix kinds: Combo and the two volume stock types.
        /// </summary>
        internal static bool IsComboChart(Charts.ChartType chartType)
        {
            switch ( chartType )
            {
                case Charts.ChartType.StockVOHLC:
                case Charts.ChartType.StockVHLC:
                case Charts.ChartType.Combo:
                    return true;
            }

            return false;
        }

        internal static bool HasSpecialSeriesType(Charts.ChartType chartType)
        {
            return IsStockChart(chartType) || IsComboChart(chartType);
        }

        /// <summary>
        /// Representative chart type for a series kind; any kind not listed, including bar, maps to
        /// ColumnClustered.
        /// </summary>
        internal static Infragistics.Documents.Excel.Charts.ChartType ToChartType(Charts.SeriesType seriesType)
        {
            switch (seriesType)
            {
                case Charts.SeriesType.Area:
                    return Charts.ChartType.Area;
                case Charts.SeriesType.Bubble:
                    return Charts.ChartType.Bubble;
                case Charts.SeriesType.Line:
                    return Charts.ChartType.Line;
                case Charts.SeriesType.Pie:
                    return Charts.ChartType.Pie;
                case Charts.SeriesType.Radar:
                    return Charts.ChartType.Radar;
                case Charts.SeriesType.Scatter:
                    return Charts.ChartType.XYScatter;
                case Charts.SeriesType.Surface:
                    return Charts.ChartType.Surface;
                default:
                    return Charts.ChartType.ColumnClustered;
            }
        }

        /// <summary>
        /// Secondary value axes are allowed for Unknown, for combos (including volume stock types)
        /// and for scatter or bubble types.
        /// </summary>
        internal static bool SupportsSecondaryValueAxis(Charts.ChartType chartType)
        {
            return chartType == Charts.ChartType.Unknown ||
                IsComboChart(chartType) ||
                IsScatterOrBubbleChart(chartType);
        }

        /// <returns>The style that should be used if this type of chart should implicity set its marker style value, or null otherwise.</returns>
        internal static Charts.MarkerStyle? GetExplicitMarkerStyle(Charts.ChartType chartType)
        {
            switch (chartType)
            {
                case Charts.ChartType.LineMarkers:
                case Charts.ChartType.LineMarkersStacked:
                case Charts.ChartType.LineMarkersStacked100:
                case Charts.ChartType.XYScatterLines:
                case Charts.ChartType.XYScatterSmooth:
                case Charts.ChartType.RadarMarkers:
                    return Charts.MarkerStyle.Automatic;

                case Charts.ChartType.XYScatterLinesNoMarkers:
                case Charts.ChartType.XYScatterSmoothNoMarkers:
                case Charts.ChartType.Radar:
                    return Charts.MarkerStyle.None;

                default:
                    return null;
            }
        }
        /// <summary>
        /// Clears only the newer-format chart data and keeps the styles and user shape, unlike
        /// OnPropertyChanged which also drops the user shape and the pivot flag.
        /// </summary>
        internal void DirtyForSerialization()
        {
            if(this.excel2007RoundTripData != null)
            {
                this.excel2007RoundTripData.Data = null;
            }
        }

        /// <summary>
        /// Every type except the two bubble types.
        /// </summary>
        internal static bool SupportsDataPointMarkers(Charts.ChartType chartType)
        {
            if (chartType == Charts.ChartType.Bubble || chartType == Charts.ChartType.Bubble3DEffect)
                return false;

            return true;
        }
        #endregion // OnChartTypeTransition

        #endregion // Private

        #endregion // Methods

        #region Internal
        internal BinaryData Excel2003RoundTripData
        {
            get { return this.excel2003RoundTripData; }
            set { this.excel2003RoundTripData = value; }
        }

        internal Excel2007ChartData Excel2007RoundTripData
        {
            get { return this.excel2007RoundTripData; }
            set { this.excel2007RoundTripData = value; }
        }

        internal List<Formula> BraiFormulas
        {
            get;
            set;
        }

        internal List<FontXInfo> FontXInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only; only the UnknownShape constructor sets the backing field.
        /// </summary>
        internal uint ShapeRecordOptionFlags
        {
            get { return this.shapeRecordOptionFlags; }
        }
        #endregion

        #region Interfaces


        #region IChartObject Members

        /// <summary>
        /// The chart answers as its own chart to code that works with IChartObject.
        /// </summary>
        WorksheetChart Charts.IChartObject.Chart { get { return this; } }

        /// <summary>
        /// Central change hook: ignored without a workbook, during load and during initialization.
        /// Otherwise it re-verifies the type and drops all saved round-trip data and the pivot
        /// flag, so the stored copies no longer stand for the edited chart.
        /// </summary>
        void Charts.IChartObject.OnPropertyChanged()
        {
            Workbook wb = ((IWorkbookProvider)this).Workbook;

            if (wb == null || wb.IsLoading)
                return;

            if (IsInitializing)
                return;

            Sheet s = this.Sheet;
            if (s != null)
                WorksheetChart.VerifyChartType(s, this.ChartType);

            // when we change the chart then throw away the serialized data
            this.Excel2003RoundTripData = null;
            if (this.excel2007RoundTripData != null)
            {
                this.IsPivotChart = false;
                this.excel2007RoundTripData.Data = null;
                this.excel2007RoundTripData.UserShape = null;
            }
        }

        /// <summary>
        /// Only the series, axes and title are searched, and only if already created; a part that
        /// was never created holds no references.
        /// </summary>
        bool Charts.IChartObject.IsReferencingAnythingInRegion(Worksheet ws, WorksheetRegionAddress region)
        {
            if (this._seriesCollection != null && this._seriesCollection.IsReferencingAnythingInRegionImpl(ws, region))
                return true;

            if (this._axisCollection != null && this._axisCollection.IsReferencingAnythingInRegionImpl(ws, region))
                return true;

            if (this._chartTitle != null && this._chartTitle.IsReferencingAnythingInRegionImpl(ws, region))
                return true;

            return false;
        }

        /// <summary>
        /// Visits formulas in the same three parts, in the order series, axes, title.
        /// </summary>
        void Charts.IChartObject.IterateFormulas(Action<Sheet, Formula> callback)
        {
            if (this._seriesCollection != null)
                this._seriesCollection.IterateFormulasImpl(callback);

            if (this._axisCollection != null)
                this._axisCollection.IterateFormulasImpl(callback);

            if (this._chartTitle != null)
                this._chartTitle.IterateFormulasImpl(callback);
        }

        /// <summary>
        /// Forwards a cell shift to the same three parts in the same order.
        /// </summary>
        void Charts.IChartObject.OnShiftRegion(Action<Charts.IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            if (this._seriesCollection != null)
                this._seriesCollection.OnShiftRegionImpl(callback, shiftOperation, operationOverride);

            if (this._axisCollection != null)
                this._axisCollection.OnShiftRegionImpl(callback, shiftOperation, operationOverride);

            if (this._chartTitle != null)
                this._chartTitle.OnShiftRegionImpl(callback, shiftOperation, operationOverride);
        }

        /// <summary>
        /// The chart itself keeps no shift state, so there is nothing to undo and null is returned.
        /// </summary>
        object Charts.IChartObject.UndoShift(object context)
        {
            return null;
        }

        /// <summary>
        /// Lets the same three parts check their formulas after a worksheet is removed.
        /// </summary>
        void Charts.IChartObject.VerifyFormulas(Worksheet removedWorksheet)
        {
            if (this._seriesCollection != null)
                this._seriesCollection.VerifyFormulasImpl(removedWorksheet);

            if (this._axisCollection != null)
                this._axisCollection.VerifyFormulasImpl(removedWorksheet);

            if (this._chartTitle != null)
                this._chartTitle.VerifyFormulasImpl(removedWorksheet);
        }

        #endregion

        #endregion Interfaces

        #region Legend Member Class

		// Stores the previous legend and its entries so a legend change can be undone.
		private struct LegendChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			/// <summary>
			/// The legend and entries to restore on undo; _entries is null when there was no legend
			/// or it had no entries.
			/// </summary>
			internal readonly WorksheetChart _chart;
			internal readonly Charts.Legend _legend;
			internal readonly Charts.LegendEntry[] _entries;

			internal LegendChangeContext( WorksheetChart chart, Charts.Legend legend, Charts.LegendEntry[] entries )
			{
				_chart = chart;
				_legend = legend;
				_entries = entries;
			}

			/// <summary>
			/// Swaps the chart's legend for the saved one, restores its entries, and records a new
			/// context holding the legend just replaced, so the step can be reversed again. The
			/// field is written directly, bypassing the Legend setter and its owner checks.
			/// </summary>
			public void Undo()
			{
				Charts.Legend oldLegend = _chart._legend;
				Charts.LegendEntry[] oldEntries = oldLegend != null ? oldLegend.LegendEntries.ToArray() : null;

				_chart._legend = _legend;

				if ( _legend != null )
					_legend.LegendEntries.ReplaceEntries( _entries );

				ChangeInfo<LegendChangeContext, object> changeInfo = (ChangeInfo<LegendChangeContext, object>)_ChangeInfos[LegendID];
				LegendChangeContext newContext = new LegendChangeContext( _chart, oldLegend, oldEntries );
				changeInfo.OnChange( newContext, null, null );
			}

			#region IWorkbookProvider Members

			public Workbook Workbook
			{ get { return ((IWorkbookProvider)_chart).Workbook; } }

			#endregion

			#region ISheetProvider Members

			public Sheet Sheet
			{ get { return _chart.Sheet; } }

			#endregion

			#region IChangeInfoContext Members

			/// <summary>
			/// The chart is reported as the source of the change.
			/// </summary>
			public object Source
			{ get { return _chart; } }

			#endregion
		}
		#endregion // Legend Member Class
    }
}
