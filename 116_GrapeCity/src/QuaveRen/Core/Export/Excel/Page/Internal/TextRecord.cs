/*
 * Writes a text record as a zero 16-bit field followed by a Unicode string, filling in the length
 * afterwards, and reads it back by skipping the length and that field.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Common;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class TextRecord
    {
        public static void WriteItem(string s, BinaryWriter bw)
        {
            //header
            bw.Write((UInt16)4109);
            // Constructed at the length field's position so the placeholder 0 can be replaced once
            // the string's size is known.
            RecordSizePatcher nw = new RecordSizePatcher(bw.BaseStream.Position);
            bw.Write((UInt16)0);

            //data content
            bw.Write((UInt16)0);
            BiffCodec.WriteN1UnicodeString(bw, s);
            //write record length
            nw.WriteInt16(bw);
        }

        public static string ReadItem(BinaryReader br)
        {
            //  Header
            br.ReadUInt16();

            //  Content
            br.ReadInt16();
            return BiffCodec.ReadN1UnicodeString(br);
        }
    }
}
