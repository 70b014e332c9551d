/*
 * Converts between a System.Drawing Font and a binary record holding size, weight, style flags,
 * character set, reserved fields and face name. The FontRecord(Font) constructor and Write
 * serialize a font, while Read and CreateFont rebuild one, so both directions must keep the same
 * field order. The version passed to Read and Write selects the face-name layout: a fixed
 * 32-character block up to 160, and a length-prefixed string from 161.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
    using GrapeCity.QuaveRen.Core.Document;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;

    internal class FontRecord
    {
        private const int FaceNameLength = 0x20;
        public int SizeInTenThousandths;
        public int Reserved1;
        public int Reserved2;
        public int Reserved3;
        public int Weight;
        public byte Italic;
        public byte Underline;
        public byte Strikeout;
        public byte CharSet;
        public byte Reserved4;
        public byte Reserved5;
        public byte Reserved6;
        public byte Reserved7;
        public string FaceName;
        public FontRecord()
        {
        }

        public FontRecord(Font inFont)
        {
            // Size is kept in points scaled by 10000 and truncated. For example, 8.25 pt becomes
            // 82500, and CreateFont divides it back to 8.25.
            this.SizeInTenThousandths = (int) (inFont.SizeInPoints * 10000f);
            this.Reserved1 = 0;
            this.Reserved2 = 0;
            this.Reserved3 = 0;
            // Weight only records bold: 700 when bold, otherwise 0. CreateFont treats any weight
            // of 700 or more as bold.
            this.Weight = inFont.Bold ? 700 : 0;
            this.Italic = inFont.Italic ? ((byte) 1) : ((byte) 0);
            this.Underline = inFont.Underline ? ((byte) 1) : ((byte) 0);
            this.Strikeout = inFont.Strikeout ? ((byte) 1) : ((byte) 0);
            this.CharSet = inFont.GdiCharSet;
            this.Reserved4 = 0;
            this.Reserved5 = 0;
            this.Reserved6 = 0;
            this.Reserved7 = 0;
            this.FaceName = inFont.Name;
        }

        public Font CreateFont()
        {
            FontStyle regular = FontStyle.Regular;
            if (this.Italic != 0)
            {
                regular |= FontStyle.Italic;
            }
            if (this.Strikeout != 0)
            {
                regular |= FontStyle.Strikeout;
            }
            if (this.Underline != 0)
            {
                regular |= FontStyle.Underline;
            }
            if (this.Weight >= 700)
            {
                regular |= FontStyle.Bold;
            }
            float num = ((float) this.SizeInTenThousandths) / 10000f;
            // If constructing the font throws, for instance for an unusable face name or size, a 9
            // pt font with a resource-string face name is returned instead.
            try
            {
                return new Font(this.FaceName, num, regular, GraphicsUnit.Point, this.CharSet);
            }
            catch (Exception)
            {
                return new Font(ResourceStrings.GetString(35011), 9f);
            }
        }

        public static FontRecord Read(BinaryReader reader, short version)
        {
            FontRecord record = new FontRecord();
            record.SizeInTenThousandths = reader.ReadInt32();
            record.Reserved1 = reader.ReadInt32();
            record.Reserved2 = reader.ReadInt32();
            record.Reserved3 = reader.ReadInt32();
            record.Weight = reader.ReadInt32();
            record.Italic = reader.ReadByte();
            record.Underline = reader.ReadByte();
            record.Strikeout = reader.ReadByte();
            record.CharSet = reader.ReadByte();
            record.Reserved4 = reader.ReadByte();
            record.Reserved5 = reader.ReadByte();
            record.Reserved6 = reader.ReadByte();
            record.Reserved7 = reader.ReadByte();
            // Records up to version 160 hold the face name as 32 characters decoded by the
            // reader's encoding, then trimmed of surrounding white space. Newer records use
            // BinaryReader's length-prefixed string.
            if (version <= 160)
            {
                char[] chArray = reader.ReadChars(0x20);
                record.FaceName = new string(chArray);
                record.FaceName = record.FaceName.Trim();
            }
            else
            {
                record.FaceName = reader.ReadString();
            }
            return record;
        }

        public bool Write(BinaryWriter writer, short version)
        {
            writer.Write(this.SizeInTenThousandths);
            writer.Write(this.Reserved1);
            writer.Write(this.Reserved2);
            writer.Write(this.Reserved3);
            writer.Write(this.Weight);
            writer.Write(this.Italic);
            writer.Write(this.Underline);
            writer.Write(this.Strikeout);
            writer.Write(this.CharSet);
            writer.Write(this.Reserved4);
            writer.Write(this.Reserved5);
            writer.Write(this.Reserved6);
            writer.Write(this.Reserved7);
            if (version >= 0xa1)
            {
                writer.Write(this.FaceName);
                return true;
            }
            // For the pre-161 layout, the name is copied into a 32-character buffer, cut at 32
            // characters and padded with '\0'. Read then consumes exactly 32 characters when
            // reader and writer use the same encoding.
            char[] buffer = new char[0x20];
            for (int i = 0; i < 0x20; i++)
            {
                buffer[i] = (i >= this.FaceName.Length) ? '\0' : this.FaceName[i];
            }
            writer.Write(buffer, 0, 0x20);
            return true;
        }
    }
}
