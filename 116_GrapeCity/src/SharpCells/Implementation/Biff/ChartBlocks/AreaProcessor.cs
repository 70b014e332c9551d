/*
 * Writes and reads the Area chart-group record, a single option word whose bits mark stacked (1),
 * percent-stacked (2) and shadow (4).
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AreaProcessor
	{
		public static void WriteItem( ChartData chart, BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.Area ); //sid
			bw.Write( (ushort) 2 );//length
			int options = 0;
			int tempAreaStacked = 0;
			if( chart.ChartType == ChartType.Area3DStacked ||
				chart.ChartType == ChartType.Area3DStacked100 ||
				chart.ChartType == ChartType.AreaStacked ||
				chart.ChartType == ChartType.AreaStacked100 )
			{
				tempAreaStacked = 1;
			}
			int areaPercent = 0;
			if( chart.ChartType == ChartType.Area3DStacked100 ||
				chart.ChartType == ChartType.AreaStacked100 )
			{
				areaPercent = 2;
			}
			int shadow = 4;
			if( (bool)chart.SeriesCollection( 0 ).Shadow == false )
				shadow = 0;

			// For example, AreaStacked100 with a shadowed first series gives 4 | 2 | 1 = 7, and a
			// plain Area without shadow gives 0.
			options = shadow | areaPercent | tempAreaStacked;
			bw.Write( (short)options );
		}
		public static void ReadItem( ChartData chart, BinaryReader br )
		{
			// The caller has consumed the record id, so this word is the length.
			br.ReadInt16();//sid
			ushort options = br.ReadUInt16();
			bool stacked = ( options& 1 ) != 0;
			bool percent = ( options & 2 ) != 0;
			bool shadow = ( options & 4 ) != 0;
			// Only 2D area types result here. Shadow can only be switched on, never cleared.
			if( stacked )
			{
				if( percent )
					chart.ChartType = ChartType.AreaStacked100;
				else
					chart.ChartType = ChartType.AreaStacked;
			}
			else
				chart.ChartType = ChartType.Area;
			if( shadow == true )
			{
				chart.SeriesCollection( 0 ).Shadow = true;
			}
		}
		
	}
}
