/*
 * Reads a chart cell whose value is packed in four-byte RK form and decoded by Utility.RkToDouble.
 * It stores the value by link: 1 into values, 2 into X values and 3 into bubble sizes, ignoring
 * any other link.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class Rk2Processor
	{
		public static void ReadItem(SeriesCollection seriesCollection, uint link, BinaryReader br)
		{
			br.ReadUInt16();
			ushort pn = br.ReadUInt16();
			// Series and point numbers are unsigned here, so only the upper bound of the series
			// number needs checking.
			ushort sn = br.ReadUInt16();
			br.ReadUInt16();

			double data = Utility.RkToDouble(br.ReadInt32());
			
			if (sn >= seriesCollection.Count)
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
					SetValue(series.XValuesNumbers, pn, data);
					break;
			}
		}

		private static void SetValue(System.Collections.IList values, int index, double data)
		{
			if (values != null && index >= 0 && index < values.Count)
			{
				values[index] = data;
			}
		}
	}
}
