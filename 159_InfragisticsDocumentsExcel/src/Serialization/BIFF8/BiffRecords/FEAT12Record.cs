namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	#region FEAT12Record Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class FEAT12Record : FEAT11Record
	{
		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			// Same layout as the earlier table record; only the record type differs.
			get { return BIFF8RecordType.FEAT12; }
		}
		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // FEAT12Record Class
}
