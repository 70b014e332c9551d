
/*
 * Reads and writes a sheet's left page margin as a record whose payload is one 8-byte double kept
 * in the page setup.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class LeftMarginRecordSerializer:RecordSerializer
	{
		public LeftMarginRecordSerializer() :base(RecordId.LeftMargin)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			// Skips the 16-bit record length; the payload is taken to be exactly the double that
			// follows.
			manager.BinaryReader.ReadInt16();
			((SheetContext)context).Sheet.PageSetup.LeftMargin=manager.BinaryReader.ReadDouble();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)RecordSizes.LeftMargin);
			manager.BinaryWriter.Write(((SheetContext)context).Sheet.PageSetup.LeftMargin);
		}
	}
}
