/*
 * Reads a point value stored in compact RK form, decoding the 32-bit field with
 * BiffCodec.RkToDouble. The value goes into the series data list that link selects; only reading
 * is provided.
 */
using System.Collections;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class RkValueRecord
    {
        public static void ReadItem(ChartSeriesDataCollection seriesCollection, uint link, BinaryReader br)
        {
            br.ReadUInt16();
            // Point and series numbers are read unsigned, so values up to 65535 index directly.
            int pointNumber = br.ReadUInt16();
            int seriesNumber = br.ReadUInt16();
            br.ReadUInt16();
            var value = BiffCodec.RkToDouble(br.ReadInt32());
            var item = seriesCollection[seriesNumber];
            // Link 1 targets the values, 2 the X values and 3 the bubble sizes; other links leave
            // the data unchanged.
            switch (link)
            {
                case 1:
                    ((IList)item.ValuesNumbers)[pointNumber] = value;
                    break;
                case 2:
                    ((IList)item.XValuesNumbers)[pointNumber] = value;
                    break;
                case 3:
                    item.BubbleSizeValues[pointNumber] = value;
                    break;
            }
        }
    }
}
