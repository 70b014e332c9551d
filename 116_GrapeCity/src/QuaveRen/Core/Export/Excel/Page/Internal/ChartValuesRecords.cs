/*
 * Writes and reads the chart's data value sets. Writing emits one SiIndex header record per set
 * kind, in the order 2 for category values, 1 for series values and 3 for bubble sizes, each
 * followed by one record per point. Doubles go to the number writer and anything else goes to the
 * text writer. Reading expects the caller to have already consumed the first SiIndex opcode. Read
 * and Detail_ValueSets_Read then take turns, and each one rewinds the stream two bytes when it
 * reads an opcode it does not handle, so the other side or the caller can see it.
 */
using System;
using System.IO;

using GrapeCity.SharpCells.Implementation.Biff;


namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// ChartData structures
    /// </summary>
    internal class ChartValuesRecords
    {
        /// <summary>
        /// The order 2, 1, 3 fixes the layout the reader walks: the category set first, then the
        /// values, then the bubble sizes.
        /// </summary>
        public static void Write(Chart chart, BinaryWriter bw)
        {
            int index;

            //  CategoryData Value set (Text) 
            index = 2;
            CategoryData_Write(chart, index, bw);

            //  NumberData Value Set (Value) 
            index = 1;
            CategoryData_Write(chart, index, bw);

            //  NumberData Value Set (Bubble) 
            index = 3;
            CategoryData_Write(chart, index, bw);
        }

        /// <summary>
        /// The kind number is written as the header's 2-byte payload, and the per-point records
        /// that follow are separate records, each tagged with its series index and point index.
        /// </summary>
        private static void CategoryData_Write(Chart chart, int type, BinaryWriter bw)
        {
            //Header
            bw.Write((UInt16)RecordId.SiIndex);

            //record length
            bw.Write((UInt16)2);

            //content data
            bw.Write((UInt16)type);
            switch (type)
            {
                case 1:
                    int i;
                    int j;
                    for (i = 0; i < chart.SeriesCollection().Count; i++)
                    {
                        for (j = 0; j < chart.SeriesCollection(i).ValuesNumbers.Count; j++)
                        {						
                            Detail_ValueSets_Write(chart.SeriesCollection(i).ValuesNumbers[j], i, j, bw);
                        }
                    }
                    break;
                case 2:
                    int k;
                    int l;
                    for (k = 0; k < chart.SeriesCollection().Count; k++)
                    {
                        // A series without category values is skipped, so a chart in which no
                        // series has XValuesNumbers writes only the header for this kind.
                        if (chart.SeriesCollection(k).XValuesNumbers != null)
                        {
                            for (l = 0; l < chart.SeriesCollection(k).XValuesNumbers.Count; l++)
                            {
                                Detail_ValueSets_Write(chart.SeriesCollection(k).XValuesNumbers[l], k, l, bw);
                            }
                        }
                    }
                    break;
                case 3:
                    int m;
                    int n;
                    for (m = 0; m < chart.SeriesCollection().Count; m++)
                    {
                        // Bubble sizes work the same way: a series whose BubbleSizeValues is null
                        // contributes no records.
                        if (chart.SeriesCollection(m).BubbleSizeValues != null)
                        {
                            for (n = 0; n < chart.SeriesCollection(m).BubbleSizeValues.Count; n++)
                            {
                                Detail_ValueSets_Write(chart.SeriesCollection(m).BubbleSizeValues[n], m, n, bw);
                            }
                        }
                    }
                    break;
            }
            return;
        }
        
        /// <summary>
        /// Only a boxed double takes the number path; any other type, including other numeric types
        /// such as int, is written as text through ToString.
        /// </summary>
        private static void Detail_ValueSets_Write(object value, int seriesIndex, int pointIndex, BinaryWriter bw)
        {
            if (value.GetType() == typeof(double))
            {
                //CategoryData.Number.ValueSet
                NumberValueRecord.WriteItem((double)value, seriesIndex, pointIndex, bw);
                return;
            }
            //CategoryData.Text.ValueSet
            DataLabelTextRecord.WriteItem(value.ToString(), seriesIndex, pointIndex, bw);
            return;
        }

        public static void Read(Chart chart, BinaryReader br)
        {
            //Read all Predefined data
            RecordId opcode = RecordId.SiIndex;
            int seriesIndex = 0;
            // The loop starts as if an SiIndex opcode had just been read, because the caller has
            // consumed the first one; each pass handles one set and then reads the next opcode.
            while (opcode == RecordId.SiIndex)
            {
                Detail_ValueSets_Read(chart, seriesIndex, br);
                seriesIndex++;
                opcode = (RecordId)br.ReadUInt16();
            }
            // Steps back over the opcode that ended the loop so the caller reads it as the start
            // of the next record.
            br.BaseStream.Position -= 2;
        }

        /// <summary>
        /// Enters just after an SiIndex opcode, reads that header's length and payload, and then
        /// consumes the value records that follow until an opcode of another kind appears.
        /// </summary>
        private static void Detail_ValueSets_Read(Chart chart, int seriesIndex, BinaryReader br)
        {
            //  Header
            ushort length = br.ReadUInt16();
            
            //read the value
            uint pointIndex = 0;
            // A 2-byte payload, as CategoryData_Write produces, is read as a UInt16 and any other
            // length as a 4-byte value; for written data this is the set's kind number, and it is
            // what reaches the item readers as pointIndex.
            if (length == 2)
            {
                uint count = br.ReadUInt16();
                pointIndex = count;
            }
            else
            {
                uint count = br.ReadUInt32();
                pointIndex = count;
            }		
            RecordId opcode;
            do
            {    //reading the value by the data type
                opcode = (RecordId)br.ReadUInt16();
                switch (opcode)
                {
                    case RecordId.Number:
                        NumberValueRecord.ReadItem(chart.SeriesCollection(), pointIndex, br);
                        break;
                    case RecordId.Label:
                        DataLabelTextRecord.ReadItem(chart.SeriesCollection(), pointIndex, br);
                        break;
                    case RecordId.Blank:
                        BlankCellRecord.ReadItem(chart.SeriesCollection(), pointIndex, br);
                        break;
                    case RecordId.Rk2:
                        RkValueRecord.ReadItem(chart.SeriesCollection(), pointIndex, br);
                        break;
                    // An opcode not listed here consumes nothing and also fails the loop condition
                    // below.
                    default:
                        break;
                }
            }
            // The loop continues only for the value record kinds listed here; any other opcode,
            // including the next SiIndex, stops it.
            while ((short)opcode == 515 || //Number
                 opcode == RecordId.Blank ||
                 opcode == RecordId.Rk2 ||
                 opcode == RecordId.Label);
            // Rewinds over the opcode that stopped the loop so Read can test it for another
            // SiIndex.
            br.BaseStream.Position -= 2;
            return;
        }



    }

}
