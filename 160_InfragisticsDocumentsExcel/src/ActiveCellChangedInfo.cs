namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Helper object that holds the active cell of the selected worksheet of a workbook
    /// </summary>
    internal class ActiveCellChangedInfo
    {
        #region Member Variables

        private readonly Workbook _workbook;

        #endregion // Menber Variables

        #region Constructor

        /// <summary>
        /// Calls Update at once, so the object is filled in as soon as it is built.
        /// </summary>
        internal ActiveCellChangedInfo(Workbook workbook)
        {
            this._workbook = workbook;

            this.Update();
        }

        #endregion // Constructor

        #region Methods

        #region Public Methods

        #region Update

        /// <summary>
        /// An internal method that will update the current info object - this will be called when the Workbooks'
        /// selected sheet changes
        /// </summary>
        internal void Update()
        {
            Worksheet workSheet = this._workbook.WindowOptions.SelectedWorksheet;

            this.Worksheet = workSheet;

            // With no selected worksheet, including a selected sheet that is not a worksheet, both
            // indexes fall back to 0.
            if (workSheet == null)
            {
                this.RowIndex = this.ColumnIndex = 0;
            }
            else
            {
                // Uses the selection of the active pane only; when that pane has no selection the
                // indexes become 0.
                WorksheetPaneSelection paneSelection = 
                    workSheet.DisplayOptions.Selection.GetSelection(workSheet.DisplayOptions.ActivePane);

                this.RowIndex = paneSelection != null ? paneSelection.ActiveCell.RowIndex : 0;
                this.ColumnIndex = paneSelection != null ? paneSelection.ActiveCell.ColumnIndex : 0;
            }
        }

        #endregion // Update

        #endregion // Public Methods

        #endregion // Methods

        #region Properties

        public Worksheet Worksheet
        {
            get;
            private set;
        }

        #region RowIndex

        public int RowIndex
        {
            get;
            private set;
        }

        #endregion // RowIndex

        #region ColumnIndex

        public int ColumnIndex
        {
            get;
            private set;
        }

        #endregion // ColumnIndex
        
        #endregion // Properties
    }
}
