/*
 * Writes and reads the series parent record, whose 2-byte payload is a series index; ReadItem
 * skips the length field and returns that index.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SeriesParentRecord
    {
        public static void WriteItem(int seriesIndex, BinaryWriter bw)
        { 
            bw.Write((UInt16)RecordId.SerParent);
            bw.Write((UInt16)2);
            bw.Write((UInt16)seriesIndex);
        }

        public static int ReadItem(BinaryReader br)
        {
            br.ReadUInt16();
           return br.ReadUInt16();
        }
    }
}
