/*
 * Writes and reads the chart's cell data as SiIndex rows: each row is an SiIndex record with a
 * link number, followed by one cell record per point of every series. Link 2 carries X values, 1
 * carries values and 3 carries bubble sizes. On read, the link number decides which list a cell
 * fills, not the row order. Cells only overwrite slots that SeriesBlock.ReadBlockHeader has
 * already sized, so the series blocks must be read first.
 */
using System;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SiIndexTable
	{
		public static void Write(ChartData chart, BinaryWriter bw)
		{
			int index = 2;
			WriteRow(chart, index, bw);
			index = 1;
			WriteRow(chart, index, bw);
			index = 3;
			WriteRow(chart, index, bw);
		}

		private static void WriteRow(ChartData chart, int index, System.IO.BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SiIndex);
			bw.Write((ushort)2);
			bw.Write((ushort)index);

			switch (index)
			{
				case 2:
					for (int i = 0; i < chart.SeriesCollection().Count; i++)
					{
						// Series without an X list write no cells in this row, as series without
						// bubble sizes do in row 3.
						if (chart.SeriesCollection(i).XValuesNumbers != null)
							for (int j = 0; j < chart.SeriesCollection(i).XValuesNumbers.Count; j++)
							{
								WriteValue(chart.SeriesCollection(i).XValuesNumbers[j], i, j, bw);
							}
					}
					break;
				case 1:
					for (int i = 0; i < chart.SeriesCollection().Count; i++)
					{
						for (int j = 0; j < chart.SeriesCollection(i).ValuesNumbers.Count; j++)
						{
							WriteValue(chart.SeriesCollection(i).ValuesNumbers[j], i, j, bw);
						}
					}
					break;
				case 3:
					for (int i = 0; i < chart.SeriesCollection().Count; i++)
					{
						if (chart.SeriesCollection(i).BubbleSizeValues != null)
							for (int j = 0; j < chart.SeriesCollection(i).BubbleSizeValues.Count; j++)
							{
								WriteValue(chart.SeriesCollection(i).BubbleSizeValues[j], i, j, bw);
							}
					}
					break;
			}
		}

		private static void WriteValue(object value, int i, int j, System.IO.BinaryWriter bw)
		{
			// Only an exact Double becomes a Number record; any other type, such as a string label
			// or an int, is written as a Label holding its ToString text.
			if (value.GetType() == typeof(System.Double))
				NumberProcessor.WriteItem((double)value, i, j, bw);
			else
				LabelProcessor.WriteItem(value.ToString(), i, j, bw);
		}

		/// <summary>
		/// Reads rows while SiIndex records follow each other. The caller has consumed the first
		/// id, and the first other id is pushed back.
		/// </summary>
		public static void Read(ChartData chart, BinaryReader br)
		{
			RecordId rid = RecordId.SiIndex;
			int index = 0;
			while (rid == RecordId.SiIndex)
			{
				ReadRow(chart, index, br);
				index++;
				rid = (RecordId)br.ReadUInt16();
			}

			br.BaseStream.Position -= 2;
		}

		private static void ReadRow(ChartData chart, int index, System.IO.BinaryReader br)
		{
			ushort sz = br.ReadUInt16();
			uint link = 0;
			//size
			if (sz == 2)
			{
				link = br.ReadUInt16();
			}
			else //size == 4
			{
				link = br.ReadUInt32();
			}

			RecordId rid = (RecordId)br.ReadUInt16();
			// Number, Rk2, Label and Blank records belong to this row; the first other id ends the
			// row and is pushed back below.
			while (rid == RecordId.Number || rid == RecordId.Rk2 || rid == RecordId.Label || rid == RecordId.Blank)
			{
				switch (rid)
				{
					case RecordId.Number:
						NumberProcessor.ReadItem(chart.SeriesCollection(), link, br);
						break;
					case RecordId.Rk2:
						Rk2Processor.ReadItem(chart.SeriesCollection(), link, br);
						break;
					case RecordId.Label:
						
						LabelProcessor.ReadItem(chart.SeriesCollection(), link, br);
						break;
					case RecordId.Blank:
						BlankProcessor.ReadItem(chart.SeriesCollection(), link, br);
						break;
				}

				rid = (RecordId)br.ReadUInt16();
			}

			br.BaseStream.Position -= 2;
		}
	}
}
