
/*
 * Writes a fixed selection record with a constant payload, ignoring the context; reading uses the
 * base behaviour of skipping the record.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class SelectionRecordSerializer:RecordSerializer
	{
		public SelectionRecordSerializer():base(RecordId.Selection)
		{}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer=manager.BinaryWriter; 
			writer.Write(Id);
			// 15 bytes: one byte, six shorts and two bytes, as written below.
			writer.Write((short)15);
			writer.Write((byte)3);
			writer.Write((short)0);
			writer.Write((short)0);
			writer.Write((short)0);
			writer.Write((short)1);
			writer.Write((short)0);
			writer.Write((short)0);
			writer.Write((byte)0);
			writer.Write((byte)0);
		}
	}
}
