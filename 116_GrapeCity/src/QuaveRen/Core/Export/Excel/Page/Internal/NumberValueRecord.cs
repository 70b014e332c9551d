/*
 * Writes a numeric point value as a record with id 515 and a 14-byte body: point, series, a zero
 * field, then the 8-byte double. Reading places such a record into the series data list that link
 * selects.
 */
using System.Collections;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class NumberValueRecord
    {
        public static void WriteItem(double number, int seriesNumber, int pointNumber, BinaryWriter bw)
        {
            bw.Write((ushort)515);
            bw.Write((ushort)14);
            bw.Write((ushort)pointNumber);
            bw.Write((ushort)seriesNumber);
            bw.Write((ushort)0);
            bw.Write(number);
        }

        public static void ReadItem(ChartSeriesDataCollection seriesCollection, uint link, BinaryReader br)
        {
            br.ReadUInt16();
            int pointNumber = br.ReadInt16();
            int seriesNumber = br.ReadInt16();
            br.ReadInt16();
            double value = br.ReadDouble();

            var item = seriesCollection[seriesNumber];
            // Link 1 targets the values, 2 the X values and 3 the bubble sizes, each at
            // pointNumber. Other links leave the data unchanged.
            switch (link)
            {
                case 1:
                    ((IList)item.ValuesNumbers)[pointNumber] = value;
                    break;
                case 2:
                    // X values are optional here: if there is no XValuesNumbers list, the value is
                    // dropped.
                    if (item.XValuesNumbers != null)
                        ((IList)item.XValuesNumbers)[pointNumber] = value;

                    break;
                case 3:
                    item.BubbleSizeValues[pointNumber] = value;
                    break;
            }
        }
    }
}
