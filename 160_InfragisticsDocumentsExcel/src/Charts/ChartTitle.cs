/*
 * Represents a chart or axis title on top of ChartTextAreaBase, adding the Overlay flag,
 * default-font resolution and a serialization check. Overlay changes go through
 * ChartObject.SetProperty with id 15, which GetChangeInfo maps into this class's static
 * change-info table, while lower ids go to the base class. DefaultFontResolved merges the title's
 * own DefaultFont with a lazily built font whose unset values ResolveUltimateDefaults fills in.
 * Axis titles get a smaller default size than chart titles.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;
using Infragistics.Documents.Excel.Charts.Serialization;
using Infragistics.Documents.Shared.Style;
using Infragistics.Documents.Excel.Charts.Serialization.Xlsx;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Object specifies the title of a chart or axis
    /// </summary>
    /// <seealso cref="WorksheetChart.Title"/>
    /// <seealso cref="Axis.Title"/>
    /// <seealso cref="ChartTitle.Overlay"/>
    /// <seealso cref="ChartTitle.Text"/>
    /// <seealso cref="ChartTitle.TextProperties"/>
    /// <seealso cref="ChartTitle.Layout"/>
    public class ChartTitle : ChartTextAreaBase
    {
        #region Private Variables
        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _overlay;
        /// <summary>
        /// Built on the first read of DefaultFontResolved without a change callback, then kept for
        /// later reads.
        /// </summary>
        private WorkbookFontProxy _defaultFontUltimateDefaults;

        // IDs
        private const int OverlayID = 15;
        /// <summary>
        /// Must stay one past the last id of this class, because CreateChangeInfos sizes its array
        /// as NextChartTitleID minus OverlayID, which is 1.
        /// </summary>
        internal const int NextChartTitleID = 16;
        #endregion //Private Variables

        #region Constructor
		/// <summary>
		/// Initializes a new instance with null owner.
		/// </summary>
		public ChartTitle()
            : base( null )
        {
        }
        #endregion //Constructor

        #region Properties

        #region Public Properties

        #region Overlay

        /// <summary>
        /// Gets or sets if the title will overlay the chart.
        /// </summary>
        /// <value>True if the title will overlay the chart</value>
        /// <remarks>
        /// <p class="body">
        /// True indicates that this title overlays the chart.
        /// False indicates that the title is not allowed to overlay the chart, and it should resize the plot to make room.
        /// </p>
        /// </remarks>
        /// <seealso cref="ChartTitle.Text"/>
        /// <seealso cref="ChartTitle.TextProperties"/>
        /// <seealso cref="ChartTitle.Layout"/>
        public bool Overlay
        {
            get { return _overlay; }
            set
            {
                // Equal values are skipped, so no change is recorded and no notification is
                // raised.
                if (value != _overlay)
                    this.SetProperty(this, OverlayID, ref _overlay, value);
            }
        }

        #endregion //Overlay

        #endregion //Public Properties

        #region Protected/Internal Properties

        internal IWorkbookFont DefaultFontResolved
        {
            get
            {
                Workbook workbook = this.Workbook;

                // If neither this title nor the argument has a workbook, GetWorkbookFont returns
                // null. ResolveUltimateDefaults then returns early, and the build is retried on
                // the next read.
                if (_defaultFontUltimateDefaults == null)
                {
                    _defaultFontUltimateDefaults = this.GetWorkbookFont(workbook, false);
                    this.ResolveUltimateDefaults(_defaultFontUltimateDefaults);
                }


                // Passes the title's DefaultFont before the filled-in defaults to
                // Utilities.MergeWorkbookFont.
                return Utilities.MergeWorkbookFont(new[] { this.DefaultFont, _defaultFontUltimateDefaults }, workbook);
            }
        }

        internal bool IsAxisTitle
        {
            // A title whose owner is not an Axis, including one with no owner, counts as a chart
            // title.
            get { return this.Owner is Axis; }
        }
        #endregion //Protected/Internal Properties

        #endregion //Properties

        #region Methods

        #region Internal Methods

        internal void ResolveUltimateDefaults(IWorkbookFont font)
        {
            // Only values still at Default, or a height of zero or less, are filled in. Explicit
            // settings are kept.
            if (font == null)
                return;

            if (font.Bold == ExcelDefaultableBoolean.Default)
                font.Bold = ExcelDefaultableBoolean.False;

            if (font.Italic == ExcelDefaultableBoolean.Default)
                font.Italic = ExcelDefaultableBoolean.False;

            if (font.UnderlineStyle == FontUnderlineStyle.Default)
                font.UnderlineStyle = FontUnderlineStyle.None;

            if (font.Strikeout == ExcelDefaultableBoolean.Default)
                font.Strikeout = ExcelDefaultableBoolean.False;

            if (font.Height <= 0)
            {

                // For example, an axis title gets 9 × 20 = 180 and a chart title gets 14 × 20 =
                // 280.
                int size = this.IsAxisTitle ? 9 : 14;
                font.Height = (int)(20 * size); // the value is multiplied by 20 for usage in xls
            }
        }

        internal bool ShouldSerialize()
        {
            // Axis titles are compared against the Default position and chart titles against
            // TopCenter when the base decides whether anything differs.
            ElementPosition elementPosition = this.IsAxisTitle ? ElementPosition.Default : ElementPosition.TopCenter;
            return this.ShouldSerialize(false, elementPosition);
        }

        #endregion //Internal Methods

        #region Private Methods

        #region GetChangeInfo

        internal override ChangeInfo GetChangeInfo(int index)
        {
            // forward the base class indices
            if (index < OverlayID)
                return base.GetChangeInfo(index);

            // For example, index 15 reads slot 0, the Overlay entry, and index 14 goes to the base
            // class.
            return _ChangeInfos[index - OverlayID];
        }
        #endregion //GetChangeInfo

        #region CreateChangeInfo/CreateChangeInfos

        static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<ChartTitle, TValue> getter, Action<ChartTitle, TValue> setter, Action<ChartTitle, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartTitle, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired: permissionsRequired);
        }

        static ChangeInfo[] CreateChangeInfos()
        {
            int firstId = OverlayID;
            ChangeInfo[] changeInfos = new ChangeInfo[NextChartTitleID - firstId];

            // Uses the FormatCell action and, through the defaults, is undoable and needs
            // FormatCells permission.
            ChangeInfo.PopulateArray(changeInfos, OverlayID - firstId, CreateChangeInfo("Overlay", (ExcelChangeAction)ExcelChangeAction.FormatCell, (d) => { return d.Overlay; }, (d, v) => { d.Overlay = v; }));

            return changeInfos;
        }
        #endregion //CreateChangeInfo/CreateChangeInfos

        #endregion //Private Methods

        #endregion //Methods
        #region Const/Static Variables
        static ChartTitle()
        {
            // Builds the table once, before the first use of the class.
            _ChangeInfos = ChartTitle.CreateChangeInfos();
        }

        static readonly ChangeInfo[] _ChangeInfos;
        #endregion //Const/Static Variables
    }
}
