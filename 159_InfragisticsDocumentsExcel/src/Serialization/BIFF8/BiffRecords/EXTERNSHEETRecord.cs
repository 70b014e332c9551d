namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class EXTERNSHEETRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// Each entry is three 16-bit values; the list index is what formulas use to refer to
			// sheets.
			ushort count = loadManager.CurrentRecordStream.ReadUInt16();

			List<WorkbookReferenceBase> workbookReferences = loadManager.WorkbookReferences;
			List<WorksheetReference> worksheetReferences = loadManager.WorksheetReferences;

			for ( int i = 0; i < count; i++ )
			{
				ushort workbookIndex = loadManager.CurrentRecordStream.ReadUInt16();
				short firstWorksheetIndex = loadManager.CurrentRecordStream.ReadInt16();
				short lastWorksheetIndex = loadManager.CurrentRecordStream.ReadInt16();

				// The workbook index refers to references read earlier, so those records must come
				// first.
				WorkbookReferenceBase workbookReference = workbookReferences[ workbookIndex ];
				WorksheetReference reference;

				// Get the worsheet references
				{
					WorksheetReferenceSingle firstReference = workbookReference.GetWorksheetReference( firstWorksheetIndex );

					// Equal first and last indexes give a single-sheet reference; otherwise a
					// range across sheets.
					if ( lastWorksheetIndex == firstWorksheetIndex )
					{
						reference = firstReference;
					}
					else
					{
						WorksheetReferenceSingle lastReference = workbookReference.GetWorksheetReference( lastWorksheetIndex );
						reference = workbookReference.GetMultiSheetReference( firstReference, lastReference );
					}
				}

				// Add the worksheet reference to the worksheet reference array
				worksheetReferences.Add( reference );
			}
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			List<WorksheetReference> worksheetReferences = saveManager.WorksheetReferences;
			List<WorkbookReferenceBase> workbookReferences = saveManager.WorkbookReferences;

			saveManager.CurrentRecordStream.Write( (ushort)worksheetReferences.Count );

			for (int i = 0; i < worksheetReferences.Count; i++)
			{
				WorksheetReference worksheetReference = worksheetReferences[i];
				// Every sheet reference's workbook must be in the workbook list, or IndexOf
				// returns -1 and writes 65535.
				int workbookReferenceIndex = workbookReferences.IndexOf( worksheetReference.WorkbookReference );
				saveManager.CurrentRecordStream.Write( (ushort)workbookReferenceIndex );
				saveManager.CurrentRecordStream.Write( (short)worksheetReference.FirstWorksheetIndex );
				saveManager.CurrentRecordStream.Write( (short)worksheetReference.LastWorksheetIndex );
			}
		}
		#endregion // Public Methods

		#endregion Methods

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.EXTERNSHEET; }
		}

		#endregion Public Properties

		#endregion Properties
	}
}
