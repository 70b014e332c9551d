namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
    using System;

    #region DEFCOLWIDTHRecord Class

    /// <summary>
    /// Defines a record in a biff8 file.
    /// </summary>
    internal class DEFCOLWIDTHRecord : Biff8RecordBase
    {
        #region Methods

        #region Public Methods

        /// <summary>
        /// Loads the record into the specified workbook's load manager.
        /// </summary>
        /// <param name="loadManager">The load manager.</param>
        public override void Load(WorkbookLoadManagerExcel2003 loadManager)
        {
            // Skipped when no worksheet is on the context stack, so a stray record outside a sheet
            // changes nothing.
            Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>();
            if (worksheet == null)
                return;

            ushort v = loadManager.CurrentRecordStream.ReadUInt16();
            // The stored value is whole characters with padding excluded; the flag below marks the
            // width as read from the file rather than defaulted.
            worksheet.SetDefaultColumnWidth( v, WorksheetColumnWidthUnit.CharacterPaddingExcluded, true, false );
            worksheet.hasExplicitlyLoadedDefaultColumnWidth = true;
        }
        /// <summary>
        /// Saves the record into the workbook's save manager.
        /// </summary>
        /// <param name="saveManager">The workbook's save manager.</param>
        public override void Save(WorkbookSaveManagerExcel2003 saveManager)
        {
            Worksheet worksheet = saveManager.ContextStack.Get<Worksheet>();
            if (worksheet == null)
                return;

            // Truncated, not rounded, because the record holds only a whole number of characters:
            // a width of 8.9 is saved as 8.
            int defaultColumnWidthInChars = (int)MathUtilities.Truncate( worksheet.GetDefaultColumnWidth( WorksheetColumnWidthUnit.CharacterPaddingExcluded ) );
            // A width above 65535 characters would wrap when cast to ushort.
            saveManager.CurrentRecordStream.Write( (ushort)defaultColumnWidthInChars );
        }
        #endregion Public Methods

        #endregion Methods

        #region Properties

        #region Public Properties

        /// <summary>
        /// Gets the type of this record.
        /// </summary>
        public override BIFF8RecordType Type
        {
            get { return BIFF8RecordType.DEFCOLWIDTH; }
        }
        #endregion Public Properties

        #endregion Properties
    }

    #endregion DEFCOLWIDTHRecord Class
}
