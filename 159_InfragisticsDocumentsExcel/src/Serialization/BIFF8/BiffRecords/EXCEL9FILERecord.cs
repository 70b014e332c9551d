namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class EXCEL9FILERecord : Biff8RecordBase
	{

		#region Constructor
		#endregion // Constructor

		// Instance Members
		#region Properties

		public override BIFF8RecordType Type
		{
			get
			{
				// The record has no body; its presence alone is meaningful.
				return BIFF8RecordType.EXCEL9FILE;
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
			// Empty record
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// Empty record
		}

		#endregion
		#endregion
	}
}
