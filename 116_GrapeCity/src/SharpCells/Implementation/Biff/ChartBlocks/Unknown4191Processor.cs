/*
 * Writes a BarShape as a two-byte record and reads it back; ReadItem starts at the length field,
 * so the record id must already be consumed.
 */
using System.Xml.Serialization;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class Unknown4191Processor
	{
		public static void WriteItem(BarShape shape,BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Unknown4191);
			bw.Write((ushort)2);
			bw.Write((ushort)shape);
		}

		public static BarShape ReadItem(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			BarShape byteVal = (BarShape)br.ReadUInt16();
			return byteVal;
		}
	}
}
