namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{

	using System;

	#region DXFRecord Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DXFRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Reads the FRT parts and save the data so the DXF can be running once
		/// we know that all the fonts are already loaded.
		/// </summary>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			// FRT parts
			loadManager.CurrentRecordStream.ReadFrtHeader();

			// Font data may not be loaded yet, so the parsed properties are kept and applied later
			// by LoadHelper.
			DXFRecordInfo info = new DXFRecordInfo();

			ushort bits = loadManager.CurrentRecordStream.ReadUInt16();
			info.fUIFill = Utilities.TestBit( bits, 0 );
			bool fUIFont = Utilities.TestBit( bits, 1 );

			// The font flag and upper bits are read but not used.
			uint unused = Utilities.GetBits( bits, 3, 15 );

			info.props = loadManager.CurrentRecordStream.ReadXFProps();

			loadManager.DeferredDXFRecords.Add( info );
		}

		/// <summary>
		/// Fills a destination style format with the information of the source style format.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		/// <param name="info">The info for this record.</param>
		public static void LoadHelper(WorkbookLoadManagerExcel2003 loadManager, DXFRecordInfo info)
		{
			// Each call appends one differential format, so the order of the deferred list sets
			// each format's index.
			WorksheetCellFormatData newFormat = loadManager.Workbook.CreateNewWorksheetCellFormatInternal( WorksheetCellFormatType.DifferentialFormat );
			Biff8RecordStream.ApplyXFProps( loadManager.Workbook, newFormat, info.fUIFill, info.props );

			loadManager.Dxfs.Add( newFormat );
		}

		/// <summary>
		/// Saves the format properties to the stream.
		/// </summary>
		/// <param name="saveManager">Contains the save settings.</param>
		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			WorksheetCellFormatData cellFormatData = saveManager.ContextStack.Get<WorksheetCellFormatData>();

			if ( cellFormatData == null )
				return;

			saveManager.CurrentRecordStream.WriteFrtHeader();

			// Fill and font flags are always written set, whatever the format holds.
			bool fUIFill = true;

			ushort grbit = 0;
			Utilities.SetBit( ref grbit, fUIFill, 0 );
			Utilities.SetBit( ref grbit, true, 1 );

			saveManager.CurrentRecordStream.Write( grbit );

			saveManager.CurrentRecordStream.WriteXFProps( cellFormatData );
		}

		#endregion // Public Methods

		#endregion // Methods

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.DXF; }
		}
		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // DXFRecord Class

	internal class DXFRecordInfo
	{
		#region Added

		public bool fUIFill;
		public XFProp[] props;

		#endregion // Added
	}
}
