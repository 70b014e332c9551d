/*
 * Adds a border line style to the fill and width inherited from ChartLineBase, with None as the
 * default. The change-ID numbering continues the base class's: indexes below the base NextID are
 * answered by the base table, and higher ones by this class's own table at an offset. FillResolved
 * falls back to an empty fill, so a border with no fill resolves to no visible color.
 */
using System;
using Infragistics.Documents.Excel.Serialization.OOXML;
using Infragistics.Documents.Excel.Serialization.OOXML.Charts;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Describes the border for a chart area.
    /// </summary>
    public class ChartBorder : ChartLineBase
    {
        #region Constructor
        static ChartBorder()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        /// <summary>
        /// Creates a new instance of the ChartBorder object.
        /// </summary>
        public ChartBorder() : base(null)
        {
        }

        /// <summary>
        /// The owner is passed to the base, which supplies the Chart used by FillResolved.
        /// </summary>
        internal ChartBorder(IChartObject owner)
            : base(owner)
        {
        }
        #endregion // Constructor

        #region Base Class Overrides

            #region GetChangeInfo
        /// <summary>
        /// With the base NextID of 2, index 2 (LineStyleID) maps to slot 0 of this class's table.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            if (index < NextID)
                return base.GetChangeInfo(index);

            return ChartBorder._ChangeInfos[index - NextID];
        }
            #endregion // GetChangeInfo

        #endregion Base Class Overrides

        #region Fields
        /// <summary>
        /// Starts right after the base IDs, so it never collides with the fill and width IDs.
        /// </summary>
        private const int LineStyleID = NextID;
        private const int NextChartBorderID = LineStyleID + 1;

        private static readonly ChangeInfo[] _ChangeInfos;

        /// <summary>
        /// The border starts with no line style.
        /// </summary>
        private BorderLineStyle _lineStyle = BorderLineStyle.None;

        #endregion //Fields

        #region Properties
        #region Public

            #region LineStyle
        /// <summary>
        /// Gets/sets the style of the border line.
        /// </summary>
        /// <remarks>
        /// <para class="body">If this value is set to <b>None</b>, the entire border will not be applied and will not be serialized.</para>
        /// </remarks>
        public BorderLineStyle LineStyle
        {
            get
            {
                return this._lineStyle;
            }
            set
            {
                // Only a real change reaches SetEnumProperty, which records it under LineStyleID.
                if (value != this._lineStyle)
                    this.SetEnumProperty(this, LineStyleID, ref this._lineStyle, value);
            }
        }
            #endregion // LineStyle
        #endregion //Public

        #region Internal

            #region LineStyleInternal

        internal override LineStyle? LineStyleInternal
        {
            get
            {
                // Converts by numeric cast, so the result is the LineStyle with the same
                // underlying value; it is never null.
                return (LineStyle)this.LineStyle;
            }
        }

            #endregion // LineStyleInternal

            #region FillResolved
        /// <summary>
        /// An explicit fill wins; otherwise the chart's shared empty fill, or a new ChartEmptyFill
        /// when not attached to a chart.
        /// </summary>
        internal ChartFillBase FillResolved
        {
            get
            {
                if (this.Fill != null)
                    return this.Fill;

                WorksheetChart chart = this.Chart;
                if (null == chart)
                    return new ChartEmptyFill();

                return chart.EmptyFill;
            }
        }
            #endregion // FillResolved
        #endregion // Internal
        #endregion //Properties

        #region Methods
            #region ChangeInfos
        private static ChangeInfo CreateChangeInfo<TValue>(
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

        private static ChangeInfo[] CreateChangeInfos()
        {
            // Sized to hold only the IDs this class adds above the base NextID, which is one
            // entry.
            var changeInfos = new ChangeInfo[NextChartBorderID - NextID];

            ChangeInfo.PopulateArray(changeInfos, LineStyleID - NextID, CreateChangeInfo<BorderLineStyle>(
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
