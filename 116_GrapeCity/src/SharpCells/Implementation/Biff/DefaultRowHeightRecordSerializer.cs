/*
 * Writes a four-byte record of two constant words, 0 and 0xff, regardless of the context.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class DefaultRowHeightRecordSerializer : RecordSerializer
	{
		public DefaultRowHeightRecordSerializer() : base((RecordId)(short)549)
		{     
		}

		#region RecordSerializer

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)4);
			// Constant payload, with no workbook data involved.
			bw.Write((short)0);
			bw.Write((short)0xff);
		}

		#endregion

	}
}
