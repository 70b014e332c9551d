using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// A base class for <see cref="ChartsheetDisplayOptions"/> and <see cref="CustomViewChartDisplayOptions"/>
    /// </summary>
    public abstract class ChartsheetDisplayOptionsBase : DisplayOptionsBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance with the specified owner.
        /// </summary>
        internal ChartsheetDisplayOptionsBase(Chartsheet chartsheet)
            : base(chartsheet)
        {
        }
        #endregion //Constructor

        #region Const/Fields
        /// <summary>
        /// The default must match the value restored in ResetCore.
        /// </summary>
        private int _magnification=100;
        private bool _sizeWithWindow=true;

        // IDs
        const int SizeWithWindowID = 0,
            MagnificationID = 1,
            NextID = 2;
        #endregion // Const/Fields

        #region Properties

        /// <summary>
        /// Gets or sets the magnification of the chart. Valid values are between 10 and 400.     
        /// </summary>
        /// <value>An integer specifying the magnification level. The default value is 100.</value>
        /// <seealso cref="ChartsheetDisplayOptionsBase"/>
        public int Magnification
        {
            get { return _magnification; }
            set
            {
                if (_magnification != value)
                {
                    // Checked only when the value changes, so assigning the current value never
                    // throws. Both 10 and 400 are accepted.
                    if (value < 10 || 400 < value)
                    {
                        throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_MagnificationLevel"));
                    }

                    // Passes false for initializing because display options do not go through the
                    // chart's initializing state.
                    _ChangeInfos[MagnificationID].UpdateField(this, ref _magnification, value, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the size of the chart view would be sized with the size of the window.
        /// </summary>
        /// <value>A boolean value indicating whether the size of the chart view would be sized with the size of the window.</value>
        /// <seealso cref="ChartsheetDisplayOptionsBase"/>
        public bool SizeWithWindow
        {
            get { return _sizeWithWindow; }
            set
            {
                if (_sizeWithWindow != value)
                {
                    _ChangeInfos[SizeWithWindowID].UpdateField(this, ref _sizeWithWindow, value, false);
                }
            }
        }
        #endregion //Properties

        #region Methods

        #region InitializeFrom
        /// <summary>
        /// Copies the fields directly, bypassing the setters, so no change info or range check
        /// runs. A source of a different type copies only the base options.
        /// </summary>
        internal override void InitializeFrom(DisplayOptionsBase displayOptionsInternal)
        {
            ChartsheetDisplayOptionsBase displayOptions = displayOptionsInternal as ChartsheetDisplayOptionsBase;
            if (displayOptions != null)
            {
                _sizeWithWindow = displayOptions.SizeWithWindow;
                _magnification = displayOptions.Magnification;
            }
            base.InitializeFrom(displayOptionsInternal);
        }
        #endregion //InitializeFrom

        #region ResetCore
        /// <summary>
        /// Reset all the properties to the default values
        /// </summary>
        protected override void ResetCore()
        {
            // Writes the fields directly, so a reset records no change and raises no
            // notifications.
            this._magnification = 100;
            this._sizeWithWindow = true;

            base.ResetCore();
        }
        #endregion //ResetCore

        #region CreateChangeInfo/CreateChangeInfos

        /// <summary>
        /// Display option changes default to not undoable and need no worksheet permission, unlike
        /// chart formatting properties.
        /// </summary>
        static ChangeInfo CreateChangeInfo<TValue>(string name, Func<ChartsheetDisplayOptionsBase, TValue> getter, Action<ChartsheetDisplayOptionsBase, TValue> setter, Action<ChartsheetDisplayOptionsBase, TValue> setterCore = null, bool isUndoable = false, WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
        {
            return new ChangeInfo<ChartsheetDisplayOptionsBase, TValue>(name, ExcelChangeAction.DisplayOptions, getter, setter, setterCore, isUndoable, permissionsRequired: permissionsRequired);
        }

        static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, SizeWithWindowID, CreateChangeInfo("SizeWithWindow", (d) => { return d.SizeWithWindow; }, (d, v) => { d.SizeWithWindow = v; }));
            ChangeInfo.PopulateArray(changeInfos, MagnificationID, CreateChangeInfo("Magnification", (d) => { return d.Magnification; }, (d, v) => { d.Magnification = v; }));

            return changeInfos;
        }
        #endregion //CreateChangeInfo/CreateChangeInfos 

        #endregion //Methods

        #region Const/Static Variables
        /// <summary>
        /// Kept after the other statics; this only works because CreateChangeInfos reads nothing
        /// but constants.
        /// </summary>
        static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();
        #endregion //Const/Static Variables
    }
}
