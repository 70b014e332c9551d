/*
 * Writes and reads the surface record's option word, with bit 1 for Surface and SurfaceTopView and
 * bit 2 for 3D shading. Reading maps bit 1 to SurfaceTopView and its absence to
 * SurfaceTopViewWireframe, so Surface reads back as SurfaceTopView.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SurfaceProcessor
	{
		public static void WriteItem(Charts.ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Surface);
			bw.Write((short)2);

			short options = 0;
			if (chart.ChartType == ChartType.Surface || chart.ChartType == ChartType.SurfaceTopView)
			{
				options = 0x0001;
			}
			if (chart.Has3DShading)
			{
				options += 0x0002;
			}
			bw.Write(options);
		}

		public static void ReadItem(Charts.ChartData chart, BinaryReader br)
		{
			br.ReadUInt16();
			ushort options = br.ReadUInt16();
			if ((options & 0x0001) != 0)
			{
				chart.ChartType = ChartType.SurfaceTopView;
			}
			else
			{
				chart.ChartType = ChartType.SurfaceTopViewWireframe ;
			}
			// Only ever sets Has3DShading; a clear bit leaves the existing value as it was.
			if ((options & 0x0002) != 0)
			{
				chart.Has3DShading = true;
			}
		}
	}
}
