namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DVALRecord: Biff8RecordBase
	{

		#region Constructor
		#endregion // Constructor

		// Instance Members
		#region Properties

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.DVAL;
			}
		}

		#endregion
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// If there is no worksheet, just skip the record
			if (loadManager.ContextStack.Get<Worksheet>() == null)
				return;
			
			// The header fields are read only to advance the stream; the rule count is not needed
			// because each following DV record adds its own rule.
			loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadInt32();
			loadManager.CurrentRecordStream.ReadInt32();
			loadManager.CurrentRecordStream.ReadInt32();
			loadManager.CurrentRecordStream.ReadInt32();
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			Worksheet worksheet = saveManager.ContextStack.Get<Worksheet>( );

			// No worksheet, no DVAL record
			if ( worksheet == null )
				return;
			
			// No data validations, no DVAL record
			if ( worksheet.HasDataValidationRules == false )
				return;

			// Written only when the sheet has rules; the last field tells readers how many DV
			// records follow.
			saveManager.CurrentRecordStream.Write( (ushort)0 );
			saveManager.CurrentRecordStream.Write( 0 ); // Horizontal Control Position
			saveManager.CurrentRecordStream.Write( 0 ); // Vertical Control Position, 0 means unknown
			// -1 means no validation is currently selected.
			saveManager.CurrentRecordStream.Write( -1 ); // Current Validation Index
			saveManager.CurrentRecordStream.Write( worksheet.DataValidationRules.Count );

		}

		#endregion

		#endregion

	}
}
