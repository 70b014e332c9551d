namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DELTARecord : Biff8RecordBase
	{

		#region Constructor
		#endregion // Constructor

		// Instance Members
		#region Properties

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.DELTA;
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
			// The record body is one 8-byte double: the largest change between iterations of an
			// iterative calculation.
			loadManager.Workbook.MaxChangeInIteration = loadManager.CurrentRecordStream.ReadDouble( );
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// Must stay a double so the record length matches what the load side reads.
			saveManager.CurrentRecordStream.Write( saveManager.Workbook.MaxChangeInIteration );
		}

		#endregion
		#endregion
	}
}
