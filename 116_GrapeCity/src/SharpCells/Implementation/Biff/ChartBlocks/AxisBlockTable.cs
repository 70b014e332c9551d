/*
 * Writes every axis of the collection in index order as an axis block, and reads consecutive axis
 * blocks back into the chart.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxisBlockTable
	{
		static public void Write( Axes axes, BinaryWriter bw )
		{
			for (int i = 0; i < axes.Count; i++)
			{
				WriteRow( axes[i], i, bw);
			}
		}

		static private void WriteRow( Axis axis, int index, BinaryWriter bw )
		{
			AxisBlock.Write( axis, bw );
		}


		public static void Read( ChartData chart, BinaryReader br )
		{
			RecordId readed = RecordId.Axis;
			int index = 0;
			// The first Axis id must already be consumed. The loop stops at the first other id and
			// rewinds 2 bytes so the caller reads it again.
			while( readed == RecordId.Axis )
			{
				ReadRow( chart,  index, br );
				index++;
				readed = ( RecordId ) br.ReadUInt16();
			}
			br.BaseStream.Position -= 2;
		}


		private static void ReadRow( ChartData chart, int index, BinaryReader br )
		{
			AxisBlock.Read( chart, br );
		}
	}
}
