using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;
using Infragistics.Documents.Excel.Charts.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Object for specifying settings for label objects.
    /// </summary>
    public class ChartLabelBase : ChartTextAreaBase
    {
        #region Constructor
        internal ChartLabelBase(IChartObject owner)
            : base(owner)
        {
        }
        #endregion //Constructor

        #region Private Variables
        /// <summary>
        /// Null means the format is taken from the chart defaults.
        /// </summary>
        private string _numberFormat;
        private bool _numberFormatLinked;

        // IDs
        private const int NumberFormatID = 15,
            NumberFormatLinkedID = 16;
        internal const int NextChartLabelBaseID = 17;
        #endregion //Private Variables

        #region Properties
        #region Public Properties

        #region NumberFormat

        /// <summary>
        /// Gets or sets a nullable string which represents the string of the number format for this label.
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// Setting the string of the number format to null string indicates that chart should get it from defaults. 
        /// </p>
        /// </remarks>
        public string NumberFormat
        {
            get
            {
                return _numberFormat;
            }
            set
            {
                if (value != _numberFormat)
                    this.SetProperty(this, NumberFormatID, ref _numberFormat, value);
            }
        }
        #endregion //NumberFormat

        #region NumberFormatLinked

        /// <summary>
        /// Gets or sets a value indicating whether this label is linked to the one in the source data.
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// True indicates that this label should be linked to the one in the source data otherwise it is false.
        /// </p>
        /// </remarks>
        public bool NumberFormatLinked
        {
            get
            {
                return _numberFormatLinked;
            }
            set
            {
                if (value != _numberFormatLinked)
                    this.SetProperty(this, NumberFormatLinkedID, ref _numberFormatLinked, value);
            }
        }
        #endregion //NumberFormatLinked

        #endregion //Public Properties
        #endregion //Properties

        #region Methods
        #region GetChangeInfo

        internal override ChangeInfo GetChangeInfo(int index)
        {
            // forward the base class indices
            if (index < NumberFormatID)
                return base.GetChangeInfo(index);

            // Maps 15 to index 0 and 16 to index 1. Ids of 17 and above fall outside the array and
            // throw.
            return _ChangeInfos[index - NumberFormatID];
        }
        #endregion //GetChangeInfo

        #region CreateChangeInfo/CreateChangeInfos

        static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<ChartLabelBase, TValue> getter, Action<ChartLabelBase, TValue> setter, Action<ChartLabelBase, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ChartLabelBase, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired: permissionsRequired);
        }

        static ChangeInfo[] CreateChangeInfos()
        {
            int firstId = NumberFormatID;
            // The size is 17 - 15 = 2, one entry for each id in this class.
            ChangeInfo[] changeInfos = new ChangeInfo[NextChartLabelBaseID - firstId];

            ChangeInfo.PopulateArray(changeInfos, NumberFormatID - firstId, CreateChangeInfo("NumberFormat", (ExcelChangeAction)ExcelChangeAction.FormatCell, (d) => { return d.NumberFormat; }, (d, v) => { d.NumberFormat = v; }));
            ChangeInfo.PopulateArray(changeInfos, NumberFormatLinkedID - firstId, CreateChangeInfo("NumberFormatLinked", (ExcelChangeAction)ExcelChangeAction.FormatCell, (d) => { return d.NumberFormatLinked; }, (d, v) => { d.NumberFormatLinked = v; }));

            return changeInfos;
        }
        #endregion //CreateChangeInfo/CreateChangeInfos
        #endregion //Methods

        #region Const/Static Variables
        static readonly ChangeInfo[] _ChangeInfos = ChartLabelBase.CreateChangeInfos();
        #endregion //Const/Static Variables
    }
}
