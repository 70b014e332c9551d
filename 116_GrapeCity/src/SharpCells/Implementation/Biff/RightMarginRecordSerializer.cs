

/*
 * Reads and writes the sheet's right page margin as a record whose payload is one 8-byte double
 * held in the page setup.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RightMarginRecordSerializer:RecordSerializer
	{
		public RightMarginRecordSerializer() :base(RecordId.RightMargin)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			// Skips the length; the double is read directly after it.
			manager.BinaryReader.ReadInt16();
			((SheetContext)context).Sheet.PageSetup.RightMargin=manager.BinaryReader.ReadDouble();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)RecordSizes.RightMargin);
			manager.BinaryWriter.Write(((SheetContext)context).Sheet.PageSetup.RightMargin);
		}
	}
}
