/*
 * Writes the sheet-directory entry for the sheet at the context's index: a stream-offset
 * placeholder, a visibility byte, a type byte and the sheet's CodeName.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BoundSheetRecordSerializer : RecordSerializer
	{
		public BoundSheetRecordSerializer() : base((RecordId)(short)133)
		{ }

		#region RecordSerializer

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookIndexedItemContext c = (WorkbookIndexedItemContext)context;
			SheetData sheet = c.Workbook.Sheets[c.Index];

			manager.BinaryWriter.Write(Id);
			// The declared length is 7 plus the character count of CodeName.
			manager.BinaryWriter.Write((short)(7 + sheet.CodeName.Length));

			// Stores the stream offset of the four-byte zero that follows, keyed by sheet index,
			// in BoundSheetPositions.
			c.BoundSheetPositions.Add(c.Index, manager.BinaryWriter.BaseStream.Position);
			manager.BinaryWriter.Write((int)0);

			byte type = 0;
			switch (sheet.Type)
			{
				case SheetType.Worksheet:
					type = 0;
					break;
				case SheetType.Excel4MacroSheet:
					// XOR on the initial 0 yields 1. Sheet types other than the two listed keep 0,
					// the same value as a worksheet.
					type ^= 1;
					break;
				default:
					break;
			}

			// SheetVisible maps to 0, SheetHidden to 1 and SheetVeryHidden to 2. Any other value
			// stays 0.
			byte visibility = 0;
			switch (sheet.Visible)
			{
				case SheetVisibility.SheetVisible:
					break;
				case SheetVisibility.SheetHidden:
					visibility = 1;
					break;
				case SheetVisibility.SheetVeryHidden:
					visibility = 2;
					break;
			}
			manager.BinaryWriter.Write(visibility);
			manager.BinaryWriter.Write(type);

			Utility.WriteN1UnicodeString(manager.BinaryWriter, sheet.CodeName);
		}
		#endregion
	}
}
