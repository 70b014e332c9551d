/*
 * Copies the sheet's top page margin to and from a record holding an 8-byte double; the context
 * must be a SheetContext.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class TopMarginRecordSerializer : RecordSerializer
	{
		public TopMarginRecordSerializer() : base(RecordId.TopMargin)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			// Skips the length field, which Write sets to 8.
			manager.BinaryReader.ReadInt16();
			((SheetContext)context).Sheet.PageSetup.TopMargin = manager.BinaryReader.ReadDouble();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)8);
			manager.BinaryWriter.Write(((SheetContext)context).Sheet.PageSetup.TopMargin);
		}
	}
}
