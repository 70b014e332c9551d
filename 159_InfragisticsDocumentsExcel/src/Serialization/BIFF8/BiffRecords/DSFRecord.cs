namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	#region DSFRecord Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DSFRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods
		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			// The single 16-bit field is consumed and ignored.
			loadManager.CurrentRecordStream.ReadUInt16();
		}
		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			// Always zero; the loader never uses this value.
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
			get { return BIFF8RecordType.DSF; }
		}
		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // DSFRecord Class
}
