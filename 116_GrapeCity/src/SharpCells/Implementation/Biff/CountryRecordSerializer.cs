/*
 * Writes a four-byte record of two constant words that does not depend on the workbook.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class CountryRecordSerializer : RecordSerializer
	{
		public CountryRecordSerializer() : base((RecordId)(short)140){}

		#region RecordSerializer

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)4);
			// Both values are fixed and the context is ignored.
			bw.Write((short)0x0001);
			bw.Write((short)0x0001);
		}

		#endregion

	}
}
