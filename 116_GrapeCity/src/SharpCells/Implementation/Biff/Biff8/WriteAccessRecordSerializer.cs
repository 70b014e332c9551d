/*
 * Reads and writes the workbook's write-access user name. Read takes the length-prefixed string
 * and skips any padding after it; Write emits a fixed 112-byte body, passing the name to
 * Utility.WriteUserName with 109 and true.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	internal class WriteAccessRecordSerializer : RecordSerializer
	{
		public WriteAccessRecordSerializer()
			: base(RecordId.WriteAccess)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader reader = manager.BinaryReader;
			WorkbookContext contx = (WorkbookContext)context;
			short len = reader.ReadInt16();
			// The end is computed before the string is read, so trailing bytes are skipped
			// whatever the string's length.
			long end = reader.BaseStream.Position + len;
			contx.Workbook.WriteAccess = Utility.ReadN2UnicodeString(reader);
			reader.ReadBytes((int)(end - reader.BaseStream.Position));
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookContext contx = (WorkbookContext)context;
			// A null name is written as an empty one.
			string writeAccess = contx.Workbook.WriteAccess ?? "";

			BinaryWriter writer = manager.BinaryWriter;
			writer.Write(Id);
			writer.Write((short)112);
			Utility.WriteUserName(writer, writeAccess, 109, true);
		}
	}
}
