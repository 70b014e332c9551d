namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	#region FEAT11Record Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class FEAT11Record : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			Worksheet resolutionWorksheet = loadManager.ContextStack.Get<Worksheet>();

			// Skip this record since there is no worksheet to apply it to.
			if (resolutionWorksheet == null)
				return;

			// Record header
			WorksheetRegion region = loadManager.CurrentRecordStream.ReadFrtHeaderU(resolutionWorksheet);

			// Feature type, reserved byte and a reserved 32-bit field are read and ignored.
			loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadByte();

			loadManager.CurrentRecordStream.ReadUInt32();
			ushort cRef = loadManager.CurrentRecordStream.ReadUInt16();
			
			// The next part is not always formatted this way.
			if ( loadManager.CurrentRecordStream.ReadUInt32() == 0 )
				Debug.Assert( loadManager.CurrentRecordStream.Position + 3 * 4 == loadManager.CurrentRecordStream.Length );
			else
				Debug.Assert( loadManager.CurrentRecordStream.Position + 2 + cRef * 8 == loadManager.CurrentRecordStream.Length );

			loadManager.CurrentRecordStream.ReadUInt16();

			// Read cell ranges
			WorksheetRegion[] references = new WorksheetRegion[cRef];
			for( int i = 0; i < cRef; i++ )
			{
				references[i] = loadManager.CurrentRecordStream.ReadRef8U(resolutionWorksheet);
			}

			// Table logic
			{
				// Create the region
				WorksheetRegion tableRegion = region;
				// With exactly one range it overrides the header region as the table's area.
				if(references.Length == 1)
					tableRegion = references[0];

				// Store the table for use later
				WorksheetTable table = loadManager.CurrentRecordStream.ReadTableFeatureType(resolutionWorksheet, tableRegion);
				// Tables that cannot be read are skipped.
				if(table != null)
					resolutionWorksheet.Tables.InternalAdd( table );
			}
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			WorksheetTable table = saveManager.ContextStack.Get<WorksheetTable>();
			SortedList<int, TableColumnFilterData> data = saveManager.ContextStack.Get<SortedList<int, TableColumnFilterData>>();

			// No table, no record
			if(table == null || data == null)
				return;

			WorksheetRegion region = table.WholeTableRegion;

			// FIrst write the header information
			saveManager.CurrentRecordStream.WriteFrtHeaderU( region );

			// The feature type for a Table is always 5.
			saveManager.CurrentRecordStream.Write((ushort)5);

			saveManager.CurrentRecordStream.WriteByte((byte)0);

			saveManager.CurrentRecordStream.Write(0U);

			saveManager.CurrentRecordStream.Write((ushort)1);

			saveManager.CurrentRecordStream.Write( 0U );
			
			saveManager.CurrentRecordStream.Write((ushort)0);

			// Then write the region for an AutoFilter
			saveManager.CurrentRecordStream.WriteRef8U(region);

			// Write the table specific data
			saveManager.CurrentRecordStream.WriteTableFeatureType(table, data);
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
			get { return BIFF8RecordType.FEAT11; }
		}

		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // FEAT11Record Class
}
