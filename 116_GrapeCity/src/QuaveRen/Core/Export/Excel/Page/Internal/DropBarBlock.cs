/*
 * Serializes one drop bar as a record with id 4157 holding the gap width. It is followed by a
 * begin marker (4147), a line format child and an area format child, and an end marker (4148).
 * Read mirrors this: it expects the 4157 id to be consumed already, returns the gap width, and
 * fills the given border and interior from the child records found before the end marker. Unknown
 * child records are skipped.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class DropBarBlock
    {
        public static void Write(int gapWidth, IBorders border, IInterior interior, BinaryWriter bw)
        {
            WriteDropBarRecord(gapWidth, bw);
            WriteBegin(bw);
            WriteChildRecords(border, interior, bw);
            WriteEnd(bw);
        }

        public static int Read(IBorders border, IInterior interior, BinaryReader br)
        {
            var width = ReadGapWidth(br);
            ReadBegin(br);
            ReadChildRecords(border, interior, br);
            return width;
        }

        private static void ReadChildRecords(IBorders border, IInterior interior, BinaryReader br)
        {
            RecordId recordId;
            // Each child starts with its id, and LineFormatRecord, InteriorRecord and SkipRecord
            // receive the stream just after it. The loop ends on the end id 4148.
            while ((short)(recordId = (RecordId)(short)br.ReadUInt16()) != 4148)
            {
                switch (recordId)
                {
                case RecordId.LineFormat:
                    LineFormatRecord.ReadItem(border, br); break;
                case RecordId.AreaFormat:
                    InteriorRecord.ReadItem(interior, br); break;
                default:
                    SkipRecord.Read(br); break;
                }
            }
            // Consumes the end marker's length field. WriteEnd writes this length as 0, so no body
            // follows.
            br.ReadUInt16();
        }

        private static int ReadGapWidth(BinaryReader br)
        {
            br.ReadUInt16();
            return br.ReadUInt16();
        }

        private static void WriteChildRecords(IBorders border, IInterior interior, BinaryWriter bw)
        {
            LineFormatRecord.WriteItem(border, bw);
            InteriorRecord.WriteItem(interior, bw);
        }

        private static void WriteDropBarRecord(int gapWidth, BinaryWriter bw)
        {
            bw.Write((ushort)4157);
            bw.Write((ushort)2);
            // Cast to ushort, so a gap width outside 0 to 65535 keeps only its low 16 bits.
            bw.Write((ushort)gapWidth);
        }

        public static void WriteBegin(BinaryWriter bw)
        {
            bw.Write((ushort)4147);
            bw.Write((ushort)0);
        }

        private static void ReadBegin(BinaryReader br)
        {
            // If the begin marker is not next, the stream is not at a drop bar body, so reading
            // stops with an ApplicationException instead of parsing the children from the wrong
            // place.
            if ((short)br.ReadUInt16() != 4147)
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), "begin of drop bar block"));

            // The begin marker's body is skipped by its length; WriteBegin writes that length as
            // 0.
            ushort length = br.ReadUInt16();
            br.ReadBytes(length);
        }

        public static void WriteEnd(BinaryWriter bw)
        {
            bw.Write((ushort)4148);
            bw.Write((ushort)0);
        }
    }
}
