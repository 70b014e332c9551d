/*
 * Reads and writes the sheet's bottom page margin as an 8-byte double payload.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BottomMarginRecordSerializer : RecordSerializer
	{
		public BottomMarginRecordSerializer() : base((RecordId)(short)41)
		{ }

		#region RecordSerializer
		public override void Read(SerializationManager manager, Context context)
		{
			// Discards the length before reading the double.
			manager.BinaryReader.ReadInt16();
			(context as SheetContext).Sheet.PageSetup.BottomMargin =
				manager.BinaryReader.ReadDouble();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)8);
			manager.BinaryWriter.Write((context as SheetContext).Sheet.PageSetup.BottomMargin);
		}
		#endregion
	}
}
