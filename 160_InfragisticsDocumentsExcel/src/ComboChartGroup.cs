/*
 * Holds the per-group formatting of a combo chart: a chart type and an axis group fixed at
 * construction, plus four optional numeric settings. Each setting is range-checked and passed to
 * the base class's SetProperty together with an ID. Those IDs index a static table of ChangeInfo
 * entries, which the static constructor builds once and GetChangeInfo serves back by index. Static
 * helpers map a ChartType to its SeriesChartTypeGroup, expand a group back into its chart types,
 * and build a string key from a group and an axis group, returning null for unsupported types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Documents.Excel.Charts;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.OpenXml.Charts;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Represents a chart group used to format a combo chart.
    /// </summary>
    /// <seealso cref="Infragistics.Documents.Excel.ComboChartGroupCollection"/>
    public class ComboChartGroup : Charts.ChartObject
    {
        #region Private Members

        /// <summary>
        /// Property IDs are consecutive indices starting at 0; each is the slot of its ChangeInfo
        /// in _ChangeInfos and is passed to SetProperty.
        /// </summary>
        private const Int32 DoughnutHoleSizeID = 0;
        private const Int32 FirstSliceAngleID = DoughnutHoleSizeID + 1;
        private const Int32 GapWidthID = FirstSliceAngleID + 1;
        private const Int32 SeriesOverlapID = GapWidthID + 1;
        /// <summary>
        /// NextID is one past the last ID (4) and sizes the ChangeInfo array, so a new property
        /// needs its ID placed before NextID and an entry added in CreateChangeInfos.
        /// </summary>
        private const Int32 NextID = SeriesOverlapID + 1;

        /// <summary>
        /// Shared by every instance; filled once by the static constructor and read by
        /// GetChangeInfo.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;

        /// <summary>
        /// Null means the value is not set on this group, which the property summaries describe as
        /// inheriting from the parent chart.
        /// </summary>
        private Nullable<Int32> _doughnutHoleSize;
        private Nullable<Int32> _firstSliceAngle;
        private Nullable<Int32> _gapWidth;
        private Nullable<Int32> _seriesOverlap;

        #endregion		// Private Members

        #region Constructor

        static ComboChartGroup()
        {
            _ChangeInfos = CreateChangeInfos();
        }
        
        /// <summary>
        /// With validate true, an unsupported chart type throws NotSupportedException before any
        /// state is set; passing false skips the check, so the caller must already know the type is
        /// valid.
        /// </summary>
        internal ComboChartGroup( 
            ComboChartGroupCollection collection, 
            ChartType chartType, Infragistics.Documents.Excel.Charts.AxisGroup axisGroup,
            Boolean validate )
            : base( collection )
        {
            if ( validate )
                VerifyChartType( chartType );

            this.ChartType = chartType;
            this.AxisGroup = axisGroup;
        }

        /// <summary>
        /// Returns null rather than throwing when the type cannot appear in a combo chart;
        /// otherwise the check has already passed, so the constructor is called with validate
        /// false.
        /// </summary>
        internal ComboChartGroup TryCreateComboChartGroup(
            ComboChartGroupCollection collection,
            ChartType chartType, Infragistics.Documents.Excel.Charts.AxisGroup axisGroup )
        {
            if ( WorksheetChart.IsValidForComboChart( chartType ) == false )
                return null;

            return new ComboChartGroup( collection, chartType, axisGroup, false );
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Gets the axis group of this <see cref="ComboChartGroup"/>
        /// </summary>
        public Infragistics.Documents.Excel.Charts.AxisGroup AxisGroup
        { 
            // The setter is private and the shown code assigns it only in the constructor, so the
            // axis group stays fixed for the object's lifetime.
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the chart type of this <see cref="ComboChartGroup"/>
        /// </summary>
        public ChartType ChartType
        { 
            // Like AxisGroup, assigned only in the constructor, after the optional validation.
            get; 
            private set; 
        }

        /// <summary>
        /// Gets or sets the size (as a percentage of the outer radius) of the hole of doughnut 
        /// chart. If set to <b>null</b>, the hole size is inherited from the parent chart.
        /// </summary>
        public Nullable<Int32> DoughnutHoleSize
		{
			get { return _doughnutHoleSize; }
			set
			{
                // An unchanged value returns early without calling SetProperty. The lambda
                // validates only non-null values, so null is accepted to clear the setting; a
                // non-null value is checked against 0 to 90.
                if ( _doughnutHoleSize != value )
                {
                    this.SetProperty<ComboChartGroup, Nullable<Int32>>(
                        this, DoughnutHoleSizeID, ref _doughnutHoleSize, value,
                        v => {
                            if ( v != null )
                                Infragistics.Documents.Core.Utilities.VerifyValueInRange<Int32>( (Int32)v, "DoughnutHoleSize", 0, 90 );
                        } );
                }
			}
		}

        /// <summary>
        /// Gets or sets the angle of the first slice of a radar chart, pie chart, or shape of a doughnut chart. 
        /// If set to <b>null</b>, the angle is inherited from the parent chart.
        /// </summary>
        public Nullable<Int32> FirstSliceAngle
		{
			get { return _firstSliceAngle; }
			set
			{
                // Same pattern as DoughnutHoleSize; non-null values are checked against the range
                // 0 to 360.
                if ( _firstSliceAngle != value )
                {
                    this.SetProperty<ComboChartGroup, Nullable<Int32>>(
                        this, FirstSliceAngleID, ref _firstSliceAngle, value,
                        v => {
                            if ( v != null )
                                Infragistics.Documents.Core.Utilities.VerifyValueInRange<Int32>( (Int32)v, "FirstSliceAngle", 0, 360 );
                        } );
                }
			}
		}

        /// <summary>
        /// Gets or sets the distance between columns, bars, or sets of columns or bars as a percentage of the bar width. 
        /// If set to <b>null</b>, the gap width is inherited from the parent chart.
        /// </summary>
        public Nullable<Int32> GapWidth
		{
			get { return _gapWidth; }
			set
			{
                // Same pattern as DoughnutHoleSize; non-null values are checked against the range
                // 0 to 500.
                if ( _gapWidth != value )
                {
                    this.SetProperty<ComboChartGroup, Nullable<Int32>>( 
                        this, GapWidthID, ref _gapWidth, value,
                        v => {
                            if ( v != null )
                                Infragistics.Documents.Core.Utilities.VerifyValueInRange<Int32>( (Int32)v, "GapWidth", 0, 500 );
                        } );
                }
			}
		}

        /// <summary>
        /// Gets and sets a percentage value indicating how columns or bars within each series with multiple bars overlap. 
        /// If set to <b>null</b>, the series overlap is inherited from the parent chart.
        /// </summary> 
        public Nullable<Int32> SeriesOverlap
		{
			get { return _seriesOverlap; }
			set
			{
                // Same pattern as DoughnutHoleSize, but the range -100 to 100 is the only one here
                // that allows negatives, so a value such as -50 is accepted.
                if ( _seriesOverlap != value )
                {
                    this.SetProperty<ComboChartGroup, Nullable<Int32>>( 
                        this, SeriesOverlapID, ref _seriesOverlap, value,
                        v => {
                            if ( v != null )
                                Infragistics.Documents.Core.Utilities.VerifyValueInRange<Int32>( (Int32)v, "SeriesOverlap", -100, 100 );
                        } );
                }
			}
		}

        #endregion // Public Properties

        #region Methods

        /// <summary>
        /// Convenience overload that discards the resolved group through the dummy out variable.
        /// </summary>
        internal static String BuildKey( ChartType chartType, Charts.AxisGroup axisGroup )
        {
            SeriesChartTypeGroup dummy;
            return BuildKey( chartType, axisGroup, out dummy );
        }

        /// <summary>
        /// Resolves the group first and hands it out, so callers that need both the key and the
        /// group do not map the chart type twice.
        /// </summary>
        internal static String BuildKey( ChartType chartType, Charts.AxisGroup axisGroup, out SeriesChartTypeGroup chartTypeGroup )
        {
            chartTypeGroup = ToSeriesChartTypeGroup( chartType );
            return BuildKey( chartTypeGroup, axisGroup );
        }

        /// <summary>
        /// Joins the enum names with a dot, so ColClustered yields "ColClustered." followed by the
        /// axis group's name. Two chart types in the same group on the same axis, such as Line and
        /// LineMarkers, produce the same key. Returns null for Unsupported, so no key is formed for
        /// it.
        /// </summary>
        internal static String BuildKey( SeriesChartTypeGroup chartTypeGroup, Charts.AxisGroup axisGroup )
        {
            if ( chartTypeGroup == SeriesChartTypeGroup.Unsupported )
                return null;

            return String.Format( "{0}.{1}", chartTypeGroup, axisGroup );
        }

        internal static SeriesChartTypeGroup ToSeriesChartTypeGroup( ChartType chartType )
        {
            // Types that WorksheetChart rejects for combo charts map to Unsupported before the
            // switch is reached.
            if ( WorksheetChart.IsValidForComboChart( chartType ) == false )
                return SeriesChartTypeGroup.Unsupported;

            // Chart types that differ only in markers, lines or explosion share one group; for
            // example, Pie and PieExploded both give Pie.
            switch( chartType )
            {
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                    return SeriesChartTypeGroup.ScatterStraight;

                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    return SeriesChartTypeGroup.ScatterSmooth;

                case ChartType.Radar:
                case ChartType.RadarMarkers:
                    return SeriesChartTypeGroup.Radar;

                case ChartType.RadarFilled:
                    return SeriesChartTypeGroup.RadarFilled;

                case ChartType.ColumnClustered:
                    return SeriesChartTypeGroup.ColClustered;

                case ChartType.ColumnStacked:
                    return SeriesChartTypeGroup.ColStacked;

                case ChartType.ColumnStacked100:
                    return SeriesChartTypeGroup.ColStacked100;

                case ChartType.BarClustered:
                    return SeriesChartTypeGroup.BarClustered;

                case ChartType.BarStacked:
                    return SeriesChartTypeGroup.BarStacked;

                case ChartType.BarStacked100:
                    return SeriesChartTypeGroup.BarStacked100;

                case ChartType.Line:
                case ChartType.LineMarkers:
                    return SeriesChartTypeGroup.Line;

                case ChartType.LineStacked:
                case ChartType.LineMarkersStacked:
                    return SeriesChartTypeGroup.LineStacked;

                case ChartType.LineStacked100:
                case ChartType.LineMarkersStacked100:
                    return SeriesChartTypeGroup.LineStacked100;

                case ChartType.Area:
                    return SeriesChartTypeGroup.Area;

                case ChartType.AreaStacked:
                    return SeriesChartTypeGroup.AreaStacked;

                case ChartType.AreaStacked100:
                    return SeriesChartTypeGroup.AreaStacked100;

                case ChartType.Pie:
                case ChartType.PieExploded:
                    return SeriesChartTypeGroup.Pie;

                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    return SeriesChartTypeGroup.Doughnut;

                case ChartType.BarOfPie:
                    return SeriesChartTypeGroup.BarOfPie;

                case ChartType.PieOfPie:
                    return SeriesChartTypeGroup.PieOfPie;

                // The default label shares this block with the listed 3D types, so any type that
                // passed the combo check but is not named above also maps to Unsupported.
                default:
                case ChartType.Column3DClustered:
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.Pie3DExploded:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                    return SeriesChartTypeGroup.Unsupported;
            }
        }

        /// <summary>
        /// Inverse of ToSeriesChartTypeGroup: each chart type that method maps to a group appears
        /// in that group's array here, so Line gives Line and LineMarkers. Returns null for
        /// Unsupported, and an empty array for a group that has no case below.
        /// </summary>
        internal static ChartType[] ToChartTypes( SeriesChartTypeGroup group )
        {
            if ( group == SeriesChartTypeGroup.Unsupported )
                return null;

            List<ChartType> list = new List<ChartType>();

            switch ( group )
            {
                case SeriesChartTypeGroup.Area:
                    list.Add( ChartType.Area );
                    break;

                case SeriesChartTypeGroup.AreaStacked:
                    list.Add( ChartType.AreaStacked );
                    break;

                case SeriesChartTypeGroup.AreaStacked100:
                    list.Add( ChartType.AreaStacked100 );
                    break;

                case SeriesChartTypeGroup.BarClustered:
                    list.Add( ChartType.BarClustered );
                    break;

                case SeriesChartTypeGroup.BarStacked:
                    list.Add( ChartType.BarStacked );
                    break;

                case SeriesChartTypeGroup.BarStacked100:
                    list.Add( ChartType.BarStacked100 );
                    break;

                case SeriesChartTypeGroup.BarOfPie:
                    list.Add( ChartType.BarOfPie );
                    break;

                case SeriesChartTypeGroup.ColClustered:
                    list.Add( ChartType.ColumnClustered );
                    break;

                case SeriesChartTypeGroup.ColStacked:
                    list.Add( ChartType.ColumnStacked );
                    break;

                case SeriesChartTypeGroup.ColStacked100:
                    list.Add( ChartType.ColumnStacked100 );
                    break;

                case SeriesChartTypeGroup.Doughnut:
                    list.Add( ChartType.Doughnut );
                    list.Add( ChartType.DoughnutExploded );
                    break;

                case SeriesChartTypeGroup.Line:
                    list.Add( ChartType.Line );
                    list.Add( ChartType.LineMarkers );
                    break;

                case SeriesChartTypeGroup.LineStacked:
                    list.Add( ChartType.LineStacked );
                    list.Add( ChartType.LineMarkersStacked );
                    break;

                case SeriesChartTypeGroup.LineStacked100:
                    list.Add( ChartType.LineStacked100 );
                    list.Add( ChartType.LineMarkersStacked100 );
                    break;

                case SeriesChartTypeGroup.Pie:
                    list.Add( ChartType.Pie );
                    list.Add( ChartType.PieExploded );
                    break;

                case SeriesChartTypeGroup.PieOfPie:
                    list.Add( ChartType.PieOfPie );
                    break;

                case SeriesChartTypeGroup.Radar:
                    list.Add( ChartType.Radar );
                    list.Add( ChartType.RadarMarkers );
                    break;

                case SeriesChartTypeGroup.RadarFilled:
                    list.Add( ChartType.RadarFilled );
                    break;

                case SeriesChartTypeGroup.ScatterSmooth:
                    list.Add( ChartType.XYScatterSmooth );
                    list.Add( ChartType.XYScatterSmoothNoMarkers );
                    break;

                case SeriesChartTypeGroup.ScatterStraight:
                    list.Add( ChartType.XYScatter );
                    list.Add( ChartType.XYScatterLines );
                    list.Add( ChartType.XYScatterLinesNoMarkers );
                    break;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Throws NotSupportedException with a localized message naming the chart type when that
        /// type cannot take part in a combo chart.
        /// </summary>
        internal static void VerifyChartType( ChartType chartType )
        {
		    if ( WorksheetChart.IsValidForComboChart( chartType ) == false )
                throw new NotSupportedException( Utilities.GetString( "LE_Series_ChartType_InvalidForComboChart", chartType ) );
        }

        /// <summary>
        /// The index is one of the property IDs above; any index outside 0 to NextID - 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal override ChangeInfo GetChangeInfo( Int32 index )
        {
            return _ChangeInfos[index];
        }

        /// <summary>
        /// Wraps a typed getter and setter into a ChangeInfo. Unless the arguments are overridden,
        /// an entry has no setterCore, is undoable and requires the FormatCells worksheet
        /// permission.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(
            String name,
            ExcelChangeAction changeType,
            Func<ComboChartGroup, TValue> getter,
            Action<ComboChartGroup, TValue> setter,
            Action<ComboChartGroup, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ComboChartGroup, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        /// <summary>
        /// Each property's entry is stored at its own ID, and all four use ObjectAffectingRender
        /// with CreateChangeInfo's default options. The setters go through the public properties,
        /// so values applied through a ChangeInfo pass the same range checks.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[ NextID ];
            ChangeInfo.PopulateArray( changeInfos, DoughnutHoleSizeID, CreateChangeInfo<Nullable<Int32>>(
                "DoughnutHoleSize",
                ExcelChangeAction.ObjectAffectingRender,
                d => d.DoughnutHoleSize,
                ( d, v ) => d.DoughnutHoleSize = v ) );

            ChangeInfo.PopulateArray( changeInfos, FirstSliceAngleID, CreateChangeInfo<Nullable<Int32>>(
                "FirstSliceAngle",
                ExcelChangeAction.ObjectAffectingRender,
                d => d.FirstSliceAngle,
                ( d, v ) => d.FirstSliceAngle = v ) );

            ChangeInfo.PopulateArray( changeInfos, GapWidthID, CreateChangeInfo<Nullable<Int32>>(
                "GapWidth",
                ExcelChangeAction.ObjectAffectingRender,
                d => d.GapWidth,
                ( d, v ) => d.GapWidth = v ) );

            ChangeInfo.PopulateArray( changeInfos, SeriesOverlapID, CreateChangeInfo<Nullable<Int32>>(
                "SeriesOverlap",
                ExcelChangeAction.ObjectAffectingRender,
                d => d.SeriesOverlap,
                ( d, v ) => d.SeriesOverlap = v ) );

            return changeInfos;
        }
        #endregion Methods

    }
}
