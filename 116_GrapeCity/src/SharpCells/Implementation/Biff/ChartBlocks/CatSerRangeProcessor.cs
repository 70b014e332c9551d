/*
 * Writes and reads a category-axis range record: the crossing point, tick label spacing, tick mark
 * spacing, and a flags word with 1 for between categories, 2 for crossing at the maximum and 4 for
 * reverse plot order.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Processor for CatSerRange tag.
	/// </summary>
	internal class CatSerRangeProcessor
	{
		// Methods
		public static void WriteItem(Axis axis, BinaryWriter bw)
		{
			bw.Write((ushort) 0x1020);
			bw.Write((short) 8);
			bw.Write((short) axis.CrossesAt);
			bw.Write((short) axis.TickLabelSpacing);
			bw.Write((short) axis.TickMarkSpacing);
			ushort attr = 0;
			if (axis.AxisBetweenCategories)
			{
				// Example: between categories plus reversed order gives 1 + 4 = 5.
				attr = (ushort) (attr + 1);
			}
			if (axis.Crosses == AxisCrosses.Maximum)
			{
				attr = (ushort) (attr + 2);
			}
			if (axis.ReversePlotOrder)
			{
				attr = (ushort) (attr + 4);
			}
			bw.Write(attr);
		}

		public static void ReadItem(Axis axis, BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			axis.CrossesAt = br.ReadInt16();
			axis.TickLabelSpacing = br.ReadInt16();
			axis.TickMarkSpacing = br.ReadInt16();
			ushort attr = br.ReadUInt16();
			axis.AxisBetweenCategories = (attr & 1) > 0;
			// A clear bit leaves Crosses unchanged rather than resetting it.
			if ((attr & 2) > 0)
			{
				axis.Crosses = AxisCrosses.Maximum;
			}
			axis.ReversePlotOrder = (attr & 4) > 0;
			// Discards whatever the record holds beyond the eight bytes just read.
			br.ReadBytes(len - 8);
		}
	}
}
