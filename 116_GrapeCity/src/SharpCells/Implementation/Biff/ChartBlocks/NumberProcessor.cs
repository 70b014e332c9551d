/*
 * Writes one numeric chart cell tagged with series and point numbers. On read, it stores the value
 * into one list of the addressed series, chosen by the link number of the enclosing SiIndex row.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class NumberProcessor
	{
		public static void WriteItem(double number, int seriesNumber, int pointNumber, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Number);
			bw.Write((ushort)14);
			bw.Write((ushort)pointNumber);
			bw.Write((ushort)seriesNumber);
			bw.Write((ushort)0);
			bw.Write(number);
		}

		public static void ReadItem(SeriesCollection seriesCollection, uint link, BinaryReader br)
		{
			br.ReadUInt16();
			// Series and point numbers are read as signed 16-bit values, so numbers above 32767
			// come out negative and the cell is dropped.
			short pn = br.ReadInt16();
			short sn = br.ReadInt16();
			br.ReadInt16();
			double data = br.ReadDouble();

			if (sn < 0 || sn >= seriesCollection.Count)
			{
				return;
			}

			Series series = seriesCollection[sn];

			switch (link)
			{
				case 3:
					SetValue(series.BubbleSizeValues, pn, data);
					break;
				case 1:
					SetValue(series.ValuesNumbers, pn, data);
					break;
				case 2:
					if (series.XValuesNumbers != null)
					{
						SetValue(series.XValuesNumbers, pn, data);
					}
					break;
			}
		}

		/// <summary>
		/// Only overwrites an existing slot; a null list or an out-of-range index leaves everything
		/// unchanged.
		/// </summary>
		private static void SetValue(System.Collections.IList values, int index, double data)
		{
			if (values != null && index >= 0 && index < values.Count)
			{
				values[index] = data;
			}
		}
	}
}
