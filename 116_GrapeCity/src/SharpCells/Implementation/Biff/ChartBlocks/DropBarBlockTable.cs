/*
 * Writes the up-bar and then the down-bar DropBar blocks, both carrying the chart's gap width, and
 * reads them back in that same order.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
using System.IO;

using GrapeCity.SharpCells.Implementation.Charts;

	/// <summary>
	/// Summary description for DropBarBlockTable.
	/// </summary>
	internal class DropBarBlockTable
	{
		public static void Write(ChartData chart, BinaryWriter bw)
		{
			WriteRow(chart, 0, bw);
			WriteRow(chart, 1, bw);
		}

		private static void WriteRow(ChartData chart, int index, BinaryWriter bw)
		{
			if (index == 0)
				DropBarBlock.Write(chart.GapWidth, chart.UpBars.Border, chart.UpBars.Interior, bw);
			if (index == 1)
				DropBarBlock.Write(chart.GapWidth, chart.DownBars.Border, chart.DownBars.Interior, bw);
		}

		public static void Read(ChartData chart, BinaryReader br)
		{
			RecordId id = RecordId.DropBar;
			int count = 0;
			// The first DropBar read fills UpBars and the second fills DownBars, so GapWidth ends
			// up as the value from the last block read. The id that ends the loop is then unread
			// by stepping back two bytes.
			while (id == RecordId.DropBar)
			{
				ReadRow(chart, count, br);
				count++;
				id = (RecordId)br.ReadUInt16();
			}
			br.BaseStream.Position -= 2;
		}

		private static void ReadRow(ChartData chart, int index, BinaryReader br)
		{
			if (index == 0)
				chart.GapWidth = DropBarBlock.Read(chart.UpBars.Border, chart.UpBars.Interior, br);
			if (index == 1)
				chart.GapWidth = DropBarBlock.Read(chart.DownBars.Border, chart.DownBars.Interior, br);
		}
	}
}
