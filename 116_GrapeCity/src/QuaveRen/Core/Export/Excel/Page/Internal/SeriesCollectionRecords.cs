/*
 * Writes every series of a collection in index order through SeriesBlockRecords, and reads back a
 * run of consecutive series records. Read assumes the caller has already consumed the first Series
 * opcode. After each series it reads the next opcode, and once that opcode is not Series it steps
 * back two bytes so the caller sees it.
 */
using System;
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
    internal class SeriesCollectionRecords
    {
        public static void Write(SeriesCollection seriesCollection, BinaryWriter bw)
        {
            int i = 0;
            while (i < seriesCollection.Count)
            {
                Series_Write(seriesCollection[i], i, bw);
                i++;
            }
            return;
        }

        private static void Series_Write(Series2 series, int seriesIndex, BinaryWriter bw)
        {   
            SeriesBlockRecords.Write(series, seriesIndex, bw);
        }

        public static void Read(SeriesCollection seriesCollection, BinaryReader br)
        {
            RecordId opcode = RecordId.Series;
            int seriesIndex = 0;
            while (opcode == RecordId.Series)
            {
                Series_Read(seriesCollection, seriesIndex, br);
                seriesIndex++;
                opcode = (RecordId)br.ReadUInt16();
            }
            // Rewinds over the opcode that ended the run so the caller can dispatch it.
            br.BaseStream.Position -= 2;
        }
        
        private static void Series_Read(SeriesCollection seriesCollection, int seriesIndex, BinaryReader br)
        {
            SeriesBlockRecords.Read(seriesCollection, br);
        }
    }
}
