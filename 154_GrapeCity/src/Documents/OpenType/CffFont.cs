/*
 * Reads a CFF2 table from raw bytes into its top dictionary, global subroutines, glyph
 * charstrings, font dictionaries and glyph-to-font-dictionary map. It writes the same structure
 * back, optionally leaving out charstrings for glyphs not in a given set. The constructor reads
 * the header and then the top DICT, whose table-relative offsets locate the CharStrings INDEX, the
 * FDArray (each entry with its Private DICT and local subroutines) and, when there is more than
 * one font dictionary, FDSelect. Write emits the same parts, leaves fixed-size placeholders for
 * each offset and size it cannot know yet, and patches them relative to the table start as each
 * part is placed.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    public unsafe partial class CffFont : TableBase
    {
        #region protected and private members

        // see Technical Note 5176
        // https://adobe-type-tools.github.io/font-tech-notes/pdfs/5176.CFF.pdf
        public enum DictOperator
        {
            #region font header dictionary operators
            /// <summary>
            /// These are the class's own indexes, not the encoded operator bytes; OneByteOperators,
            /// TwoByteOperators and operatorBytes translate between the two. ToOperandArray indexes
            /// by value and OperatorCount counts names, so the values must stay contiguous from 0.
            /// The writers emit entries in this numeric order.
            /// </summary>
            FontMatrix = 0,   // font header, glyph space
            CharStrings = 1,  // font header
            FDArray = 2,      // font header, cid keyed font
            FDSelect = 3,     // font header, cid keyed font
            vstore = 4,       // font header, variable font
            maxstack  = 5,    // font header, variable font
            #endregion

            #region private dictionary operators
            Private = 6,      // font header
            BlueValues = 7,   // private
            OtherBlues = 8,   // private
            FamilyBlues = 9,  // private
            FamilyOtherBlues = 10, // private
            BlueScale = 11,   // private
            BlueShift = 12,   // private
            BlueFuzz = 13,    // private
            StdHW = 14,       // private
            StdVW = 15,       // private
            StemSnapH = 16,   // private
            StemSnapV = 17,   // private
            LanguageGroup = 18, // private
            ExpansionFactor = 19, // private
            Subrs = 20,       // private
            vsindex = 21,       // private, variable font
            blend = 22,       // private, variable font
            #endregion
        }

        /// <summary>
        /// Maps one encoded operator to its DictOperator and to the fewest operands ReadDict
        /// accepts before it. An ArgCount of 0 admits any count, as the delta arrays need.
        /// </summary>
        private class OperatorDef
        {
            public DictOperator Operator;
            public int ArgCount; // Number of operands preceding the operator.

            public OperatorDef(DictOperator op, int argCount)
            {
                this.Operator = op;
                this.ArgCount = argCount;
            }
        }

        /// <summary>
        /// Covers bytes 0 to 25, exactly the range ReadDict looks up here. Byte 12 is null because
        /// ReadDict handles the escape before indexing. A null entry makes ReadDict discard the
        /// collected operands.
        /// </summary>
        private static readonly OperatorDef[] OneByteOperators = new OperatorDef[]
        {
            // Index corresponds to the operator byte.
            // 0-5
            null, null, null, null, null, null,

            // Private dictionary operators.
            new OperatorDef(DictOperator.BlueValues, 0),
            new OperatorDef(DictOperator.OtherBlues, 0),
            new OperatorDef(DictOperator.FamilyBlues, 0),
            new OperatorDef(DictOperator.FamilyOtherBlues, 0),
            new OperatorDef(DictOperator.StdHW, 1),
            new OperatorDef(DictOperator.StdVW, 1),

            // 12-16
            null, null, null, null, null,

            // 17-19
            new OperatorDef(DictOperator.CharStrings, 1),
            new OperatorDef(DictOperator.Private, 2),
            new OperatorDef(DictOperator.Subrs, 1),

            // 20-25
            null, null, 
            new OperatorDef(DictOperator.vsindex, 1),
            new OperatorDef(DictOperator.blend, 1),
            new OperatorDef(DictOperator.vstore, 1),
            new OperatorDef(DictOperator.maxstack, 1),
        };

        /// <summary>
        /// Indexed by the second byte of an escape pair, 0 to 37. ReadDict checks that the byte is
        /// below 38 before indexing, and null entries discard their operands.
        /// </summary>
        private static readonly OperatorDef[] TwoByteOperators = new OperatorDef[]
        {
            // Index corresponds to the byte following the escape byte.
            null, null, null, null, null, 
            null, null, 
            new OperatorDef(DictOperator.FontMatrix, 6),

            null, 
            new OperatorDef(DictOperator.BlueScale, 1),
            new OperatorDef(DictOperator.BlueShift, 1), new OperatorDef(DictOperator.BlueFuzz, 1),
            new OperatorDef(DictOperator.StemSnapH, 0), new OperatorDef(DictOperator.StemSnapV, 0),
            null, null,
            null, new OperatorDef(DictOperator.LanguageGroup, 1), new OperatorDef(DictOperator.ExpansionFactor, 1),

            // 19-35
            null, null, null, null, null, 
            null, null, null, null, null, 
            null, null, null, null, null,
            null, null,
            
            // 36-37
            new OperatorDef(DictOperator.FDArray, 1), new OperatorDef(DictOperator.FDSelect, 1), 
        };

        /// <summary>
        /// Number of DictOperator names, used as the length of the arrays ToOperandArray builds.
        /// </summary>
        private static readonly int OperatorCount = Enum.GetNames(typeof(DictOperator)).Length;

        // default operands
        private static readonly Dictionary<DictOperator, ListNode[]> defaultOperands = new Dictionary<DictOperator, ListNode[]>()
        {
            // font header dictionary
            {DictOperator.FontMatrix, new ListNode[] { new FloatNode(0.001f), new IntNode(0), new IntNode(0), new FloatNode(0.001f), new IntNode(0), new IntNode(0) }},

            // top dictionary
            {DictOperator.maxstack, new ListNode[] { new IntNode(193)} },

            // private dictionary
            {DictOperator.BlueScale , new ListNode[] { new FloatNode(0.039625f) }},
            {DictOperator.BlueShift , new ListNode[] { new IntNode(7) }},
            {DictOperator.BlueFuzz , new ListNode[] { new IntNode(1) }},
            {DictOperator.LanguageGroup , new ListNode[] { new IntNode(0) }},
            {DictOperator.ExpansionFactor , new ListNode[] { new FloatNode(0.06f) }},
            {DictOperator.vsindex , new ListNode[] { new IntNode(0) }},
        };

        /// <summary>
        /// Reverse of the two lookup tables, giving the one- or two-byte encoding that
        /// WriteOperator emits. Every DictOperator value has an entry, and a change to the read
        /// tables needs the matching change here.
        /// </summary>
        private static readonly Dictionary<DictOperator, byte[]> operatorBytes = new Dictionary<DictOperator, byte[]>()
        {
            // font header dictionary
            {DictOperator.FontMatrix, new byte[]{12, 7}},
            {DictOperator.CharStrings, new byte[]{17}},
            {DictOperator.FDArray, new byte[]{12, 36}},
            {DictOperator.FDSelect, new byte[]{12, 37}},

            {DictOperator.vstore, new byte[]{24}},
            {DictOperator.maxstack, new byte[]{25}},

            // private dictionary
            {DictOperator.Private, new byte[]{18}},
            {DictOperator.BlueValues, new byte[]{6}},
            {DictOperator.OtherBlues, new byte[]{7}},
            {DictOperator.FamilyBlues, new byte[]{8}},
            {DictOperator.FamilyOtherBlues, new byte[]{9}},
            {DictOperator.BlueScale, new byte[]{12, 9}},
            {DictOperator.BlueShift, new byte[]{12, 10}},
            {DictOperator.BlueFuzz, new byte[]{12, 11}},
            {DictOperator.StdHW, new byte[]{10}},
            {DictOperator.StdVW, new byte[]{11}},
            {DictOperator.StemSnapH, new byte[]{12, 12}},
            {DictOperator.StemSnapV, new byte[]{12, 13}},
            {DictOperator.LanguageGroup, new byte[]{12, 17}},
            {DictOperator.ExpansionFactor, new byte[]{12, 18}},
            {DictOperator.Subrs, new byte[]{19}},
            {DictOperator.vsindex, new byte[]{22}},
            {DictOperator.blend, new byte[]{23}},
        };

        /// <summary>
        /// Each top-DICT operator with its operands as read. The CharStrings, FDArray and FDSelect
        /// operands are offsets from the start of the table.
        /// </summary>
        private readonly Dictionary<DictOperator, ListNode[]> topDict; // Font header dictionary.
        private readonly CharString2[] globalSubrs; // Font header subrs.
        private readonly CharString2[] charStrings; // Glyph descriptions

        /// <summary>
        /// Set by ReadFontDicts. The constructor requires it to be non-null, so after construction
        /// it holds at least one entry.
        /// </summary>
        private FontDict[] fontDicts; // Font dictionaries.
        /// <summary>
        /// Null when there is a single font dictionary, in which case every glyph uses entry 0.
        /// When read, it has one entry per charstring.
        /// </summary>
        private ushort[] fdSelect; // fdselect, maps glyph id -> font dict index

        /// <summary>
        /// data must point at the start of the table: byte 2 holds the header size, and bytes 3 and
        /// 4 hold the big-endian top DICT length. The global subroutine INDEX directly follows the
        /// top DICT. CharStrings, FDArray and FDSelect are found through top-DICT offsets added to
        /// data.
        /// </summary>
        internal unsafe CffFont(byte* data)
        {
            // 2 : offset
            var buf = data + data[2];
            var topDictLength = BigEndian.ReadUInt16AsInt32(data + 3);

            // Font header dictionary
            topDict = ReadDict(buf, buf + topDictLength);
            buf += topDictLength;

            // Font header subrs.
            globalSubrs = ReadIndex(buf);

            // CharStrings
            if (topDict.TryGetValue(DictOperator.CharStrings, out ListNode[] charStringsOperands))
            {
                // Example: a CharStrings operand of 1200 means the INDEX begins 1200 bytes after
                // the table start.
                charStrings = ReadIndex(data + charStringsOperands[0].IntValue);
            }
            // Also reached when the operator is present but the INDEX count is zero, since
            // ReadIndex then returns null.
            if (charStrings == null)
            {
                ErrorThrower.ThrowError16();
            }

            // FD arrays
            ReadFontDicts(data);
            if (fontDicts == null)
            {
                ErrorThrower.ThrowError15();
            }

            // FD selects
            if (fontDicts.Length > 1)
            {
                // With one font dictionary, FDSelect is not read and fdSelect stays null.
                // CharStringState and Write treat that as every glyph using entry 0.
                ReadFdSelect(data);
            }
        }

        /// <summary>
        /// For the CFF (version 1) table, which parses its own header and indexes and runs its
        /// charstrings through the same interpreter.
        /// </summary>
        private protected CffFont(Dictionary<DictOperator, ListNode[]> topDict, CharString2[] globalSubrs, CharString2[] charStrings, FontDict[] fontDicts, ushort[] fdSelect)
        {
            this.topDict = topDict;
            this.globalSubrs = globalSubrs;
            this.charStrings = charStrings;
            this.fontDicts = fontDicts;
            this.fdSelect = fdSelect;
        }

        /// <summary>
        /// Writes the table at the writer's current position and appends its table record. When
        /// glyphs is null every charstring is kept; otherwise charstrings not in the set become
        /// empty entries. Offsets written inside the table are relative to off, the table start.
        /// </summary>
        internal void Write(FontWriter writer, List<TableRecord> records, HashSet<ushort> glyphs)
        {
            int off = writer.Position;
            TableRecord record = new TableRecord() { Tag = TableTag.CFF2, Offset = off };

            CharString2[] subset = charStrings; // Globally subsetted
            int fontDictCount = fontDicts.Length;
            var info = new TopDictWriteInfo();
            PrivateOffsetInfo[] fontDictInfos = new PrivateOffsetInfo[fontDictCount];
            info.fontDictInfos = fontDictInfos;
            if (glyphs == null)
            {
                for (int i = 0; i < fontDictCount; i++)
                {
                    fontDictInfos[i] = new PrivateOffsetInfo() { IsUsed = true };
                }
            }
            else
            {
                for (int i = 0; i < fontDictCount; i++)
                {
                    fontDictInfos[i] = new PrivateOffsetInfo();
                }

                // Locally subsetted.
                int n = charStrings.Length;
                // The subset keeps the full glyph count with null holes, so glyph ids and the
                // existing FDSelect map stay valid. WriteIndex writes each null as a zero-length
                // entry.
                subset = new CharString2[n];
                for (var i = 0; i < n; i++)
                {
                    if (glyphs.Contains((ushort)i))
                    {
                        subset[i] = charStrings[i];
                        // Each kept glyph marks the font dictionary it uses, so only those
                        // dictionaries get their private data written.
                        fontDictInfos[fdSelect != null ? fdSelect[i] : 0].IsUsed = true;
                    }
                }

                if (fontDictCount == 1)
                {
                    // A single font dictionary is marked used even when no kept glyph refers to
                    // it, so its private dictionary is always written.
                    fontDictInfos[0].IsUsed = true;
                }
            }

            // Header
            writer.WriteUInt24(131077);
            // The two-byte top DICT length is unknown until the dictionary is written, so its spot
            // is skipped and patched afterwards. Example: with the length field at 3 and the
            // dictionary ending at 45, 45 - 3 - 2 = 40 is stored.
            int topDictLengthPos = writer.Position;
            writer.Position += 2; // top dict length
            WriteTopDict(writer, info);
            int topDictEnd = writer.Position;
            writer.Position = topDictLengthPos;
            writer.WriteInt16(topDictEnd - topDictLengthPos - 2); // top dict length
            writer.Position = topDictEnd;

            WriteIndex(writer, globalSubrs);

            // The Charstrings index must follow the Global Subr INDEX (so that local subroutine references are resolved correctly).
            // The Font DICT INDEX, Private DICT, and local subr index may occur in any order, except that the local subr INDEX must follow its corresponding Private DICT.
            if (info.fdSelectOffset > 0)
            {
                // Each offset field recorded by WriteTopDict is -1 when its operator was not
                // written, hence the positive checks. Each part is placed at the current position,
                // and its field is patched with that position minus off.
                WriteFdSelect(writer, info, off);
            }
            if (info.charStringsOffset > 0) {
                // The CharStrings offset becomes the position where the INDEX is about to start,
                // relative to the table.
                int charStringsStart = writer.Position;
                writer.Position = info.charStringsOffset;
                writer.WriteInt32(charStringsStart - off);
                writer.Position = charStringsStart;
                WriteIndex(writer, subset);
            }

            if (info.fdArrayOffset > 0)
            {
                WriteFontDictIndex(writer, info, off);
            }

            // The length is taken before PadToFourBytes, so it excludes the padding.
            record.Length = writer.Position - off;
            records.Add(record);

            writer.PadToFourBytes();
        }

        /// <summary>
        /// Number of entries in the CharStrings INDEX as read; subsetting in Write works on a
        /// separate array and leaves it unchanged.
        /// </summary>
        public int GlyphCount => charStrings.Length;
        public CharString2[] CharStrings2 => charStrings;

        public Dictionary<DictOperator, ListNode[]> TopDict => topDict;
        public static Dictionary<DictOperator, ListNode[]> DefaultOperands => defaultOperands;
        public CharString2[] GlobalSubrs => globalSubrs;
        /// <summary>
        /// Only the first font dictionary's list. With several font dictionaries, a glyph's own
        /// list comes from its FDSelect entry.
        /// </summary>
        public CharString2[] LocalSubrs => fontDicts[0].LocalSubrs;
        public bool HasFontDicts => fontDicts.Length > 1;
        public FontDict[] FontDicts => fontDicts;
        public ushort[] FdSelect => fdSelect;
        /// <summary>
        /// Falls back to 193 when the top DICT has no maxstack, the same value defaultOperands
        /// lists.
        /// </summary>
        public int MaxStack => (topDict.TryGetValue(DictOperator.maxstack, out ListNode[] maxStack) ? maxStack[0].IntValue : 193);

        /// <summary>
        /// Leaves fontDicts null when the top DICT has no FDArray or the INDEX count is not
        /// positive; the constructor treats that as an error. Otherwise each entry is parsed as a
        /// font DICT, and its Private operand is followed to the private dictionary and local
        /// subroutines.
        /// </summary>
        private unsafe void ReadFontDicts(byte* data) // font dict
        {
            if (!topDict.TryGetValue(DictOperator.FDArray, out ListNode[] fdArrayOperands))
            {
                return;
            }

            byte* buf = data + fdArrayOperands[0].IntValue;
            // The FDArray INDEX count is 32 bits wide, as in every INDEX this class reads.
            int count = BigEndian.ReadInt32(buf);

            if (count > 0)
            {
                FontDict[] dicts = new FontDict[count];
                fontDicts = dicts;

                // ReadOffsets leaves buf on the byte before the entry data, so adding the 1-based
                // offsets lands on each entry. With offsets 1, 20 and 45, entry 0 spans buf+1 up
                // to buf+20 and entry 1 spans buf+20 up to buf+45.
                var offsets = ReadOffsets(ref buf, count);

                for (int i = 0; i < count; i++)
                {
                    var dict = ReadDict(buf + offsets[i], buf + offsets[i + 1]);
                    // Private offsets are relative to the table start, so the table pointer data
                    // is passed, not buf.
                    var privateDict = ReadPrivateDict(data, dict);

                    FontDict fontDict;
                    if (privateDict != null)
                    {
                        fontDict = new FontDict(dict, privateDict.Item1, privateDict.Item2);
                    }
                    else
                    {
                        fontDict = new FontDict(dict, null, null);
                    }

                    dicts[i] = fontDict;
                }
            }
        }

        /// <summary>
        /// Writes the FDArray INDEX, then appends the private dictionaries, patching the FDArray
        /// offset in the top DICT and the size and offset placeholders inside each font DICT. The
        /// offset size depends on the total data length, so the entries are first written behind
        /// room for 4-byte offsets. They are moved up once the real offset size is known, and
        /// positions recorded in the meantime are corrected by the same shift.
        /// </summary>
        private void WriteFontDictIndex(FontWriter writer, TopDictWriteInfo info, int tableOffset)
        {
            PrivateOffsetInfo[] infos = info.fontDictInfos;

            int start = writer.Position;
            writer.Position = info.fdArrayOffset;
            writer.WriteInt32(start - tableOffset); // naive

            int count = fontDicts.Length;
            // With no font dictionaries only a zero count is written, with no offSize byte, as
            // WriteIndex also does.
            if (count == 0)
            {
                writer.Position = start;
                writer.WriteInt32(0);
                return;
            }

            int[] ends = new int[count];

            // Room for the largest layout: a 4-byte count, a 1-byte offSize and count + 1
            // four-byte offsets. Example: count 2 gives start + 4 + 1 + 12 = start + 17.
            int dataStart = count * sizeof(int) + start + 1 + 8;
            writer.Position = dataStart;
            for (int i = 0; i < count; i++)
            {
                WriteFontDict(writer, infos[i], fontDicts[i]);
                ends[i] = writer.Position;
            }

            writer.Position = start;
            writer.WriteInt32(count);  // count
            int offsetsEnd = dataStart;
            // Total length of the font DICT data. Offsets are 1-based, so the last stored offset
            // is this value plus one.
            int lastOffset = ends[count - 1] - dataStart; // last offset
            // A total below 255 keeps the last offset within one byte. Offsets then end at start +
            // 4 + 1 + (count + 1), which is start + 8 for count 2, so data reserved at start + 17
            // moves back by 9.
            if (lastOffset < 255)
            {
                // offsets are at the current position
                offsetsEnd = count + start + 6;

                writer.WriteByte(1); // offsize
                writer.WriteByte(1);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteUInt8(ends[i] - dataStart + 1);
                }
            }
            else if (lastOffset < 65535)
            {
                // offsets are at the current position
                offsetsEnd = count * 2 + start + 7;

                writer.WriteByte(2); // offsize
                writer.WriteUInt16(1);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt16(ends[i] - dataStart + 1);
                }
            }
            else if (lastOffset < 16777215)
            {
                // offsets are at the current position
                offsetsEnd = count * 3 + start + 8;

                writer.WriteByte(3); // offsize
                writer.WriteUInt24(1);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteUInt24(ends[i] - dataStart + 1);
                }
            }
            else
            {
                writer.WriteByte(4); // offsize
                writer.WriteInt32(1);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt32(ends[i] - dataStart + 1);
                }
            }

            // move the font dicts right behind the offsets
            var shift = dataStart - offsetsEnd;
            // When 4-byte offsets were chosen, offsetsEnd equals dataStart and shift is 0, so
            // nothing moves.
            if (shift > 0)
            {
                writer.MoveData(offsetsEnd, dataStart);
            }

            // Private dictionaries go after everything written so far, each followed by its local
            // subroutine INDEX.
            writer.Position = writer.Length;
            for (int i = 0; i < count; i++)
            {
                var fontDict = fontDicts[i];
                var offsetInfo = infos[i];
                // SubrsOffset is -1 for a font DICT without a Private operator. For the others it
                // holds the position of the 32-bit private offset placeholder, and PrivateOffset
                // holds the 16-bit size placeholder.
                if (offsetInfo.SubrsOffset > 0)
                {
                    int privateStart = writer.Position;
                    int privateSize = 0;
                    // An unused or absent private dictionary still gets its placeholders patched,
                    // with size 0 and the offset of the current end.
                    if (offsetInfo.IsUsed && fontDict.PrivateDict != null)
                    {
                        privateSize = WritePrivateDict(writer, fontDict.PrivateDict, fontDict.LocalSubrs);
                    }

                    // patch the private dict size
                    writer.Position = offsetInfo.PrivateOffset - shift;
                    // Positions were recorded before the entries moved, hence minus shift. For
                    // example, a placeholder noted at start + 20 with a shift of 9 is now at start
                    // + 11.
                    writer.WriteWord(privateSize);

                    // patch the private dict offset
                    writer.Position = offsetInfo.SubrsOffset - shift;
                    writer.WriteInt32(privateStart - tableOffset);

                    // restore
                    writer.Position = writer.Length;
                }
            }
        }

        /// <summary>
        /// Builds a per-glyph array of font-dictionary indexes from FDSelect format 0, 3 or 4; any
        /// other format leaves every glyph on entry 0. Each range is filled up to the next range's
        /// first glyph, and reading stops once that glyph reaches the glyph count.
        /// </summary>
        private unsafe void ReadFdSelect(byte* data) // fdselect
        {
            if (!topDict.TryGetValue(DictOperator.FDSelect, out ListNode[] fdSelectOperands))
            {
                return;
            }

            byte* buf = data + fdSelectOperands[0].IntValue;
            int format = *buf;
            int glyphCount = charStrings.Length;

            ushort[] map = new ushort[glyphCount];

            // (In all cases, the range ending sentinel of the last range is not stored – and can be calculated by reference to the charstrings INDEX.)
            if (format == 0)
            {
                // Format 0 is one byte per glyph after the format byte.
                buf++;
                for (int i = 0; i < glyphCount; i++)
                {
                    map[i] = buf[i];
                }
            }
            else if (format == 3)
            {
                // Format 3 layout: format byte, 16-bit range count, then 3-byte ranges of first
                // glyph and one-byte index, closed by a 16-bit sentinel. The first range's first
                // glyph sits at offset 3, and buf then moves to that range's index byte.
                int first = BigEndian.ReadUInt16AsInt32(buf + 3);
                int renrevo = first;
                buf += 5;
                while (first < glyphCount)
                {
                    ushort fd = *buf;
                    // Reads the next range's first glyph, or the sentinel after the last range.
                    // Example: ranges (0, fd 0) and (10, fd 1) with sentinel 25 for 25 glyphs map
                    // glyphs 0 to 9 to 0 and glyphs 10 to 24 to 1.
                    first = BigEndian.ReadUInt16AsInt32(buf + 1);
                    for (; renrevo < first; renrevo++)
                    {
                        map[renrevo] = fd;
                    }

                    buf += 3;
                }
            }
            else if (format == 4)
            {
                // Format 4 widens the count and first glyphs to 32 bits and the index to 16 bits.
                // The first range's glyph therefore sits at offset 5, and each range takes 6
                // bytes.
                int first = BigEndian.ReadInt32(buf + 5);
                int renrevo = first;
                buf += 9;
                while (first < glyphCount)
                {
                    ushort fd = BigEndian.ReadUInt16BigEndian(buf);
                    first = BigEndian.ReadInt32(buf + 2);
                    for (; renrevo < first; renrevo++)
                    {
                        map[renrevo] = fd;
                    }

                    buf += 6;
                }
            }

            fdSelect = map;
        }

        /// <summary>
        /// Writes the glyph-to-font-dictionary map after patching the FDSelect offset in the top
        /// DICT. With more than 256 font dictionaries it writes format 4. Otherwise it tries format
        /// 3 and falls back to format 0 when format 3 would be larger.
        /// </summary>
        private void WriteFdSelect(FontWriter writer, TopDictWriteInfo info, int tableOffset)
        {
            int start = writer.Position;
            writer.Position = info.fdSelectOffset; // patch
            writer.WriteInt32(start - tableOffset);
            writer.Position = start;

            int count = fdSelect.Length;
            if (count == 0)
            {
                // An empty map is written as just the format 0 byte.
                writer.WriteByte(0);
                return;
            }

            // FormatSelect
            int longRangeCount;
            ushort longCurrent;

            // For CID-keyed fonts the number of font dictionaries may exceed 255.
            if (fontDicts.Length > 256)
            {
                // Format 4: a 32-bit range count placeholder, then ranges of 32-bit first glyph
                // and 16-bit index, then a 32-bit sentinel equal to the glyph count.
                writer.WriteByte(4);

                // placeholder
                writer.Position += 4;
                
                // uint16[]
                longRangeCount = 1;
                longCurrent = fdSelect[0];
                // The first range always starts at glyph 0. Each change of index closes the
                // current range by writing its index followed by the first glyph of the next
                // range.
                writer.WriteInt32(0);
                
                for (int i = 1; i < count; i++)
                {
                    var fd = fdSelect[i];
                    if (fd != longCurrent)
                    {
                        writer.WriteUInt16(longCurrent);
                        writer.WriteInt32(i);
                        longCurrent = fd;

                        longRangeCount++;
                    }
                }
                writer.WriteUInt16(longCurrent);
                writer.WriteInt32(count);

                int position = writer.Position;
                writer.Position = start + 1;
                // Back-patches the range count just after the format byte.
                writer.WriteInt32(longRangeCount);

                writer.Position = position;
                return;
            }

            // Format 3 stores each index in one byte, so values are cast to byte.
            writer.WriteByte(3);
            
            // placeholder
            writer.Position += 2;

            ushort rangeCount = 1;
            byte current = (byte)fdSelect[0];
            writer.WriteUInt16(0);
            for (int i = 1; i < count; i++)
            {
                var fd = (byte)fdSelect[i];
                if (fd != current)
                {
                    writer.WriteByte(current);
                    writer.WriteInt16(i);
                    current = fd;

                    rangeCount++;
                }
            }
            writer.WriteByte(current);
            writer.WriteInt16(count);

            int end = writer.Position;
            // Format 3 takes 5 + 3 * ranges bytes and format 0 takes count + 1, so the range form
            // is kept only when it is no larger. Example: [0,0,1,1,1] gives 11 bytes against 6, so
            // format 0 is written instead.
            if (end - start <= count + 1)
            {
                writer.Position = start + 1;
                writer.WriteUInt16(rangeCount);
                writer.Position = end;
                return;
            }

            writer.Position = start;

            // Truncating the writer to start discards the format 3 attempt before format 0 is
            // written in its place.
            writer.Length = start;
            writer.WriteByte(0);
            for (int i = 0; i < count; i++)
            {
                writer.WriteUInt8(fdSelect[i]);
            }
        }

        /// <summary>
        /// Follows a font DICT's Private operand (size, then table-relative offset) to parse the
        /// private dictionary and, if it has Subrs, the local subroutine INDEX. Returns null when
        /// there is no Private operand or its size is 0.
        /// </summary>
        private unsafe Tuple<Dictionary<DictOperator, ListNode[]>, CharString2[]> ReadPrivateDict(byte* data, Dictionary<DictOperator, ListNode[]> fontDict)
        {
            if (!fontDict.TryGetValue(DictOperator.Private, out ListNode[] values))
            {
                return null;
            }

            int size = values[0].IntValue; // size
            if (size == 0)
            {
                return null;
            }

            // skip size
            data += values[1].IntValue;

            // private dict
            Dictionary<DictOperator, ListNode[]> dict = ReadDict(data, data + size);

            CharString2[] subrs = null;
            if (dict.TryGetValue(DictOperator.Subrs, out values))
            {
                // Subrs is relative to the private dictionary's own start, where data now points.
                // Example: Private 40 1000 with Subrs 40 puts the local subroutines at table
                // offset 1040.
                subrs = ReadIndex(data + values[0].IntValue);
            }

            return new Tuple<Dictionary<DictOperator, ListNode[]>, CharString2[]>(dict, subrs);
        }

        /// <summary>
        /// Reads a CFF2 INDEX (32-bit count, offSize, count + 1 offsets, then data) into one
        /// CharString2 per entry, passing the entry number as its glyph index. A zero count returns
        /// null rather than an empty array. Zero-length entries stay null, which matches how
        /// WriteIndex writes null items.
        /// </summary>
        private unsafe CharString2[] ReadIndex(byte* ptr)
        {
            int count = BigEndian.ReadInt32(ptr);
            if (count == 0)
            {
                return null;
            }
            CharString2[] result = new CharString2[count];

            int[] offsets = ReadOffsets(ref ptr, count);

            // Entry i spans offsets[i] to offsets[i+1]. ptr already sits one byte before the data,
            // so the first offset, normally 1, points at the entry's first byte.
            int end = offsets[0];
            for (int i = 0; i < count; i++)
            {
                int start = end;
                end = offsets[i + 1];
                int length = end - start;
                if (length > 0)
                {
                    // These charstrings are lazily evaluated.
                    byte[] bytes = CoreUtilities.CopyToNewArray(ptr + start, length);
                    result[i] = new CharString2(bytes, i);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes items as a CFF2 INDEX using the smallest offset size that fits the total data
        /// length. Null items take no bytes and show up as equal consecutive offsets. A null or
        /// empty array writes only a zero count.
        /// </summary>
        private static void WriteIndex(FontWriter writer, CharString2[] items)
        {
            int count = (items != null ? items.Length : 0);
            writer.WriteInt32(count);

            if (count == 0)
            {
                return;
            }

            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                var item = items[i];
                if (item != null)
                {
                    offset += item.Data.Length;
                }
            }

            // The last offset is total + 1, so a total below 255 fits in one byte. Example: items
            // of 10 bytes, null and 20 bytes give total 30, offSize 1, and offsets 1, 11, 11, 31.
            if (offset < 255)
            {
                writer.WriteByte(1); // offsize

                offset = 1;
                for (int i = 0; i < count; i++)
                {
                    writer.WriteUInt8(offset);

                    var item = items[i];
                    if (item != null)
                    {
                        offset += item.Data.Length;
                    }
                }
                writer.WriteUInt8(offset); // last offset
            }
            else if (offset < 65535)
            {
                writer.WriteByte(2); // offsize
                
                offset = 1;
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt16(offset);

                    var item = items[i];
                    if (item != null)
                    {
                        offset += item.Data.Length;
                    }
                }
                writer.WriteInt16(offset); // last offset
            }
            else if (offset < 16777215)
            {
                writer.WriteByte(3); // offsize

                offset = 1;
                for (int i = 0; i < count; i++)
                {
                    writer.WriteUInt24(offset);

                    var item = items[i];
                    if (item != null)
                    {
                        offset += item.Data.Length;
                    }
                }
                writer.WriteUInt24(offset); // last offset
            }
            else
            {
                writer.WriteByte(4); // offsize

                offset = 1; // first offset is always 1
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt32(offset);

                    var item = items[i];
                    if (item != null)
                    {
                        offset += item.Data.Length;
                    }
                }
                writer.WriteInt32(offset); // last offset
            }

            // Data follows the offsets in the same order, skipping null items so the offsets stay
            // correct.
            for (int i = 0; i < count; i++)
            {
                var item = items[i];
                if (item != null)
                {
                    writer.WriteBytes(item.Data);
                }
            }
        }

        /// <summary>
        /// Reads count + 1 offsets after the INDEX's 4-byte count and offSize byte, and leaves ptr
        /// on the last offset byte, the byte before the data. INDEX offsets are 1-based, so ptr +
        /// offset then addresses the data directly. An offSize other than 1 to 4 leaves every
        /// offset 0.
        /// </summary>
        private static unsafe int[] ReadOffsets(ref byte* ptr, int count)
        {
            byte* buf = ptr;
            int offSize = buf[4];

            int[] offsets = new int[count + 1];

            // skip hdr
            buf += 5;
            switch (offSize)
            {
                case 1:
                    // Unlike the other sizes, this loop indexes buf without moving it, so buf is
                    // moved past all count + 1 offsets afterwards.
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = buf[i];
                    }
                    // skip offsets
                    buf += count + 1;

                    break;

                case 2:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BigEndian.ReadUInt16AsInt32(buf);
                        buf += 2; // sizeof short
                    }

                    break;

                case 3:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BigEndian.ReadUInt24AsInt32(buf);
                        buf += 3;
                    }

                    break;
                case 4:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BigEndian.ReadInt32(buf);
                        buf += 4;
                    }

                    break;
            }
            
            // "ptr" is passed by reference. This is for the pointer to continue reading the next data.
            ptr = buf - 1;

            return offsets;
        }

        /// <summary>
        /// Parses a DICT between ptr and end. Operands pile up in order until an operator byte; a
        /// known operator stores them under its DictOperator, and an unknown one discards them.
        /// Keys are added with Dictionary.Add, so an operator that appears twice throws
        /// ArgumentException.
        /// </summary>
        private static unsafe Dictionary<DictOperator, ListNode[]> ReadDict(byte* ptr, byte* end)
        {
            Dictionary<DictOperator, ListNode[]> result = new Dictionary<DictOperator, ListNode[]>();

            List<ListNode> operand = new List<ListNode>();
            // Number of masters, derived from the first blend in this dictionary and reused for
            // later ones.
            int masters = 0;
            while (ptr < end)
            {
                int code = ptr[0];

                // operand is a byte.
                if (code >= 32 && code <= 246)
                {
                    // Checked before the operator range, so bytes 32 to 246 are always operands.
                    operand.Add(new IntNode(code - 139));
                    ptr++;
                    continue;
                }

                // operator
                if (code < 26)
                {
                    OperatorDef def = null;
                    if (code != 12) // escape byte
                    {
                        def = OneByteOperators[code];
                        ptr++;
                    }
                    else
                    {
                        code = ptr[1];
                        if (code < 38)
                        {
                            def = TwoByteOperators[code];
                        }
                        ptr += 2;
                    }


                    if (def != null)
                    {
                        if (operand.Count < def.ArgCount)
                        {
                            ErrorThrower.ThrowCffDictOperatorError01(def.Operator, def.ArgCount, operand.Count);
                        }
                        else if (def.Operator == DictOperator.blend)
                        {
                            // blend leaves its n default values for the following operator; the deltas
                            // and n are dropped, as the written font keeps no variation store.
                            int n = operand[operand.Count - 1].IntValue;
                            // Blend operands are n defaults, n deltas for each further master,
                            // then n itself. Example: n 2 with 9 operands gives masters (9 - 1) /
                            // 2 = 4 and drops 2 * 3 + 1 = 7 values, keeping the 2 defaults.
                            if (masters == 0 && n > 0)
                                masters = (operand.Count - 1) / n;
                            // Min keeps the removal within the list.
                            int drop = Math.Min(operand.Count, n * (masters - 1) + 1);
                            operand.RemoveRange(operand.Count - drop, drop);
                            continue;
                        }
                        else
                        {
                            result.Add(def.Operator, operand.ToArray());
                        }
                    }

                    // Also reached for unknown operators, so their operands never carry over to
                    // the next operator.
                    operand.Clear();
                    continue;
                }

                // operand is two bytes. Positive integer.
                if (code >= 247 && code <= 250)
                {
                    // Same two-byte ranges as in charstrings: 108 to 1131 here and -108 to -1131
                    // below.
                    operand.Add(new IntNode((code - 247) * 256 + ptr[1] + 108));
                    ptr += 2;
                    continue;
                }

                // operand is two bytes. Negative integer.
                if (code >= 251 && code <= 254)
                {
                    operand.Add(new IntNode(-(code - 251) * 256 - ptr[1] - 108));
                    ptr += 2;
                    continue;
                }

                if (code == 30)
                {
                    // ReadReal advances ptr itself, past the last byte that holds a nibble.
                    operand.Add(ReadReal(ref ptr));
                    continue;
                }

                if (code == 28)
                {
                    // Bytes 28 and 29 carry signed 16- and 32-bit big-endian integers after the
                    // marker byte.
                    operand.Add(new IntNode(BigEndian.ReadInt16AsInt32(ptr + 1)));
                    ptr += 3;
                    continue;
                }

                if (code != 29)
                {
                    continue;
                }

                operand.Add(new IntNode(BigEndian.ReadInt32(ptr + 1)));
                ptr += 5;
                continue;
            }

            return result;
        }
        /// <summary>
        /// Decodes a real written as nibbles after byte 30: 0 to 9 are digits, 10 is the decimal
        /// point, 11 and 12 start a positive or negative exponent, 14 is a leading minus and 15
        /// ends the value. part is 0 before anything is seen, 1 in the integer part and 2 after the
        /// point or an exponent marker. Example: bytes 30, 0x2A, 0x5F read 2, point, 5, end, giving
        /// 2.5; bytes 30, 0x1C, 0x3F read 1E-3, giving 0.001.
        /// </summary>
        private static unsafe FloatNode ReadReal(ref byte* ptr)
        {
            double value = 0;
            double fraction = 0.1;
            int exponentSign = 0;
            int exponent = 0;
            var p = ptr + 1;

            int part = 0;
            int current = 0;
            int nibble = 0;
            bool high = true;
            bool negative = false;
            do
            {
                if (high)
                {
                    current = *p;
                    nibble = current >> 4;
                    high = false;
                    p++;
                }
                else
                {
                    nibble = current & 0xf;
                    high = true;
                }

                // Digits go to the integer part until part reaches 2, then to the fraction until
                // an exponent marker appears, and after that to the exponent.
                if (nibble <= 9)
                {
                    if (part < 2)
                    {
                        value = (value * 10) + nibble;
                        part = 1;
                    }
                    else if (exponentSign == 0)
                    {
                        value += fraction * nibble;
                        fraction *= 0.1;
                    }
                    else
                    {
                        exponent = exponent * 10 + nibble;
                    }
                    continue;
                }

                // A minus counts only before any digit or point has been read.
                if (part == 0 && nibble == 14)
                {
                    negative = true;
                    part = 1;
                    continue;
                }

                if (part < 2 && nibble == 10)
                {
                    part = 2;
                    continue;
                }
                if (exponentSign == 0)
                {
                    if (nibble == 11)
                    {
                        exponentSign = 1;
                        part = 2;
                    }
                    else if (nibble == 12)
                    {
                        exponentSign = -1;
                        part = 2;
                    }
                }
            }
            while (nibble != 15); // end of entry

            if (negative)
            {
                value = -value;
            }

            if (exponentSign != 0)
            {
                value *= Math.Pow(10, exponent * exponentSign);
            }

            // The returned DataNode keeps every byte from the 30 marker to the last byte read, so
            // WriteOperands reproduces the exact encoding instead of re-encoding the float.
            int length = (int)(p - ptr);
            byte[] bytes = CoreUtilities.CopyToNewArray(ptr, length);
            ptr = p;

            return new DataNode((float)value, bytes);
        }

        /// <summary>
        /// Writes the top DICT in DictOperator order and drops vstore. CharStrings, FDArray and
        /// FDSelect get 5-byte 32-bit placeholders whose positions go into info for Write to patch.
        /// FDSelect is written only with more than one font dictionary, matching the reader, which
        /// ignores it otherwise.
        /// </summary>
        private void WriteTopDict(FontWriter writer, TopDictWriteInfo info) // font header dict
        {
            ListNode[][] operands = ToOperandArray(topDict);

            // -1 marks an absent operator; Write tests these fields with > 0.
            info.charStringsOffset = -1;
            info.fdArrayOffset = -1;
            info.fdSelectOffset = -1;
            for (int i = 0; i < operands.Length; i++)
            {
                var values = operands[i];
                if (values == null)
                {
                    continue;
                }

                var op = (DictOperator)i;
                switch (op)
                {
                    case DictOperator.vstore:
                        continue;
                    case DictOperator.CharStrings:
                        info.charStringsOffset = WriteInt32Placeholder(writer);
                        WriteOperator(writer, op);
                        continue;
                    case DictOperator.FDArray:
                        info.fdArrayOffset = WriteInt32Placeholder(writer);
                        WriteOperator(writer, op);
                        continue;
                    case DictOperator.FDSelect:
                        if (fontDicts.Length <= 1)
                        {
                            continue;
                        }
                        info.fdSelectOffset = WriteInt32Placeholder(writer);
                        WriteOperator(writer, op);
                        continue;
                }

                WriteOperands(writer, values);
                WriteOperator(writer, op);
            }
        }

        /// <summary>
        /// Only Private and FontMatrix are kept in a written font DICT; other keys are dropped.
        /// Private gets a 3-byte size placeholder and a 5-byte offset placeholder, which
        /// WriteFontDictIndex patches once the private dictionary has been placed.
        /// </summary>
        private void WriteFontDict(FontWriter writer, PrivateOffsetInfo offsetInfo, FontDict fontDict)
        {
            offsetInfo.SubrsOffset = -1;
            if (fontDict.FontDict2.TryGetValue(DictOperator.Private, out ListNode[] values))
            {
                // push placeholders for the private dict size and offset
                offsetInfo.PrivateOffset = WriteInt16Placeholder(writer);
                offsetInfo.SubrsOffset = WriteInt32Placeholder(writer);
                WriteOperator(writer, DictOperator.Private);
            }

            if (fontDict.FontDict2.TryGetValue(DictOperator.FontMatrix, out values))
            {
                WriteOperands(writer, values);
                WriteOperator(writer, DictOperator.FontMatrix);
            }
        }

        // Returns size of private dict
        private int WritePrivateDict(FontWriter writer, Dictionary<DictOperator, ListNode[]> dict, CharString2[] subrs)
        {
            // Writes every private operator except vsindex, in DictOperator order; blend never
            // appears because ReadDict never stores it. Subrs is written as a 16-bit placeholder
            // and then patched with the dictionary's own length, since its offset counts from the
            // private dictionary's start and the subroutine INDEX is written right after it.
            int off = writer.Position;

            ListNode[][] operands = ToOperandArray(dict);
            int subrsPos = -1;
            for (int i = 0; i < operands.Length; i++)
            {
                var values = operands[i];
                if (values == null)
                {
                    continue;
                }

                var op = (DictOperator)i;
                switch (op)
                {
                    case DictOperator.vsindex:
                        continue;
                    case DictOperator.Subrs:
                        subrsPos = WriteInt16Placeholder(writer);
                        WriteOperator(writer, op);
                        continue;
                }

                WriteOperands(writer, values);
                WriteOperator(writer, op);
            }

            int end = writer.Position;
            if (subrsPos > 0)
            {
                writer.Position = subrsPos;
                // Example: a 30-byte private dictionary gets Subrs 30, and the INDEX starts 30
                // bytes after the dictionary's start. The returned size excludes the INDEX.
                writer.WriteWord(end - off);

                writer.Position = end;
                WriteIndex(writer, subrs);
            }

            return end - off;
        }

        /// <summary>
        /// Turns the map into an array indexed by DictOperator value, with null for absent
        /// operators, which fixes the order in which the writers emit them.
        /// </summary>
        private static ListNode[][] ToOperandArray(Dictionary<DictOperator, ListNode[]> dict)
        {
            ListNode[][] result = new ListNode[OperatorCount][];
            for (int i = 0; i < OperatorCount; i++)
            {
                if (dict.TryGetValue((DictOperator)i, out ListNode[] values))
                {
                    result[i] = values;
                }
            }

            return result;
        }

        // Size 3, returns the position of the 2 byte value
        private static int WriteInt16Placeholder(FontWriter writer)
        {
            // The 28 marker fixes the encoding at 3 bytes, so a later patch overwrites only the
            // value and never changes the dictionary's length.
            writer.WriteByte(28); // operator
            writer.WriteShort(-1); // 2 bytes placeholder

            return writer.Position - 2;
        }

        private static int WriteInt32Placeholder(FontWriter writer)
        {
            // The 29 marker fixes a 5-byte encoding in the same way, so any 32-bit offset can be
            // patched in later.
            writer.WriteByte(29); // operator
            writer.WriteInt32(-1); // placeholder

            return writer.Position - 4;
        }

        /// <summary>
        /// Reals are written back from the raw bytes a DataNode kept; any other FloatNode reaches
        /// ErrorThrower. Integers take the shortest encoding that ReadDict decodes back.
        /// </summary>
        private static void WriteOperands(FontWriter writer, ListNode[] operands)
        {
            for (int i = 0; i < operands.Length; i++)
            {
                var operand = operands[i];
                if (operand is FloatNode real)
                {
                    var data = real as DataNode;
                    if (data == null)
                    {
                        ErrorThrower.ThrowError13();
                    }
                    writer.WriteBytes(data.Data);
                    continue;
                }

                int value = operand.IntValue;
                if (value < 108 && value >= -107)
                {
                    writer.WriteUInt8(value + 139);
                    continue;
                }

                // Example: 500 becomes 392, giving first byte 248. The pair 248, 136 decodes back
                // to (248 - 247) * 256 + 136 + 108 = 500.
                if (value < 1132 && value >= 108)
                {
                    value -= 108;
                    writer.WriteUInt8((value >> 8) + 247);
                    writer.WriteUInt8(value);
                    continue;
                }

                if (value < -107 && value >= -1131)
                {
                    // Negative values mirror this: -500 becomes 392, with first byte 252.
                    value = -(value + 108);
                    writer.WriteUInt8((value >> 8) + 251);
                    writer.WriteUInt8(value);
                    continue;
                }

                if (value < 32768 && value >= -32768)
                {
                    writer.WriteByte(28);
                    writer.WriteWord(value);
                    continue;
                }

                writer.WriteByte(29);
                writer.WriteInt32(value);
            }
        }

        private static void WriteOperator(FontWriter writer, DictOperator op)
        {
            // Every DictOperator has an entry, so the lookup finds one. Two-byte entries begin
            // with the escape byte 12.
            byte[] bytes = operatorBytes[op];
            writer.WriteByte(bytes[0]);
            if (bytes.Length > 1)
            {
                writer.WriteByte(bytes[1]);
            }
        }
        #endregion

        /// <summary>
        /// Character strings
        /// </summary>
        public partial class CharString2
        {
            /// <summary>
            /// Execute checks this against the nesting count kept in the shared state.
            /// </summary>
            const int MaxDepth = 10; // Maximum number of nested recursions
            /// <summary>
            /// Evaluates to 512 and is passed to the NodeList constructor for the operand stack.
            /// </summary>
            const int StackCapacity = (1024 + 1) / 2;

            private readonly byte[] data;
            /// <summary>
            /// Cached result of GetCommands: null until first built, and null again after
            /// ClearCommands.
            /// </summary>
            private FloatPair[] commands;

            /// <summary>
            /// Used only to pick the font dictionary through FDSelect when this charstring is run
            /// as a glyph.
            /// </summary>
            private readonly int glyphIndex;
            private float left;
            private float bottom;
            private float right;
            private float top;

            internal CharString2(byte[] data, int glyphIndex)
            {
                this.data = data;
                this.glyphIndex = glyphIndex;
            }

            public byte[] Data => data;
            public float Left { get => this.left; private set => this.left = value; }
            public float Bottom { get => this.bottom; private set => this.bottom = value; }
            public float Right { get => this.right; private set => this.right = value; }
            public float Top { get => this.top; private set => this.top = value; }

            /// <summary>
            /// Shared by the glyph and every subroutine it calls during one GetCommands run. It
            /// holds the operand stack, the current point, the segment list, the nesting depth, the
            /// hint count that sizes masks, and Ended, which stops all levels after endchar.
            /// </summary>
            private class CharStringState // FlatteningContext
            {
                public NodeList operands;
                public List<FloatPair> segments;
                public float CurrentX;
                public float CurrentY;
                public CharString2[] LocalSubrs;
                public CharString2[] GlobalSubrs;
                public int Depth;
                public int HintCount;
                public bool Ended;

                public CharStringState(CffFont font, int glyphIndex) {
                    operands = new NodeList(StackCapacity);
                    segments = new List<FloatPair>();

                    // Without FDSelect, every glyph uses font dictionary 0.
                    int fdIndex = font.fdSelect != null ? font.fdSelect[glyphIndex] : 0;
                    var fontDict = font.fontDicts[fdIndex];
                    this.LocalSubrs = fontDict.LocalSubrs; // Local subrs
                    this.GlobalSubrs = font.globalSubrs; // Global subrs
                }

                public void AddMoveTo()
                {
                    segments.Add(new Offset2(CurrentX, this.CurrentY));
                }
                public void AddLineTo()
                {
                    segments.Add(new Extent(CurrentX, this.CurrentY));
                }
                /// <summary>
                /// Stores the two control points plus the current point as the end, so callers must
                /// move CurrentX and CurrentY to the curve's end before calling.
                /// </summary>
                public void AddCurveTo(float x1, float y1, float x2, float y2) 
                {
                    segments.Add(new FloatRect(x1, y1, x2, y2, CurrentX, this.CurrentY));
                }
            }

            /// <summary>
            /// Listed in the class's own order, not by byte code; the Operators and EscapeOperators
            /// tables map codes to these values.
            /// </summary>
            internal enum CharStringOperator
            {
                HStem,  // hstem
                VStem,  // vstem
                VMoveTo,  // vmoveto
                RLineTo,  // rlineto
                HLineTo,  // hlineto
                VLineTo,  // vlineto
                RRCurveTo,  // rrcurveto
                CallSubr,  // callsubr
                HStemHm,  // hstemhm
                HintMask,  // hintmask
                CntrMask,  // cntrmask
                RMoveTo,  // rmoveto
                HMoveTo,  // hmoveto
                VStemHm,  // vstemhm
                RCurveLine,  // rcurveline
                RLineCurve,  // rlinecurve
                VVCurveTo,  // vvcurveto
                HHCurveTo,  // hhcurveto
                CallGsubr,  // callgsubr
                VHCurveTo,  // vhcurveto
                HVCurveTo,  // hvcurveto

                HFlex,  // hflex
                Flex,  // flex
                HFlex1,  // hflex1
                Flex1,  // flex1
            }

            /// <summary>
            /// One entry of the Operators table, indexed by byte code 0 to 31, or of
            /// EscapeOperators, indexed by escape code minus 34. ArgCount is the minimum stack
            /// depth Interpret requires. Codes 11 and 14 are handled before the lookup, and null
            /// entries skip the operator with its operands left on the stack.
            /// </summary>
            internal class OperatorInfo2
            {
                public CharStringOperator Operator;
                public int ArgCount;
            }

            #region  private and protected members

            /* Operators */
            private static readonly OperatorInfo2[] Operators = new OperatorInfo2[]{
                null, new OperatorInfo2(){Operator = CharStringOperator.HStem, ArgCount=2}, null, new OperatorInfo2(){Operator = CharStringOperator.VStem, ArgCount=2},

                new OperatorInfo2(){Operator = CharStringOperator.VMoveTo, ArgCount=1}, new OperatorInfo2(){Operator = CharStringOperator.RLineTo, ArgCount=2},
                new OperatorInfo2(){Operator = CharStringOperator.HLineTo, ArgCount=1}, new OperatorInfo2(){Operator = CharStringOperator.VLineTo, ArgCount=1},

                new OperatorInfo2(){Operator = CharStringOperator.RRCurveTo, ArgCount=6}, null,
                new OperatorInfo2(){Operator = CharStringOperator.CallSubr, ArgCount=1}, null,
                null, null, null, null,
                null, null,

                new OperatorInfo2(){Operator = CharStringOperator.HStemHm, ArgCount=2}, new OperatorInfo2(){Operator = CharStringOperator.HintMask, ArgCount=0},
                new OperatorInfo2(){Operator = CharStringOperator.CntrMask, ArgCount=0}, new OperatorInfo2(){Operator = CharStringOperator.RMoveTo, ArgCount=2},
                new OperatorInfo2(){Operator = CharStringOperator.HMoveTo, ArgCount=1}, new OperatorInfo2(){Operator = CharStringOperator.VStemHm, ArgCount=2},
                new OperatorInfo2(){Operator = CharStringOperator.RCurveLine, ArgCount=8}, new OperatorInfo2(){Operator = CharStringOperator.RLineCurve, ArgCount=8},

                new OperatorInfo2(){Operator = CharStringOperator.VVCurveTo, ArgCount=4}, new OperatorInfo2(){Operator = CharStringOperator.HHCurveTo, ArgCount = 4},
                null,
                new OperatorInfo2(){Operator = CharStringOperator.CallGsubr, ArgCount=1}, new OperatorInfo2(){Operator = CharStringOperator.VHCurveTo, ArgCount=4}, new OperatorInfo2(){Operator = CharStringOperator.HVCurveTo, ArgCount=4},
            };

            /* Escape operators */
            private static readonly OperatorInfo2[] EscapeOperators = new OperatorInfo2[]
            {
                new OperatorInfo2(){Operator = CharStringOperator.HFlex, ArgCount=7}, new OperatorInfo2(){Operator = CharStringOperator.Flex, ArgCount=13},
                new OperatorInfo2(){Operator = CharStringOperator.HFlex1, ArgCount=9}, new OperatorInfo2(){Operator = CharStringOperator.Flex1, ArgCount=11}
            };
            #endregion
        }
    }
}
