/*
 * ChartArea adds a resolved fill that falls back to the chart's Light1 solid fill when none is
 * set. ChartAreaBase stores the border, fill and rounded-corner setting, and routes every change
 * through a static ChangeInfo table indexed by its ID constants. Setters pass an ID to
 * SetProperty, and GetChangeInfo returns the matching table entry. Entries for Height, Left,
 * Position, Top and Width are typed on PlotArea, so their getters and setters reach PlotArea
 * members through the same table.
 */
using System;
using Infragistics.Documents.Excel.Serialization.OOXML;
using Infragistics.Documents.Excel.Serialization.OOXML.Charts;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Describes the formatting for a chart area or legend's formatting.
    /// </summary>
    public class ChartArea
        : ChartAreaBase
    {
        /// <summary>
        /// The owner is passed to the base, which exposes the Chart used by FillResolved.
        /// </summary>
        internal ChartArea(IChartObject owner)
            : base(owner)
        {
        }

        /// <summary>
        /// An explicit fill wins. Otherwise the attached chart's shared Light1 solid fill is used;
        /// a detached area gets a newly created Light1 fill on each read.
        /// </summary>
        internal ChartFillBase FillResolved
        {
            get
            {
                ChartFillBase fill = this.Fill;
                if (null != fill)
                    return fill;

                WorksheetChart chart = this.Chart;
                if (null == chart)
                    return ChartSolidFill.Create(WorkbookThemeColorType.Light1, null, null, null);

                return chart.SolidFill_Light1;
            }
        }
    }

    /// <summary>
    /// Base class for chart area and plot area.
    /// </summary>
    public class ChartAreaBase : ChartObject
    {
        #region Constructor
        /// <summary>
        /// Fills the shared change table once for the type, before any instance can call
        /// GetChangeInfo.
        /// </summary>
        static ChartAreaBase()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal ChartAreaBase(IChartObject owner)
            : base(owner)
        {
        }
        #endregion Constructor

        #region Base Class Overrides

            #region GetChangeInfo
        /// <summary>
        /// Index must be one of the ID constants, 0 through 7; PlotArea-typed entries expect the
        /// object passed with them to be a PlotArea.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }
            #endregion //GetChangeInfo

        #endregion Base Class Overrides

        #region Fields
        /// <summary>
        /// Each ID must equal the literal index used for it in CreateChangeInfos. HeightID, LeftID,
        /// PositionID, TopID and WidthID are internal so other types can refer to those entries.
        /// </summary>
        private const int BorderID = 0;
        private const int FillID = BorderID + 1;
        internal const int HeightID = FillID + 1;
        internal const int LeftID = HeightID + 1;
        private const int RoundedCornersID = LeftID + 1;
        internal const int PositionID = RoundedCornersID + 1;
        internal const int TopID = PositionID + 1;
        internal const int WidthID = TopID + 1;
        private const int NextID = WidthID + 1;

        private static readonly ChangeInfo[] _ChangeInfos;

        private ChartBorder _border;
        private ChartFillBase _fill;
        private bool _roundedCorners;

        #endregion //Fields

        #region Properties
        #region Public
            #region Border
        /// <summary>
        /// Gets/sets the border of the chart area or the plot area. If null, no border will be applied.
        /// </summary>
        public ChartBorder Border
        {
            get
            {
                return this._border;
            }
            set
            {
                // Compared by reference, so assigning the same instance again does nothing and
                // records no change.
                if ((object)value != (object)this._border)
                {
                    if (null != value)
                    {
                        // Checks the new border's owner against this object's owner, then binds it
                        // to this object; the old border is detached with Initialize(null) before
                        // the new one is stored.
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (null != this._border)
                        this._border.Initialize(null);

                    // SetProperty uses BorderID to find the ChangeInfo that records and undoes
                    // this assignment.
                    this.SetProperty(this, BorderID, ref this._border, value, null);
                }
            }
        }
            #endregion // Border

            #region Fill
        /// <summary>
        /// Gets/sets the fill for the object.
        /// </summary>
        public ChartFillBase Fill
        {
            get
            {
                return this._fill;
            }
            set
            {
                // Same ownership sequence as Border: the new fill is verified and bound to this
                // object, and the old fill is detached.
                if ((object)value != (object)this._fill)
                {
                    if (null != value)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (null != this._fill)
                        this._fill.Initialize(null);

                    this.SetProperty(this, FillID, ref this._fill, value, null);
                }
            }
        }
            #endregion // Fill

            #region RoundedCorners
        /// <summary>
        /// Returns/sets whether the corners are rounded.
        /// </summary>
        public bool RoundedCorners
        {
            get
            {
                return this._roundedCorners;
            }
            set
            {
                // Only a real change reaches SetProperty, so repeated assignments of the same
                // value record nothing.
                if (value != this._roundedCorners)
                    this.SetProperty(this, RoundedCornersID, ref this._roundedCorners, value, null);
            }
        }
            #endregion // RoundedCorners
        #endregion //Public

        #endregion //Properties

        #region Methods
            #region ChangeInfos
        /// <summary>
        /// Builds entries whose delegates act on ChartAreaBase members.
        /// </summary>
        static ChangeInfo CreateChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<ChartAreaBase, TValue> getter,
          Action<ChartAreaBase, TValue> setter,
          Action<ChartAreaBase, TValue> setterCore = null,
          bool isUndoable = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartAreaBase, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        /// <summary>
        /// Builds entries whose delegates act on PlotArea, for the properties only a plot area has.
        /// </summary>
        static ChangeInfo CreatePlotAreaChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<PlotArea, TValue> getter,
          Action<PlotArea, TValue> setter,
          Action<PlotArea, TValue> setterCore = null,
          bool isUndoable = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<PlotArea, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        /// <summary>
        /// Indexes are written as literals 0 to 7 in ID order; renumbering an ID requires changing
        /// its literal here too.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, 0, CreateChangeInfo<ChartBorder>(
                "Border",
                ExcelChangeAction.ChartFormat,
                d => d.Border,
                (d, v) => d.Border = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 1, CreateChangeInfo<ChartFillBase>(
                "Fill",
                ExcelChangeAction.ChartFormat,
                d => d.Fill,
                (d, v) => d.Fill = v
            ));

            // Slot 2 matches HeightID; this entry and those at 3, 5, 6 and 7 are the
            // PlotArea-typed ones.
            ChangeInfo.PopulateArray(changeInfos, 2, CreatePlotAreaChangeInfo<double>(
                "Height",
                ExcelChangeAction.ChartFormat,
                d => d.Height,
                (d, v) => d.Height = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 3, CreatePlotAreaChangeInfo<double>(
                "Left",
                ExcelChangeAction.ChartFormat,
                d => d.Left,
                (d, v) => d.Left = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 4, CreateChangeInfo<bool>(
                "RoundedCorners",
                ExcelChangeAction.ChartFormat,
                d => d.RoundedCorners,
                (d, v) => d.RoundedCorners = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 5, CreatePlotAreaChangeInfo<ElementPosition>(
                "Position",
                ExcelChangeAction.ChartFormat,
                d => d.Position,
                (d, v) => d.Position = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 6, CreatePlotAreaChangeInfo<double>(
                "Top",
                ExcelChangeAction.ChartFormat,
                d => d.Top,
                (d, v) => d.Top = v
            ));

            ChangeInfo.PopulateArray(changeInfos, 7, CreatePlotAreaChangeInfo<double>(
                "Width",
                ExcelChangeAction.ChartFormat,
                d => d.Width,
                (d, v) => d.Width = v
            ));

            return changeInfos;
        }

            #endregion // ChangeInfos
        #endregion //Methods
    }
}
