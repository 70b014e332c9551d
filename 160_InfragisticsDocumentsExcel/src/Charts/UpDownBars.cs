/*
 * Holds the gap width shared by a chart's up and down bars and hands out the two UpDownBar objects
 * that format each kind. The bars are created on first access with this object as their owner, so
 * an untouched bar never exists. Only GapWidth is settable here, and its changes are recorded
 * through a single change info.
 */
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Formatting options for the bars between series lines on a line chart.
    /// </summary>
    public class UpDownBars : ChartObject
    {
        #region Constants

        /// <summary>
        /// Used as the starting value of _gapWidth.
        /// </summary>
        internal const int DefaultGapWidth = 150;
        #endregion // Constants

        #region Member vars

        UpDownBar _upBar;
        UpDownBar _downBar;

        int _gapWidth = DefaultGapWidth;
        #endregion // Member vars

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="Charts.UpDownBars"/>
        /// </summary>
        public UpDownBars()
            : base(null)
        {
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

        #region DownBar

        /// <summary>
        /// Gets a <see cref="Charts.UpDownBar"/> object that represents the 
        /// formatting of the down bars.
        /// </summary>
        public UpDownBar DownBar
        {
            get
            {
                // Created on first read with the Down type, which gives it a black starting fill.
                // Later reads return the same instance.
                if (_downBar == null)
                    _downBar = new UpDownBar(this, UpDownBarType.Down);

                return _downBar;
            }
        }
        #endregion // DownBar

        #region GapWidth

        /// <summary>
        /// Gets/sets and int between 0 and 500 to represent the gap between bars.
        /// </summary>
        public int GapWidth
        {
            get { return _gapWidth; }
            set
            {
                // Equal values are ignored. Any other int is passed to SetProperty without a range
                // check here.
                if (value != _gapWidth)
                    this.SetProperty(this, GapWidthID, ref _gapWidth, value, null);
            }
        }
        #endregion // GapWidth

        #region UpBar

        /// <summary>
        /// Gets a <see cref="Charts.UpDownBar"/> object that represents the 
        /// formatting of the up bars.
        /// </summary>
        public UpDownBar UpBar
        {
            get
            {
                // Created on first read with the Up type, which gives it a white starting fill.
                // Later reads return the same instance.
                if (_upBar == null)
                    _upBar = new UpDownBar(this, UpDownBarType.Up);

                return _upBar;
            }
        }

        #endregion // UpBar

        #endregion // Properties

        #region ChangeInfos

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            System.Func<UpDownBars, TValue> getter,
            System.Action<UpDownBars, TValue> setter,
            System.Action<UpDownBars, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            // These entries are not transactional, because false is passed in the transactional
            // position.
            return new ChangeInfo<UpDownBars, TValue>(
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
            // The array holds one slot, for GapWidthID. UpBar and DownBar are get-only, so they
            // have no entries.
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, GapWidthID, CreateChangeInfo("GapWidth", ExcelChangeAction.ChartModify, (d) => d.GapWidth, (d, v) => d.GapWidth = v));

            return infos;
        }

        #endregion // CreateChangeInfos

        /// <summary>
        /// The table is built once per type and shared by all instances through GetChangeInfo.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion ChangeInfos

        #region Constants

        #region GapWidthID

        internal const int GapWidthID = 0;
        #endregion // GapWidthID

        #region NextID

        internal const int NextID = GapWidthID + 1;
        #endregion // NextID

        #endregion // Constants
    }
}
