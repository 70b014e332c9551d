/*
 * Writes a write-protection record with an empty body, and only when the workbook's write-protect
 * password hash is nonzero; a zero hash writes nothing.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	internal class WriteProtectionRecordSerializer : RecordSerializer
	{
		public WriteProtectionRecordSerializer()
			: base(RecordId.WriteProt)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookContext contx = (WorkbookContext)context;
			if (contx.Workbook.WriteProtectPasswordHash == 0)
				return;

			BinaryWriter writer = manager.BinaryWriter;
			writer.Write(Id);
			writer.Write((ushort)0);
		}
	}
}
