/*
 * Writes an AxesUsed record that always reports one axis group. Reading skips the body by its
 * length after the caller has consumed the record id.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxesUsedProcessor
	{
		public static void WriteItem( BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.AxesUsed ); //sid
			bw.Write( (short) 2 );//length
			int axesCount = 1;
			bw.Write( (short) axesCount );//count of axes used
		}

		public static void ReadItem( BinaryReader br )
		{
			ushort length = br.ReadUInt16();
			br.ReadBytes( (int) length );
		}
	}
}
