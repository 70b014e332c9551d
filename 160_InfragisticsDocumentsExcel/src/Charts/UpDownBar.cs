/*
 * Holds the border and fill formatting for one kind of up/down bar, up or down, fixed when the bar
 * is created. The constructor gives each kind a starting solid fill of its own. The Border and
 * Fill setters attach the new object to this bar, detach the old one and record the change through
 * change infos indexed by BorderID and FillID. FillResolved supplies a fill when none is set,
 * taken from the chart or from a theme color.
 */
using Infragistics.Documents.Excel.Serialization;
using System.Drawing;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Formatting options for up and down bars.
    /// </summary>
    public class UpDownBar : ChartObject
    {
        #region Constants

        internal const int DefaultPeriod = 2;
        #endregion // Constants

        #region Member variables

        /// <summary>
        /// Set only by the constructor; BarType exposes it read-only.
        /// </summary>
        UpDownBarType _barType;

        ChartBorder _border;
        ChartFillBase _fill;
        #endregion // Member variables

        #region Constructor
        internal UpDownBar(UpDownBars owner, UpDownBarType barType)
            : base(owner)
        {
            this._barType = barType;

            // Up bars are lighter than down bars.
            WorkbookColorInfo fillColor = null;
            // Up bars start with a white fill and down bars with a black fill built with extra
            // color arguments. Any other type leaves the color null.
            switch (_barType)
            {
                case UpDownBarType.Up:
                    fillColor = new WorkbookColorInfo(Color.FromArgb(255, 255, 255, 255));
                    break;

                case UpDownBarType.Down:
                    fillColor = new WorkbookColorInfo(Color.FromArgb(255, 0, 0, 0), null, null, false, true);
                    break;
            }

            // Because a fill is always set here, FillResolved uses its fallback only after Fill
            // has been set to null.
            _fill = new ChartSolidFill(fillColor);
        }
        #endregion // Constructor

        #region Base class overrides

        #region GetChangeInfo
        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }
        #endregion // GetChangeInfo

        #endregion // Base class overrides

        #region Properties

        #region BarType

        /// <summary>
        /// Gets the bar type associated with this instance.
        /// </summary>
        public UpDownBarType BarType { get { return _barType; } }

        #endregion // BarType

        #region Border

        /// <summary>
        /// Gets/sets the <see cref="ChartBorder"/> to be used for painting the edges of the bar.
        /// </summary>
        public ChartBorder Border
        {
            get { return _border; }
            set
            {
                if (value != _border)
                {
                    if (value != null)
                    {
                        // The new border must belong to the same owner and is attached to this bar
                        // before the old one is released and the change is recorded.
                        VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    // The replaced border is detached by initializing it with null, so it no
                    // longer refers to this bar.
                    if (_border != null)
                        _border.Initialize(null);

                    this.SetProperty(this, BorderID, ref _border, value, null);
                }
            }
        }
        #endregion // Border

        #region Fill

        /// <summary>
        /// Gets/sets the fill for the bar.
        /// </summary>
        /// <seealso cref="ChartShapePropertiesBase.Fill"/>
        public ChartFillBase Fill
        {
            get { return _fill; }
            set
            {
                if (value != _fill)
                {
                    if (value != null)
                    {
                        // The same attach, detach and record order as Border applies, with the
                        // change recorded under FillID.
                        VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (_fill != null)
                        _fill.Initialize(null);

                    this.SetProperty(this, FillID, ref _fill, value, null);
                }
            }
        }

        internal ChartFillBase FillResolved
        {
            get
            {
                if (_fill != null)
                    return _fill;

                WorksheetChart chart = this.Chart;
                if (chart != null)
                {
                    // When a chart is available, up bars fall back to its Light1 solid fill and
                    // down bars to its Dark1 solid fill.
                    if (this.BarType == UpDownBarType.Up)
                        return chart.SolidFill_Light1;

                    return chart.SolidFill_Dark1;
                }

                WorkbookThemeColorType lineColorType = this.BarType == UpDownBarType.Up
                    ? WorkbookThemeColorType.Light1
                    : WorkbookThemeColorType.Dark1;

                // Without a chart, a new solid fill using the Light1 or Dark1 theme color is
                // created on each call.
                return new ChartSolidFill(new WorkbookColorInfo(lineColorType));
            }
        }
        #endregion // Fill

        #endregion // Properties

        #region ChangeInfos

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            System.Func<UpDownBar, TValue> getter,
            System.Action<UpDownBar, TValue> setter,
            System.Action<UpDownBar, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            // These entries are not transactional, because false is passed in the transactional
            // position.
            return new ChangeInfo<UpDownBar, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired,
                false,
                null,
                null);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            // NextID equals the number of settable properties, so this array has one slot each for
            // Border and Fill.
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, BorderID, CreateChangeInfo("Border", ExcelChangeAction.ChartModify, (d) => d.Border, (d, v) => d.Border = v));
            ChangeInfo.PopulateArray(infos, FillID, CreateChangeInfo("Fill", ExcelChangeAction.ChartModify, (d) => d.Fill, (d, v) => d.Fill = v));

            return infos;
        }

        #endregion

        /// <summary>
        /// This is a static field initializer. It uses only constants, so their declaration below
        /// it does not affect when it runs.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion ChangeInfos

        #region Constants

        #region BorderID

        internal const int BorderID = 0;
        #endregion // BorderID

        #region FillID

        internal const int FillID = BorderID + 1;
        #endregion // FillID

        #region NextID

        internal const int NextID = FillID + 1;
        #endregion // NextID

        #endregion // Constants
    }
}
