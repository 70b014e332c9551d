/*
 * Parses the naming table into name records holding decoded strings and, for format 1, a list of
 * language tag strings. Read walks the 12-byte records after the 6-byte header and gives each one
 * the start of string storage and the bytes left in it, so each NameRecord bounds its own string
 * read. A string that would run past storage becomes an empty string in a record, and is skipped
 * entirely as a language tag.
 */
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    //表在 https://docs.microsoft.com/en-us/typography/opentype/spec/name
    internal unsafe class NameTable2 : FontTable
    {
        private NameRecord[] nameRecords;
        private string[] langTags;
        internal NameTable2(byte* p, int length) : base(p, length, TableTag.name) { Read(p, length); }

        internal NameTable2(byte[] data) : base(data, TableTag.name)
        {
            var length = data.Length;
            fixed (byte* ptr = data) { this.Read(ptr, length); }
        }

        public NameRecord[] NameRecords => nameRecords;
        public string[] LangTags => langTags;

        private unsafe void Read(byte* data, int length)
        {
            // The header words are the format, the record count, and the offset of string storage
            // from the table start.
            var mR = BigEndian.ReadUInt16AsInt32(data);
            var count = BigEndian.ReadUInt16AsInt32(data + 2);
            var ixL = BigEndian.ReadUInt16AsInt32(data + 4);
            var _wt = data + 6;

            this.nameRecords = new NameRecord[count];
            var ixJ = data + ixL;
            // From here on, length counts only the bytes of string storage, and every string's
            // offset plus length is checked against it.
            length -= ixL;
            for (int i = 0; i < count; i++)
            {
                this.nameRecords[i] = new NameRecord(_wt, ixJ, length);
                _wt = _wt + 12;
            }

            // Only format 1 has a language-tag array, which starts right after the last name
            // record, where _wt now points.
            if (mR == 1)
            {
                count = BigEndian.ReadUInt16AsInt32(_wt);
                var list = new System.Collections.Generic.List<string>(count);
                _wt = _wt + 2;

                for (int i = 0; i < count; i++)
                {
                    int len = BigEndian.ReadUInt16AsInt32(_wt);
                    int str_offset = BigEndian.ReadUInt16AsInt32(_wt + 2);
                    // A tag that would overrun storage is dropped, so LangTags can hold fewer
                    // strings than count. LangTags stays null for other formats.
                    if (length >= len + str_offset)
                        list.Add(BigEndianUnicode.GetString(ixJ + str_offset, len));
                    _wt = _wt + 4;
                }
                this.langTags = list.ToArray();
            }
        }

        public class NameRecord
        {
            private readonly ushort platformId;
            private readonly ushort encodingId;
            private readonly ushort languageId;
            private readonly ushort nameId;
            private readonly string value;
            private readonly bool isMacRoman;

            /// <summary>
            /// p is the 12-byte record, q the start of storage and r the storage length. A string
            /// whose offset plus length exceeds r becomes empty instead of being read out of
            /// bounds.
            /// </summary>
            internal unsafe NameRecord(byte* p, byte* q, int r)
            {
                this.platformId = BigEndian.ReadUInt16BigEndian(p);
                this.encodingId = BigEndian.ReadUInt16BigEndian(p + 2);
                this.languageId = BigEndian.ReadUInt16BigEndian(p + 4);
                this.nameId = BigEndian.ReadUInt16BigEndian(p + 6);
                int len = BigEndian.ReadUInt16AsInt32(p + 8);
                int num = BigEndian.ReadUInt16AsInt32(p + 10);
                if (r < len + num)
                {
                    this.value = string.Empty;
                    return;
                }
                q = q + num;
                // Platforms 0 and 3 are decoded as UTF-16 big-endian, and platform 1 as one char
                // per byte. Platform 2 uses UTF-16 when its encoding id is 1 and one char per byte
                // otherwise. Any other platform gives an empty string. IsMacRoman is set in each
                // one-char-per-byte case.
                switch (platformId)
                {
                    case 0:
                    case 3:
                        this.value = BigEndianUnicode.GetString(q, len);
                        return;
                    case 1:
                        this.isMacRoman = true;
                        this.value = ReadSingleByteString(q, len);
                        return;
                    case 2:
                        if (encodingId != 1)
                        {
                            this.isMacRoman = true;
                            this.value = ReadSingleByteString(q, len);
                        }
                        else
                        {
                            this.value = BigEndianUnicode.GetString(q, len);
                        }
                        return;
                    default:
                        this.value = string.Empty;
                        return;
                }
            }

            /// <summary>
            /// Maps each byte to the char with the same value, using no lookup table. For example,
            /// bytes 0x41 0xE9 give "A" followed by U+00E9.
            /// </summary>
            private static unsafe string ReadSingleByteString(byte* q, int len)
            {
                var sb = new StringBuilder(len);
                for (int i = 0; i < len; i++)
                {
                    sb.Append((char)(int)(q[i]));
                }
                return sb.ToString();
            }

            public int PlatformId => platformId;

            public int EncodingId => encodingId;

            internal bool IsMacRoman => isMacRoman;

            public int LanguageId => languageId;

            public int NameId => nameId;

            public string Value => value;
        }

        /// <summary>
        /// The UTF-16 big-endian decoder is shared by the table and its records. Being static, it
        /// is initialized before any constructor uses it.
        /// </summary>
        static readonly System.Text.UnicodeEncoding BigEndianUnicode = new System.Text.UnicodeEncoding(true, true);
    }
}
