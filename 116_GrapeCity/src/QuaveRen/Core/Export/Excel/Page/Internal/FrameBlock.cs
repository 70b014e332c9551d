/*
 * Builds a frame as a record with id 4146 carrying the shadow and auto flags, then a 4147 begin
 * marker, line format and area format children for the border and interior, and a 4148 end marker.
 * Read assumes the 4146 id has been consumed. It returns the flags through out parameters and
 * fills the border and interior from the children, skipping any other child by its length.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class FrameBlock
    {
        public static void Write(IInterior interior, IBorders border, bool shadow, bool autoSize, bool autoPosition, BinaryWriter bw)
        {
            WriteFrameRecord(shadow, autoSize, autoPosition, bw);
            WriteBegin(bw);
            WriteChildRecords(interior, border, bw);
            WriteEnd(bw);
        }

        public static void Read(IInterior interior, IBorders border, out bool shadow, out bool autoSize,
            out bool autoPosition, BinaryReader br)
        {
            ReadFrameRecord(br, out shadow, out autoSize, out autoPosition);
            ReadBegin(br);
            ReadChildRecords(interior, border, br);
        }

        private static void ReadChildRecords(IInterior interior, IBorders border, BinaryReader br)
        {
            RecordId recordId;
            // Reads child ids until the end marker; each reader below is entered just after the
            // id.
            while ((short)(recordId = (RecordId)(short)br.ReadUInt16()) != 4148)
            {
                switch (recordId)
                {
                case RecordId.LineFormat:
                    LineFormatRecord.ReadItem(border, br); break;
                case RecordId.AreaFormat:
                    InteriorRecord.ReadItem(interior, br); break;
                default:
                    // Unknown children are skipped by their declared length, so the loop lands on
                    // the next id.
                    ushort num = br.ReadUInt16();
                    br.ReadBytes(num); break;
                }
            }

            // Reads only the end marker's length field, which WriteEnd sets to 0.
            br.ReadUInt16();
        }

        private static void ReadFrameRecord(BinaryReader br, out bool shadow, out bool autoSize, out bool autoPosition)
        {
            br.ReadUInt16();
            ushort positionOptions = br.ReadUInt16();
            // Bit value 4 of the options field carries the shadow; the other bits are ignored.
            shadow = (positionOptions & 4) > 0;

            ushort num = br.ReadUInt16();
            // Bit value 1 is auto size and 2 is auto position, so a stored 3 means both.
            autoSize = (num & 1) > 0;
            autoPosition = (num & 2) > 0;
        }

        private static void WriteChildRecords(IInterior interior, IBorders border, BinaryWriter bw)
        {
            LineFormatRecord.WriteItem(border, bw);
            InteriorRecord.WriteItem(interior, bw);
        }

        private static void WriteFrameRecord(bool shadow, bool autoSize, bool autoPosition, BinaryWriter bw)
        {
            bw.Write((ushort)4146);
            bw.Write((ushort)4);
            if (shadow)
                bw.Write((ushort)4);
            else
                bw.Write((ushort)0);

            // Example: autoSize and autoPosition both true, as AreaBlock passes them, give num = 2
            // | 1 = 3.
            var num = (ushort)0;
            if (autoPosition)
                num |= 2;

            if (autoSize)
                num |= 1;

            bw.Write(num);
        }

        public static void WriteBegin(BinaryWriter bw)
        {
            bw.Write((ushort)4147);
            bw.Write((ushort)0);
        }

        private static void ReadBegin(BinaryReader br)
        {
            // Throws when the begin marker is not next. This also happens when the frame record
            // body is longer than the four bytes ReadFrameRecord consumes.
            if ((short)br.ReadUInt16() != 4147)
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), "begin of frame block"));

            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }

        public static void WriteEnd(BinaryWriter bw)
        {
            bw.Write((ushort)4148);
            bw.Write((ushort)0);
        }
    }
}
