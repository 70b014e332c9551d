/*
 * Writes a fixed AxcExt record for category axes, 16 zero bytes followed by an option word.
 * Reading skips the body by its length.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxcExtProcessor
	{
		static public void WriteItem( Axis axis, BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.AxcExt ); //sid
			bw.Write( (short) 18 );//length
			for( int i = 0; i < 8; i++ )
				bw.Write( (short) 0 );
			bw.Write( (ushort) 0x00EF );//0000 0000 1110 1111
		}

		static public void ReadItem( Axis axis, BinaryReader br )
		{
			ushort length = br.ReadUInt16();
			br.ReadBytes( (int) length );
		}
	}
}
