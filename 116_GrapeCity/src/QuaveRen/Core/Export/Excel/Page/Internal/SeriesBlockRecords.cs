/*
 * Writes and reads one chart series as a series header record followed by a Begin … End block of
 * child records. Writing emits the header with its point counts, then a link record, a data format
 * record and a series-to-chart record inside the block. Reading creates a new series in the
 * collection, fills it with placeholder values sized from the header, checks for Begin, and then
 * dispatches each child record by opcode until End, skipping unknown records by their length. The
 * trendline reader depends on the SerParent index read earlier in the same block.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// SERIES structure
    /// </summary>
    internal class SeriesBlockRecords
    {
        /// <summary>
        /// The call order matches the layout Read expects: header, then Begin, then the children,
        /// then End.
        /// </summary>
        public static void Write(Series2 series, int seriesIndex, BinaryWriter bw)
        {
            SERIES_Write(series, bw);
            WriteBegin(bw);
            Block_Write(series, seriesIndex, bw);
            WriteEnd(bw);
        }

        public static void Read(SeriesCollection seriesCollection, BinaryReader br)
        {
            SERIES_Read(seriesCollection, br);

            BeginRead(br);

            // The children are read into the last series in the collection, so SERIES_Read must
            // run first.
            Block_Read(seriesCollection[(int)seriesCollection.Count-1], br);
        }
        
        private static void Block_Read(Series2 series, BinaryReader br)
        {
            // Holds the latest SerParent value so that a following SerAuxTrend record can attach
            // its trendline to that series; it stays 0 if no SerParent record has been seen.
            int serParantIndex = 0;
            RecordId opcode = RecordId.Unrecognized;
            do
            {
                opcode = (RecordId)br.ReadUInt16();
                switch (opcode)
                {
                    case RecordId.DataFormat:
                        DataFormatRecord.Read(series, br);
                        break;
                    case RecordId.SerParent:
                        serParantIndex = SeriesParentRecord.ReadItem(br);
                        break;
                    case RecordId.SerAuxTrend:
                        TrendlineRecords.ReadItem(series, serParantIndex, br);
                        break;
                    case RecordId.SerToCrt:
                        SeriesToChartRecord.ReadItem(br);
                        break;
                    case RecordId.Ai:
                        LinkRecord.Read(series, br);
                        break;
                    case RecordId.End:
                        break;
                    default:
                        // An unknown record is skipped whole: its 2-byte length is read, then that
                        // many bytes.
                        br.ReadBytes((int)br.ReadUInt16());
                        break;
                }
            } while (opcode != RecordId.End);
            // Consumes the End record's length field, which WriteEnd sets to 0, leaving the stream
            // at the next record.
            br.ReadUInt16();
        }

        private static void SERIES_Read(SeriesCollection seriesCollection, BinaryReader br)
        {
            //  Header
            ushort recordLength = br.ReadUInt16();
            Series2 series = seriesCollection.NewSeries();

            ushort catType = br.ReadUInt16();


            // Values
            br.ReadUInt16();
            short valueCount = br.ReadInt16();
            short catCount = br.ReadInt16();
            // bubble size
            br.ReadInt16();
            short bubbleCount = br.ReadInt16();
            // Twelve bytes of content have been read after the length (six 2-byte fields), so a
            // record written with length 12 leaves nothing to skip, and a longer record is skipped
            // to its end.
            br.ReadBytes(recordLength - 12);

            //  create empty value numbers for series
            series.ValuesNumbers = new ArrayList();
            int i;
            for (i = 0; i < valueCount; i++)
            {
                series.ValuesNumbers.Add(0.0);
            }
            int j;
            // The category placeholders depend on the type: type 1 gives the numbers 1 to catCount
            // (for example, catCount 3 gives 1.0, 2.0, 3.0), type 3 gives empty strings, and any
            // other type leaves XValuesNumbers unchanged.
            switch(catType)
            { 
                case 1:
                    series.XValuesNumbers = new ArrayList();
                    for (j = 0; j < catCount; j++)
                    {
                        series.XValuesNumbers.Add((double)(j+1));
                    }
                    break;
                case 3:
                    series.XValuesNumbers = new ArrayList();
                    for (j = 0; j < catCount; j++)
                    {
                        series.XValuesNumbers.Add(string.Empty);
                    }
                    break;
            
            }
            // Bubble sizes always get a list, which is empty when bubbleCount is 0 or negative.
            series.BubbleSizeValues = new ArrayList();
            int k = 0;
            while (k < bubbleCount) 
            {
                series.BubbleSizeValues.Add(0.0);
                ++k;
            }
            return;
        }

        private static void Block_Write(Series2 series, int seriesIndex, BinaryWriter bw)
        {
            LinkRecord.Write(series, bw);
            DataFormatRecord.Write(series, seriesIndex, bw);
            SeriesToChartRecord.WriteItem(bw);
            return;
        }
        
        private static void SERIES_Write(Series2 series, BinaryWriter bw)
        {
            bw.Write((UInt16)RecordId.Series);
            //  Content
            int valueCount = 0;
            int catCount = 0;
            int bubbleSizeCount = 0;
            // Starts as numeric (1) and becomes 3 when the first category value is a string; these
            // are the same codes SERIES_Read interprets.
            int CatType = 1;

            valueCount = series.ValuesNumbers.Count;
            if (series.XValuesNumbers != null)
            {
                catCount = series.XValuesNumbers.Count;
                // Only the first category decides the type; an empty XValuesNumbers stays numeric.
                if (series.XValuesNumbers.Count > 0 && series.XValuesNumbers[0].GetType() == typeof(string))
                {
                    CatType = 3;
                }
            }
            else
            {
                // Without category values, the category count mirrors the value count.
                catCount = series.ValuesNumbers.Count;
            }

            if (series.BubbleSizeValues != null)
            {
                bubbleSizeCount = series.BubbleSizeValues.Count;
            }

            //  Content
            bw.Write((short)12);
            bw.Write((short)CatType);
            bw.Write((short)1);
            bw.Write((short)valueCount);
            bw.Write((short)catCount);
            bw.Write((short)1);
            bw.Write((short)bubbleSizeCount);
            return;
        }
        /// <summary>
        /// Begin and End records carry a zero length and no payload.
        /// </summary>
        public static void WriteBegin(BinaryWriter bw)
        {
            bw.Write((ushort)RecordId.Begin);
            bw.Write((UInt16)(0));
        }

        /// <summary>
        /// Throws ApplicationException with a format-error message if the next opcode is not Begin,
        /// then skips whatever payload Begin carries.
        /// </summary>
        private static void BeginRead(BinaryReader br)
        {
            //  Header
            if ((RecordId)br.ReadUInt16() != RecordId.Begin)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString("FileFormatError"), "begin of series block"));
            }

            //  Content
            ushort count = br.ReadUInt16();

            br.ReadBytes((int)count);
        }

        public static void WriteEnd(BinaryWriter bw)
        {
            bw.Write((UInt16)RecordId.End);
            bw.Write((UInt16)(0));
        }
    }
}
