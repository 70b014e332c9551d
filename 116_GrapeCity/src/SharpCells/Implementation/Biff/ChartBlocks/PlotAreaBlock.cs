/*
 * Writes a plot-area record with an empty body, followed by a frame block for the area's interior
 * and border. Read skips the plot-area body, then reads a frame only when the next record is a
 * Frame.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class PlotAreaBlock
	{
		public static void Write(Charts.PlotArea area, System.IO.BinaryWriter bw)
		{
			WriteBlockHeader(bw);
			WriteBlockContents(area, bw);
		}

		public static void Read(Charts.PlotArea area, System.IO.BinaryReader br)
		{
			ReadBlockHeader(br);
			ReadBlockContents(area, br);
		}

		private static void ReadBlockContents(Charts.PlotArea area, System.IO.BinaryReader br)
		{
			// Peeks at the next record id; when it is not Frame, the two bytes are pushed back so
			// the caller sees that record.
			if ((RecordId)br.ReadUInt16() == RecordId.Frame)
			{
				bool autoSwitch, autoSize, displayNoFill;
				FrameBlock.Read(area.Interior, area.Border, out autoSwitch, out autoSize, out displayNoFill, br);
			}
			else
			{
				br.BaseStream.Position -= 2;
			}
		}

		/// <summary>
		/// The caller has already read the PlotArea id; this skips the length and the body it
		/// gives.
		/// </summary>
		private static void ReadBlockHeader(System.IO.BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		private static void WriteBlockContents(Charts.PlotArea area, System.IO.BinaryWriter bw)
		{
			FrameBlock.Write(area.Interior, area.Border, false, true, true, bw);
		}

		private static void WriteBlockHeader(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.PlotArea);
			bw.Write((ushort)0);
		}
	}
}
