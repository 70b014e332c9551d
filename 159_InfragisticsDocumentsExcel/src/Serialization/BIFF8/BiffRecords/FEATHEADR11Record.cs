namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{

	using System;

	#region FEATHEADR11Record Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class FEATHEADR11Record : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			loadManager.CurrentRecordStream.ReadFrtHeader();
			loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadByte();

			loadManager.CurrentRecordStream.ReadUInt32();
			loadManager.CurrentRecordStream.ReadUInt32();

			// The next-table ID is kept so new tables do not reuse IDs from the file.
			uint nextTableId = loadManager.CurrentRecordStream.ReadUInt32();
			loadManager.Workbook.NextTableId = nextTableId;

			loadManager.CurrentRecordStream.ReadUInt16();
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			saveManager.CurrentRecordStream.WriteFrtHeader();

			// Feature type 5 for tables, matching what each table record writes.
			saveManager.CurrentRecordStream.Write((ushort)5);
			saveManager.CurrentRecordStream.WriteByte((byte)1);

			saveManager.CurrentRecordStream.Write( uint.MaxValue );
			saveManager.CurrentRecordStream.Write( uint.MaxValue );

			// ID for the next table.
			saveManager.CurrentRecordStream.Write(saveManager.Workbook.NextTableId);

			// This always has to be written 0.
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
			get { return BIFF8RecordType.FEATHEADR11; }
		}
		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // FEATHEADR11Record Class
}
