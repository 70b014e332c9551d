/*
 * Adds a line style to the fill and width from ChartLineBase, and starts at 2.25 points wide
 * instead of the base default of 0.75. Its change IDs continue after the base IDs: GetChangeInfo
 * sends lower indexes to the base table and offsets higher ones into this class's own table.
 */
using System;
using Infragistics.Documents.Excel.Serialization.OOXML;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Describes the line for a chart.
    /// </summary>
    public class ChartLine : ChartLineBase
    {
        #region Fields
        private const int LineStyleID = NextID;
        private const int NextChartLineID = LineStyleID + 1;
        /// <summary>
        /// Width in points given to each new ChartLine by its public constructor.
        /// </summary>
        internal const double DefaultLineWidthInPoints = 2.25d;

        /// <summary>
        /// Starts at the enum's zero value until set.
        /// </summary>
        private LineStyle _lineStyle;
        private static readonly ChangeInfo[] _ChangeInfos;
        #endregion //Fields

        #region Constructor
        static ChartLine()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        /// <summary>
        /// Creates a new instance of the ChartLine object.
        /// </summary>
        public ChartLine(): base(null)
        {
            // Writes the width field directly, so setting the default records no change.
            this.InitializeWidthInPoints(DefaultLineWidthInPoints);
        }
        #endregion // Constructor

        #region Properties
        #region Public
            #region LineStyle
        /// <summary>
        /// Gets/sets the style of the line.
        /// </summary>
        public LineStyle LineStyle
        {
            get
            {
                return this._lineStyle;
            }
            set
            {
                if (value != this._lineStyle)
                    this.SetEnumProperty(this, LineStyleID, ref this._lineStyle, value);
            }
        }
            #endregion // LineStyle
        #endregion //Public
        #region Internal
        #region LineStyleInternal
        /// <summary>
        /// Always returns the set style, never null, unlike the base class.
        /// </summary>
        internal override LineStyle? LineStyleInternal
        {
            get
            {
                return this.LineStyle;
            }
        }
        #endregion // LineStyleInternal
        #endregion //Internal
        #endregion // Properties

        #region Base Class Overrides

            #region GetChangeInfo
        /// <summary>
        /// Index 2 (LineStyleID, since the base NextID is 2) maps to slot 0 here.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            if (index < NextID)
                return base.GetChangeInfo(index);

            return ChartLine._ChangeInfos[index - NextID];
        }
            #endregion // GetChangeInfo

        #endregion Base Class Overrides

        #region Methods
        #region ChangeInfos
        private static ChangeInfo CreateChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<ChartLine, TValue> getter,
          Action<ChartLine, TValue> setter,
          Action<ChartLine, TValue> setterCore = null,
          bool isUndoable = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartLine, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            // One entry, for the single ID this class adds.
            var changeInfos = new ChangeInfo[NextChartLineID - NextID];

            ChangeInfo.PopulateArray(changeInfos, LineStyleID - NextID, CreateChangeInfo<LineStyle>(
                "LineStyle",
                ExcelChangeAction.ChartFormat,
                d => d.LineStyle,
                (d, v) => d.LineStyle = v
            ));
            return changeInfos;
        }
        #endregion //ChangeInfos
        #endregion //Methods
    }
}
