/*
 * Writes and reads the scatter record, which also carries bubble settings. Its 6-byte body holds
 * the bubble scale, what the size represents and an option word whose bit 1 marks a bubble chart.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class ScatterProcessor
	{
		public static void WriteItem(Charts.ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Scatter);
			bw.Write((short)6);


			short options = 0;
			// Bubble types always set bit 1, plus bit 2 for negative bubbles and bit 4 for
			// first-series shadow. All other types write 0, 1 and an option word of 0.
			if (chart.ChartType == ChartType.Bubble || chart.ChartType == ChartType.Bubble3DEffect)
			{
				bw.Write((short)chart.BubbleScale);
				bw.Write((short)chart.SizeRepresents);
				options++;
				if (chart.ShowNegativeBubbles)
				{
					options += 2;
				}
				if (chart.SeriesCollection(0).Shadow)
				{
					options += 4;
				}
				bw.Write(options);
			}
			else
			{
				bw.Write((short)0);
				bw.Write((short)1);
				bw.Write((short)0);
			}
		}

		public static void ReadItem(Charts.ChartData chart, BinaryReader br)
		{
			ushort sz = br.ReadUInt16();

			short bubbleScale = br.ReadInt16();
			SizeRepresents sizeReperesents = (SizeRepresents)br.ReadInt16();

			short options = br.ReadInt16(); //options
			bool hasBubbles = ((options & 0x0001) != 0);
			bool showNegativeBubbles = ((options & 0x0002) != 0);

			br.ReadBytes(sz - 6);

			// Defaults to XYScatterLines and switches to Bubble only when bit 1 is set.
			// SerFormatProcessor later upgrades Bubble to Bubble3DEffect. The shadow bit is not
			// read here.
			chart.ChartType = ChartType.XYScatterLines;
			if (hasBubbles)
			{
				chart.ChartType = ChartType.Bubble;
				chart.bubbleScale = bubbleScale;
				chart.sizeReperesents = sizeReperesents;
				chart.showNegativeBubbles = showNegativeBubbles;
			}
		}
	}
}
