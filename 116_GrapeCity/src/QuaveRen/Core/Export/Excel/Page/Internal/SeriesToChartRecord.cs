/*
 * Writes the series-to-chart record with a fixed 2-byte payload of 0; ReadItem discards whatever
 * payload it finds by reading the length and skipping that many bytes.
 */
using System;
using System.IO;

using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SeriesToChartRecord
    {
        public static void WriteItem(BinaryWriter bw)
        { 
            bw.Write((UInt16)RecordId.SerToCrt);
            bw.Write((UInt16)2);
            bw.Write((UInt16)0);
            return;
        }

        public static void ReadItem(BinaryReader br)
        {

            //  Header
            UInt16 recordLen = br.ReadUInt16();
            br.ReadBytes(recordLen);
            return;
        }
    }
}
