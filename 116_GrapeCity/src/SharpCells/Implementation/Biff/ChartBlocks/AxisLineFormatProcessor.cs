/*
 * Writes and reads the AxisLineFormat record, whose 2-byte id names which line of the axis the
 * following format records describe.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxisLineFormatProcessor
	{
		public static void WriteItem( int id, BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.AxisLineFormat ); //sid
			bw.Write( (short) 2 );//length			
			bw.Write( (short) id );//id			
		}

		public static int ReadItem( BinaryReader br )
		{
			// The caller has read the record id, so this word is the length.
			br.ReadUInt16();//sid
			return br.ReadUInt16();//grbitLnColor
		}
	}
}
