/*
 * Holds the fill and width shared by every chart line type, and defines change IDs 0 and 1 with
 * NextID as the first ID free for subclasses. Property setters pass these IDs to SetProperty,
 * which looks up the matching entry through GetChangeInfo. Subclasses number their own IDs from
 * NextID and send lower indexes back here. LineStyleInternal is null by default, and subclasses
 * that have a line style override it.
 */
using System;
using Infragistics.Documents.Excel.Serialization.OOXML;
using Infragistics.Documents.Excel.Serialization.OOXML.Charts;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Base class for lines, such as borders, axis lines, grid lines, etc...
    /// </summary>
    public class ChartLineBase : ChartObject
    {
        #region Constructor
        static ChartLineBase()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal ChartLineBase(IChartObject owner)
            : base(owner)
        {
        }
        #endregion Constructor

        #region Base Class Overrides

            #region GetChangeInfo
        /// <summary>
        /// Serves only indexes 0 and 1; subclasses handle NextID and above before calling here.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }
            #endregion //GetChangeInfo

        #endregion Base Class Overrides

        #region Fields
        /// <summary>
        /// NextID is 2 and is internal because subclasses offset their own tables by it.
        /// </summary>
        private const int FillID = 0;
        private const int WidthInPointsID = FillID + 1;
        internal const int NextID = WidthInPointsID + 1;
        /// <summary>
        /// Default width in points; ChartLine overrides it in its constructor.
        /// </summary>
        internal const double DefaultWidthInPoints = 0.75d;

        private static readonly ChangeInfo[] _ChangeInfos;

        private ChartFillBase _fill;
        private double _widthInPoints = DefaultWidthInPoints;
        #endregion //Fields

        #region Properties
        #region Public

            #region Fill
        /// <summary>
        /// Gets/sets the fill for the line, if any. If null, no color/fill/gradient will be used for the line.
        /// </summary>
        public ChartFillBase Fill
        {
            get
            {
                return this._fill;
            }
            set
            {
                // Compared by reference; a new fill is verified against this object's owner and
                // bound to it, and the old fill is detached before storing.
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

            #region WidthInPoints
        /// <summary>
        /// Gets/sets the width of the line in points.
        /// </summary>
        public double WidthInPoints
        {
            get
            {
                return this._widthInPoints;
            }
            set
            {
                // Any differing double is stored through SetProperty with no range check.
                if (value != this._widthInPoints)
                    this.SetProperty(this, WidthInPointsID, ref this._widthInPoints, value, null);
            }
        }
            #endregion // WidthInPoints
        #endregion //Public

        #region Internal

            #region LineStyleInternal
        /// <summary>
        /// Null means this line type has no style of its own.
        /// </summary>
        internal virtual LineStyle? LineStyleInternal
        {
            get
            {
                return null;
            }
        }

            #endregion // LineStyleInternal
        #endregion // Internal
        #endregion //Properties

        #region Methods


        #region ChangeInfos
        private static ChangeInfo CreateChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<ChartLineBase, TValue> getter,
          Action<ChartLineBase, TValue> setter,
          Action<ChartLineBase, TValue> setterCore = null,
          bool isUndoable = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartLineBase, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        static ChangeInfo CreateBorderChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<ChartBorder, TValue> getter,
          Action<ChartBorder, TValue> setter,
          Action<ChartBorder, TValue> setterCore = null,
          bool isUndoable = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartBorder, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        /// <summary>
        /// Array size is NextID, so each ID indexes its own entry directly.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, FillID, CreateChangeInfo<ChartFillBase>(
                "Fill",
                ExcelChangeAction.ChartFormat,
                d => d.Fill,
                (d, v) => d.Fill = v
            ));

            ChangeInfo.PopulateArray(changeInfos, WidthInPointsID, CreateChangeInfo<double>(
                "WidthInPoints",
                ExcelChangeAction.ChartFormat,
                d => d.WidthInPoints,
                (d, v) => d.WidthInPoints = v
            ));

            return changeInfos;
        }

        #endregion //ChangeInfos

        /// <summary>
        /// Sets the width without SetProperty, so no change is recorded; used for defaults such as
        /// ChartLine's 2.25.
        /// </summary>
        internal void InitializeWidthInPoints(double value)
        {
            this._widthInPoints = value;
        }
        #endregion // Methods
    }
}
