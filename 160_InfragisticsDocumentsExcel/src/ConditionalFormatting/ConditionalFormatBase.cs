using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// An abstract class that defines the common supertype to all Condition classes that specify formatting.
    /// </summary>
    public abstract class ConditionalFormatBase : ConditionBase, IWorksheetCellFormatProxyOwner
    {
        #region Member Variables

        private ConditionalFormatOwnedFormatProxy _cellFormatProxy;
        private WorksheetCellFormatData _cellFormatData;
        private double _cachedValue = double.NaN;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ConditionalFormatBase class.
        /// </summary>
        protected ConditionalFormatBase()
        {
        }

        internal ConditionalFormatBase(IList<WorksheetRegion> regions, FormatConditionType conditionType)
            : base(regions, conditionType)
        {
        }

        #endregion // Constructor

        #region Base Class Overrides

        #region OnCellInRegionChanged

        /// <summary>
        /// The base is not called here; this only marks the cached value dirty so it is recomputed
        /// on the next evaluation.
        /// </summary>
        internal override void OnCellInRegionChanged()
        {
            this.DirtyCachedValues();
        }

        #endregion // OnCellInRegionChanged

        #region OnRemoved

        internal override void OnRemoved()
        {
            base.OnRemoved();
            this.DirtyCachedValues();
        }

        #endregion // OnRemoved

        #endregion // Base Class Overrides

        #region Properties

        #region CellFormat

        /// <summary>
        /// Gets an object that defines the formatting to apply to cells that match this condition.
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// The format specified by the properties of this object will only be applied to a cell
        /// that matches the criteria and settings of this condition if those settings are not specified elsewhere. Note the following:
        /// <list type="bullet">
        /// <item>If the ConditionalFormattingIconSetCondition of some other conditional format specifies an icon for a cell
        /// that also matches the criteria of this condition, the icon will be displayed regardless of the settings on this format.</item>
        /// <item>If the ConditionalFormattingDataBarCondition of some other conditional format specifies a data bar for a cell
        /// that also matches the criteria of this condition, the data bar will be displayed regardless of the settings on this format.</item>
        /// <item>If some other conditional formatting specifies an interior color for a cell
        /// that also meeets the criteria for this condition, the color specified by this format will only be applied if the value of
        /// the OverlayColorWithExisting property is true.</item>
        /// </list>
        /// </p>
        /// </remarks>
        public IWorksheetCellFormat CellFormat
        {
            get
            {
                // The proxy is created lazily and only once a workbook exists; before that,
                // CellFormat returns null.
                if (_cellFormatProxy == null)
                {
                    Workbook workbook = this.Workbook;
                    if (workbook != null)
                        _cellFormatProxy = new ConditionalFormatOwnedFormatProxy(workbook.DifferentialCellFormats, this);
                }

                return _cellFormatProxy;
            }
        }

        #endregion // CellFormat

        #region CachedValue

        internal double CachedValue
        {
            get { return _cachedValue; }
            set { _cachedValue = value; }
        }
        #endregion //CachedValue

        #region CellFormatData

        internal WorksheetCellFormatData CellFormatData
        {
            get
            {
                // The format data is created lazily as a differential format; it stays null while
                // there is no workbook, which keeps HasCellFormatData false.
                if (_cellFormatData == null && this.Workbook != null)
                    _cellFormatData = this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.DifferentialFormat);

                return _cellFormatData;
            }
            set { _cellFormatData = value; }
        }

        #endregion // CellFormatData

        #region HasCellFormatData

        internal bool HasCellFormatData
        {
            get { return _cellFormatData != null; }
        }

        #endregion // HasCellFormatData	
        #endregion // Properties

        #region Methods

        #region DirtyCachedValues

        internal override void DirtyCachedValues()
        {
            _cachedValue = double.NaN;
        }

        #endregion // DirtyCachedValues	

        #region InitializeFrom

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            ConditionalFormatBase cfSource = (ConditionalFormatBase)source;
            if (cfSource._cellFormatData != null)
            {
                // The source format data is cloned into this workbook instead of shared, so later
                // edits to either one stay separate.
                _cellFormatData = cfSource._cellFormatData.CloneInternal(this.Workbook, keepSourceFormatting);
            }
        }

        #endregion // InitializeFrom

        #endregion // Methods

        #region IWorksheetCellFormatProxyOwner Members

        WorksheetCellFormatData IWorksheetCellFormatProxyOwner.GetAdjacentFormatForBorderResolution(WorksheetCellFormatProxy sender, CellFormatValue borderValue)
        {
            // Conditional formats do not take part in border resolution with adjacent cells, and
            // format change callbacks are ignored.
            return null;
        }

        void IWorksheetCellFormatProxyOwner.OnCellFormatValueChanged(WorksheetCellFormatProxy sender, CellFormatValue values, CellFormatValueChangedOptions options)
        {
        }

        void IWorksheetCellFormatProxyOwner.OnCellFormatValueChanging(WorksheetCellFormatProxy sender, CellFormatValue values)
        {
        }

        void IWorksheetCellFormatProxyOwner.VerifyFormatOptions(WorksheetCellFormatProxy sender, WorksheetCellFormatOptions formatOptions)
        {
        }

        #endregion
    }
}
