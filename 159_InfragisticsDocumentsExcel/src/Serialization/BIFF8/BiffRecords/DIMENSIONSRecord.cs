namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	#region DIMENSIONSRecord Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DIMENSIONSRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			// The used range is read and discarded; on load it is derived from the cells
			// themselves.
			loadManager.CurrentRecordStream.ReadUInt32();
			// Each of the five reads must still happen so the stream stays aligned for the
			// record's full length.
			loadManager.CurrentRecordStream.ReadUInt32();
			loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadUInt16();
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			Worksheet currentWorksheet = saveManager.ContextStack.Get<Worksheet>();
			if (currentWorksheet == null)
				return;

			WorksheetSerializationCache cache = saveManager.GetSerializationCache(currentWorksheet);

			// Rows are 32-bit and columns 16-bit; the "undefined tail" values are one past the
			// last used row or column, not inclusive.
			saveManager.CurrentRecordStream.Write(cache.FirstRow);
			saveManager.CurrentRecordStream.Write(cache.FirstRowInUndefinedTail);
			saveManager.CurrentRecordStream.Write(cache.FirstColumn);
			saveManager.CurrentRecordStream.Write(cache.FirstColumnInUndefinedTail);
			// Trailing reserved field, always written as zero.
			saveManager.CurrentRecordStream.Write((ushort)0);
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
			get { return BIFF8RecordType.DIMENSIONS; }
		}
		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // DIMENSIONSRecord Class
}
