using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// The 'CFF ' table (Compact Font Format version 1, Technical Note 5176): the outlines of an
    /// OpenType PostScript font or of an embedded FontFile3. Parses the header, the Name, Top DICT,
    /// String and Global Subr INDEXes, the charset, the encoding and the (CID) font dictionaries;
    /// the Type 2 charstrings run through <see cref="CffFont"/>'s interpreter.
    /// </summary>
    public unsafe partial class CffTable : CffFont
    {
        private readonly byte[] data;
        private readonly Parsed parsed;
        private Dictionary<string, ushort> glyphByName;
        private Dictionary<ushort, ushort> glyphByCid;

        internal CffTable(byte* ptr) : this(Parse(ptr))
        {
        }

        private CffTable(Parsed p) : base(p.TopDict, p.GlobalSubrs, p.CharStrings, p.FontDicts, p.FdSelect)
        {
            parsed = p;
            data = p.Data;
            CharStrings = p.CharStrings;
        }

        /// <summary>Glyph descriptions, indexed by glyph id.</summary>
        public readonly new CharString[] CharStrings;

        /// <summary>True for a CID-keyed font (its Top DICT holds ROS): the charset maps glyph ids to CIDs.</summary>
        public bool IsCIDFont => parsed.IsCid;

        /// <summary>The PostScript name from the Name INDEX.</summary>
        public string FontName => parsed.FontName;

        /// <summary>Scale from character space to em (FontMatrix a, d; 0.001 by default).</summary>
        public float CharSpaceToEmX => parsed.FontMatrix[0];
        public float CharSpaceToEmY => parsed.FontMatrix[3];

        /// <summary>The SID (or, in a CID-keyed font, the CID) the charset gives a glyph.</summary>
        public bool TryGetSID(ushort glyphId, out ushort sid)
        {
            ushort[] charset = parsed.Charset;
            if (glyphId < charset.Length)
            {
                sid = charset[glyphId];
                return true;
            }
            sid = 0;
            return false;
        }

        /// <summary>The glyph id of a glyph name (non-CID fonts).</summary>
        public bool TryGetRENREVO(string name, out ushort glyphId)
        {
            if (glyphByName == null)
            {
                var map = new Dictionary<string, ushort>();
                if (!parsed.IsCid)
                {
                    for (int gid = parsed.Charset.Length - 1; gid >= 0; gid--)
                    {
                        map[GetString(parsed.Charset[gid])] = (ushort)gid;
                    }
                }
                glyphByName = map;
            }
            return glyphByName.TryGetValue(name, out glyphId);
        }

        /// <summary>The glyph id of a CID (CID-keyed fonts) or of a SID.</summary>
        public bool TryGetRENREVO(ushort cid, out ushort glyphId)
        {
            if (glyphByCid == null)
            {
                var map = new Dictionary<ushort, ushort>();
                for (int gid = parsed.Charset.Length - 1; gid >= 0; gid--)
                {
                    map[parsed.Charset[gid]] = (ushort)gid;
                }
                glyphByCid = map;
            }
            return glyphByCid.TryGetValue(cid, out glyphId);
        }

        /// <summary>The glyph id of a character code through the font's encoding (Standard encoding when none is given).</summary>
        public ushort GetRenrevo(byte code)
        {
            if (parsed.Encoding != null)
            {
                return parsed.Encoding[code];
            }
            string name = EncodingTable.Secondary?.GlyphNames[code];
            return name != null && TryGetRENREVO(name, out ushort gid) ? gid : (ushort)0;
        }

        /// <summary>The string for a SID: a standard string or one of the String INDEX.</summary>
        public string GetString(int sid)
        {
            if (sid < StandardStrings.Length)
            {
                return StandardStrings[sid];
            }
            sid -= StandardStrings.Length;
            return sid < parsed.Strings.Length ? parsed.Strings[sid] : string.Empty;
        }

        /// <summary>Writes the whole table (glyphs null) or a subset in which the other glyphs are empty.</summary>
        public void WriteSubset(FontWriter fw, HashSet<ushort> glyphs)
        {
            ToFontWriter(fw, glyphs);
        }

        /// <summary>
        /// Writes the table. A subset keeps every glyph id (CIDs and glyph ids stay valid) but
        /// replaces the charstrings of glyphs not in the set by an empty endchar; the new
        /// CharStrings INDEX goes at the end and the Top DICT is rewritten to point at it.
        /// </summary>
        public void ToFontWriter(FontWriter fw, HashSet<ushort> glyphs)
        {
            if (glyphs == null)
            {
                fw.WriteBytes(data);
                return;
            }

            Parsed p = parsed;
            // Everything after the Global Subr INDEX moves by delta, the size change of the Top DICT.
            int fixedTopLength = EncodeTopDict(p.TopDictOps, 0, 0, 0).Length;
            int topIndexLength = 2 + 1 + 2 * 4 + fixedTopLength;
            int delta = (p.HeaderAndNameEnd + topIndexLength + (p.GsubrEnd - p.StringStart)) - p.GsubrEnd;
            int charStringsPos = data.Length + delta;

            byte[][] items = new byte[CharStrings.Length][];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = glyphs.Contains((ushort)i) || CharStrings[i] == null ? (CharStrings[i]?.Data ?? EmptyGlyph) : EmptyGlyph;
            }
            byte[] charStringsIndex = WriteIndex(items);
            byte[] fdArrayIndex = null;
            int fdArrayPos = 0;
            if (p.FdArrayDicts != null)
            {
                fdArrayPos = charStringsPos + charStringsIndex.Length;
                var dicts = new byte[p.FdArrayDicts.Count][];
                for (int i = 0; i < dicts.Length; i++)
                {
                    dicts[i] = EncodeDict(p.FdArrayDicts[i], op => op == 18, delta);
                }
                fdArrayIndex = WriteIndex(dicts);
            }
            byte[] top = EncodeTopDict(p.TopDictOps, charStringsPos, fdArrayPos, delta);

            fw.WriteBytes(Slice(data, 0, p.HeaderAndNameEnd));
            fw.WriteBytes(WriteIndex(new[] { top }, 4));
            fw.WriteBytes(Slice(data, p.StringStart, data.Length - p.StringStart));
            fw.WriteBytes(charStringsIndex);
            if (fdArrayIndex != null)
            {
                fw.WriteBytes(fdArrayIndex);
            }
        }

        private static readonly byte[] EmptyGlyph = { 14 };

        private object glyphCache;

        /// <summary>The glyph bitmap cache a renderer keeps with the table (null until made).</summary>
        internal object at => glyphCache;

        /// <summary>The glyph cache, made by the factory on first use.</summary>
        internal object c(Func<object> factory)
        {
            lock (this)
            {
                return glyphCache ?? (glyphCache = factory());
            }
        }

        /// <summary>
        /// A glyph description. Its commands are those of <see cref="CffFont.CharString2"/>;
        /// the bounds are known once the commands were made.
        /// </summary>
        public new class CharString : CharString2
        {
            internal CharString(byte[] data, int glyphIndex) : base(data, glyphIndex)
            {
            }

            public float XMin => Left;
            public float YMin => Bottom;
            public float XMax => Right;
            public float YMax => Top;

            internal FloatPair[] b(CffFont font) => GetCommands(font);
            internal void c(CffFont font) => ClearCommands(font);

            /// <summary>Makes the commands (and so the bounds) of the glyph.</summary>
            internal void EnsureParsed(CffFont font) => GetCommands(font);

            /// <summary>The Type 2 charstring operators (CFF2 interprets the same set).</summary>
            internal enum CharStringCommand
            {
                HStem, VStem, VMoveTo, RLineTo, HLineTo, VLineTo, RRCurveTo, CallSubr, Return, EndChar,
                HStemHm, HintMask, CntrMask, RMoveTo, HMoveTo, VStemHm, RCurveLine, RLineCurve,
                VVCurveTo, HHCurveTo, CallGsubr, VHCurveTo, HVCurveTo, HFlex, Flex, HFlex1, Flex1,
            }
        }

        #region parsing

        private sealed class Parsed
        {
            public byte[] Data;
            public int HeaderAndNameEnd, TopDictStart, TopDictEnd, StringStart, GsubrEnd;
            public string FontName;
            public string[] Strings;
            public List<KeyValuePair<int, double[]>> TopDictOps;
            public List<List<KeyValuePair<int, double[]>>> FdArrayDicts;
            public bool IsCid;
            public float[] FontMatrix = { 0.001f, 0, 0, 0.001f, 0, 0 };
            public ushort[] Charset;
            public ushort[] Encoding;
            public Dictionary<DictOperator, ListNode[]> TopDict = new Dictionary<DictOperator, ListNode[]>();
            public CharString2[] GlobalSubrs;
            public CharString[] CharStrings;
            public FontDict[] FontDicts;
            public ushort[] FdSelect;
        }

        private static Parsed Parse(byte* ptr)
        {
            int hdrSize = ptr[2];
            // Name INDEX
            int pos = hdrSize;
            var names = ReadIndexItems(ptr, ref pos);
            int nameEnd = pos;
            int topStart = pos;
            var tops = ReadIndexItems(ptr, ref pos);
            int topEnd = pos;
            int stringStart = pos;
            var strings = ReadIndexItems(ptr, ref pos);
            var gsubrs = ReadIndexItems(ptr, ref pos);
            int gsubrEnd = pos;
            if (tops.Count == 0)
            {
                ErrorThrower.ThrowError16();
            }

            var p = new Parsed
            {
                HeaderAndNameEnd = nameEnd,
                TopDictStart = topStart,
                TopDictEnd = topEnd,
                StringStart = stringStart,
                GsubrEnd = gsubrEnd,
                FontName = names.Count > 0 ? Latin1(ptr, names[0]) : string.Empty,
            };
            p.Strings = new string[strings.Count];
            for (int i = 0; i < strings.Count; i++)
            {
                p.Strings[i] = Latin1(ptr, strings[i]);
            }
            p.TopDictOps = ReadDict(ptr, tops[0].Key, tops[0].Key + tops[0].Value);
            var top = ToMap(p.TopDictOps);
            p.IsCid = top.ContainsKey(1230);
            if (top.TryGetValue(1207, out double[] fm) && fm.Length >= 6)
            {
                p.FontMatrix = Array.ConvertAll(fm, v => (float)v);
            }
            p.TopDict[DictOperator.FontMatrix] = Array.ConvertAll(p.FontMatrix, v => (ListNode)new FloatNode(v));

            p.GlobalSubrs = ToCharStrings(ptr, gsubrs);
            if (!top.TryGetValue(17, out double[] cs) || cs.Length == 0)
            {
                ErrorThrower.ThrowError16();
            }
            int csPos = (int)cs[0];
            var csItems = ReadIndexItems(ptr, ref csPos);
            int glyphCount = csItems.Count;
            p.CharStrings = new CharString[glyphCount];
            for (int i = 0; i < glyphCount; i++)
            {
                p.CharStrings[i] = new CharString(Copy(ptr, csItems[i]), i);
            }
            int dataLength = csPos;

            // Private DICTs and their local subrs: one per FDArray entry in a CID-keyed font.
            if (top.TryGetValue(1236, out double[] fdArray) && fdArray.Length > 0)
            {
                int fdPos = (int)fdArray[0];
                var fdItems = ReadIndexItems(ptr, ref fdPos);
                dataLength = Math.Max(dataLength, fdPos);
                p.FdArrayDicts = new List<List<KeyValuePair<int, double[]>>>();
                p.FontDicts = new FontDict[fdItems.Count];
                for (int i = 0; i < fdItems.Count; i++)
                {
                    var fd = ReadDict(ptr, fdItems[i].Key, fdItems[i].Key + fdItems[i].Value);
                    p.FdArrayDicts.Add(fd);
                    p.FontDicts[i] = ReadFontDict(ptr, ToMap(fd), ref dataLength);
                }
                if (top.TryGetValue(1237, out double[] fdSel) && fdSel.Length > 0)
                {
                    p.FdSelect = ReadFdSelect(ptr, (int)fdSel[0], glyphCount);
                }
            }
            else
            {
                p.FontDicts = new[] { ReadFontDict(ptr, top, ref dataLength) };
            }

            p.Charset = ReadCharset(ptr, top.TryGetValue(15, out double[] charset) ? (int)charset[0] : 0, glyphCount);
            if (!p.IsCid && top.TryGetValue(16, out double[] enc) && enc[0] > 1)
            {
                p.Encoding = ReadEncoding(ptr, (int)enc[0], p.Charset);
            }
            else if (!p.IsCid && top.TryGetValue(16, out enc) && enc[0] == 1)
            {
                p.Encoding = null; // Expert encoding: codes go by glyph name like Standard.
            }

            // The table's bytes: up to the furthest structure read.
            int end = Math.Max(dataLength, gsubrEnd);
            foreach (var kv in p.TopDictOps)
            {
                if (kv.Key == 18 && kv.Value.Length >= 2)
                {
                    end = Math.Max(end, (int)(kv.Value[0] + kv.Value[1]));
                }
            }
            p.Data = Copy(ptr, new KeyValuePair<int, int>(0, end));
            return p;
        }

        private static FontDict ReadFontDict(byte* ptr, Dictionary<int, double[]> dict, ref int dataLength)
        {
            if (!dict.TryGetValue(18, out double[] priv) || priv.Length < 2 || priv[0] == 0)
            {
                return new FontDict(new Dictionary<DictOperator, ListNode[]>(), null, null);
            }
            int size = (int)priv[0];
            int offset = (int)priv[1];
            dataLength = Math.Max(dataLength, offset + size);
            var privateOps = ToMap(ReadDict(ptr, offset, offset + size));
            CharString2[] subrs = null;
            if (privateOps.TryGetValue(19, out double[] subrsOffset))
            {
                int subrPos = offset + (int)subrsOffset[0];
                var items = ReadIndexItems(ptr, ref subrPos);
                dataLength = Math.Max(dataLength, subrPos);
                subrs = ToCharStrings(ptr, items);
            }
            return new FontDict(new Dictionary<DictOperator, ListNode[]>(), new Dictionary<DictOperator, ListNode[]>(), subrs);
        }

        private static CharString2[] ToCharStrings(byte* ptr, List<KeyValuePair<int, int>> items)
        {
            if (items.Count == 0)
            {
                return null;
            }
            var result = new CharString2[items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new CharString(Copy(ptr, items[i]), i);
            }
            return result;
        }

        private static ushort[] ReadFdSelect(byte* ptr, int pos, int glyphCount)
        {
            var result = new ushort[glyphCount];
            int format = ptr[pos++];
            if (format == 0)
            {
                for (int i = 0; i < glyphCount; i++)
                {
                    result[i] = ptr[pos + i];
                }
            }
            else if (format == 3)
            {
                int ranges = ReadUInt16(ptr, pos);
                pos += 2;
                for (int r = 0; r < ranges; r++)
                {
                    int first = ReadUInt16(ptr, pos);
                    int fd = ptr[pos + 2];
                    int next = ReadUInt16(ptr, pos + 3);
                    for (int g = first; g < next && g < glyphCount; g++)
                    {
                        result[g] = (ushort)fd;
                    }
                    pos += 3;
                }
            }
            return result;
        }

        private static ushort[] ReadCharset(byte* ptr, int offset, int glyphCount)
        {
            var result = new ushort[glyphCount];
            if (offset <= 2)
            {
                // Predefined charsets (ISOAdobe, Expert, ExpertSubset): glyph id i has SID i for ISOAdobe.
                for (int i = 0; i < glyphCount; i++)
                {
                    result[i] = (ushort)i;
                }
                return result;
            }
            int pos = offset;
            int format = ptr[pos++];
            int gid = 1;
            while (gid < glyphCount)
            {
                if (format == 0)
                {
                    result[gid++] = (ushort)ReadUInt16(ptr, pos);
                    pos += 2;
                    continue;
                }
                int first = ReadUInt16(ptr, pos);
                int left = format == 1 ? ptr[pos + 2] : ReadUInt16(ptr, pos + 2);
                pos += format == 1 ? 3 : 4;
                for (int i = 0; i <= left && gid < glyphCount; i++)
                {
                    result[gid++] = (ushort)(first + i);
                }
            }
            return result;
        }

        private static ushort[] ReadEncoding(byte* ptr, int offset, ushort[] charset)
        {
            var result = new ushort[256];
            int pos = offset;
            int format = ptr[pos++];
            if ((format & 0x7f) == 0)
            {
                int count = ptr[pos++];
                for (int gid = 1; gid <= count; gid++)
                {
                    result[ptr[pos++]] = (ushort)gid;
                }
            }
            else
            {
                int ranges = ptr[pos++];
                int gid = 1;
                for (int r = 0; r < ranges; r++)
                {
                    int first = ptr[pos];
                    int left = ptr[pos + 1];
                    pos += 2;
                    for (int i = 0; i <= left && first + i < 256; i++)
                    {
                        result[first + i] = (ushort)gid++;
                    }
                }
            }
            if ((format & 0x80) != 0)
            {
                // Supplements: extra codes for glyphs named by SID.
                int count = ptr[pos++];
                for (int i = 0; i < count; i++)
                {
                    int code = ptr[pos];
                    int sid = ReadUInt16(ptr, pos + 1);
                    pos += 3;
                    int gid = Array.IndexOf(charset, (ushort)sid);
                    if (gid > 0)
                    {
                        result[code] = (ushort)gid;
                    }
                }
            }
            return result;
        }

        private static int ReadUInt16(byte* ptr, int pos) => (ptr[pos] << 8) | ptr[pos + 1];

        /// <summary>Reads an INDEX at pos (moved past it); returns each item's start and length.</summary>
        private static List<KeyValuePair<int, int>> ReadIndexItems(byte* ptr, ref int pos)
        {
            var result = new List<KeyValuePair<int, int>>();
            int count = ReadUInt16(ptr, pos);
            if (count == 0)
            {
                pos += 2;
                return result;
            }
            int offSize = ptr[pos + 2];
            int offsets = pos + 3;
            int dataStart = offsets + (count + 1) * offSize - 1;
            int prev = ReadOffset(ptr, offsets, offSize);
            for (int i = 1; i <= count; i++)
            {
                int next = ReadOffset(ptr, offsets + i * offSize, offSize);
                result.Add(new KeyValuePair<int, int>(dataStart + prev, next - prev));
                prev = next;
            }
            pos = dataStart + prev;
            return result;
        }

        private static int ReadOffset(byte* ptr, int pos, int offSize)
        {
            int v = 0;
            for (int i = 0; i < offSize; i++)
            {
                v = (v << 8) | ptr[pos + i];
            }
            return v;
        }

        /// <summary>Reads a DICT: operator (12 x as 1200 + x) with its operands, in order.</summary>
        private static List<KeyValuePair<int, double[]>> ReadDict(byte* ptr, int pos, int end)
        {
            var result = new List<KeyValuePair<int, double[]>>();
            var operands = new List<double>();
            while (pos < end)
            {
                int b0 = ptr[pos];
                if (b0 <= 21)
                {
                    int op = b0;
                    pos++;
                    if (b0 == 12)
                    {
                        op = 1200 + ptr[pos++];
                    }
                    result.Add(new KeyValuePair<int, double[]>(op, operands.ToArray()));
                    operands.Clear();
                }
                else if (b0 == 28)
                {
                    operands.Add((short)ReadUInt16(ptr, pos + 1));
                    pos += 3;
                }
                else if (b0 == 29)
                {
                    operands.Add((ptr[pos + 1] << 24) | (ptr[pos + 2] << 16) | (ptr[pos + 3] << 8) | ptr[pos + 4]);
                    pos += 5;
                }
                else if (b0 == 30)
                {
                    pos++;
                    var sb = new System.Text.StringBuilder();
                    bool done = false;
                    while (!done && pos < end)
                    {
                        int b = ptr[pos++];
                        for (int n = 0; n < 2 && !done; n++)
                        {
                            int nibble = n == 0 ? b >> 4 : b & 0xf;
                            switch (nibble)
                            {
                                case 0xa: sb.Append('.'); break;
                                case 0xb: sb.Append('E'); break;
                                case 0xc: sb.Append("E-"); break;
                                case 0xe: sb.Append('-'); break;
                                case 0xf: done = true; break;
                                case 0xd: break;
                                default: sb.Append((char)('0' + nibble)); break;
                            }
                        }
                    }
                    double.TryParse(sb.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double real);
                    operands.Add(real);
                }
                else if (b0 >= 32 && b0 <= 246)
                {
                    operands.Add(b0 - 139);
                    pos++;
                }
                else if (b0 >= 247 && b0 <= 250)
                {
                    operands.Add((b0 - 247) * 256 + ptr[pos + 1] + 108);
                    pos += 2;
                }
                else if (b0 >= 251 && b0 <= 254)
                {
                    operands.Add(-(b0 - 251) * 256 - ptr[pos + 1] - 108);
                    pos += 2;
                }
                else
                {
                    pos++; // reserved
                }
            }
            return result;
        }

        private static Dictionary<int, double[]> ToMap(List<KeyValuePair<int, double[]>> ops)
        {
            var map = new Dictionary<int, double[]>();
            foreach (var kv in ops)
            {
                map[kv.Key] = kv.Value;
            }
            return map;
        }

        #endregion

        #region writing

        /// <summary>The Top DICT with its offset operators written as 5-byte integers, so its size does not depend on them.</summary>
        private static byte[] EncodeTopDict(List<KeyValuePair<int, double[]>> ops, int charStrings, int fdArray, int delta)
        {
            var list = new List<KeyValuePair<int, double[]>>();
            foreach (var kv in ops)
            {
                double[] v = (double[])kv.Value.Clone();
                switch (kv.Key)
                {
                    case 17: v = new double[] { charStrings }; break;
                    case 1236: v = new double[] { fdArray }; break;
                    case 15: case 16: if (v.Length > 0 && v[0] > 2) v[0] += delta; break;
                    case 1237: if (v.Length > 0) v[0] += delta; break;
                    case 18: if (v.Length > 1) v[1] += delta; break;
                }
                list.Add(new KeyValuePair<int, double[]>(kv.Key, v));
            }
            return EncodeDict(list, op => op == 15 || op == 16 || op == 17 || op == 18 || op == 1236 || op == 1237, 0);
        }

        /// <summary>Encodes a DICT; the operands of the given offset operators go as 5-byte integers (Private's offset moved by delta).</summary>
        private static byte[] EncodeDict(List<KeyValuePair<int, double[]>> ops, Func<int, bool> isOffset, int delta)
        {
            var ms = new List<byte>();
            foreach (var kv in ops)
            {
                bool offset = isOffset(kv.Key);
                for (int i = 0; i < kv.Value.Length; i++)
                {
                    double v = kv.Value[i];
                    if (offset && kv.Key == 18 && i == 1 && delta != 0)
                    {
                        v += delta;
                    }
                    if (offset || (v == Math.Floor(v) && Math.Abs(v) < int.MaxValue))
                    {
                        int n = (int)v;
                        ms.Add(29);
                        ms.Add((byte)(n >> 24));
                        ms.Add((byte)(n >> 16));
                        ms.Add((byte)(n >> 8));
                        ms.Add((byte)n);
                    }
                    else
                    {
                        EncodeReal(ms, v);
                    }
                }
                if (kv.Key >= 1200)
                {
                    ms.Add(12);
                    ms.Add((byte)(kv.Key - 1200));
                }
                else
                {
                    ms.Add((byte)kv.Key);
                }
            }
            return ms.ToArray();
        }

        private static void EncodeReal(List<byte> ms, double v)
        {
            string s = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture).Replace("E-", "c").Replace("E+", "b").Replace("E", "b");
            var nibbles = new List<int>();
            foreach (char c in s)
            {
                nibbles.Add(c == '.' ? 0xa : c == 'b' ? 0xb : c == 'c' ? 0xc : c == '-' ? 0xe : c - '0');
            }
            nibbles.Add(0xf);
            if ((nibbles.Count & 1) != 0)
            {
                nibbles.Add(0xf);
            }
            ms.Add(30);
            for (int i = 0; i < nibbles.Count; i += 2)
            {
                ms.Add((byte)((nibbles[i] << 4) | nibbles[i + 1]));
            }
        }

        private static byte[] WriteIndex(byte[][] items, int offSize = 4)
        {
            var ms = new List<byte>();
            ms.Add((byte)(items.Length >> 8));
            ms.Add((byte)items.Length);
            if (items.Length == 0)
            {
                return ms.ToArray();
            }
            ms.Add((byte)offSize);
            int offset = 1;
            for (int i = 0; i <= items.Length; i++)
            {
                for (int k = offSize - 1; k >= 0; k--)
                {
                    ms.Add((byte)(offset >> (8 * k)));
                }
                if (i < items.Length)
                {
                    offset += items[i].Length;
                }
            }
            foreach (var item in items)
            {
                ms.AddRange(item);
            }
            return ms.ToArray();
        }

        private static byte[] Slice(byte[] src, int start, int length)
        {
            var result = new byte[length];
            Buffer.BlockCopy(src, start, result, 0, length);
            return result;
        }

        private static byte[] Copy(byte* ptr, KeyValuePair<int, int> item)
        {
            var result = new byte[item.Value];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = ptr[item.Key + i];
            }
            return result;
        }

        private static string Latin1(byte* ptr, KeyValuePair<int, int> item)
        {
            var chars = new char[item.Value];
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)ptr[item.Key + i];
            }
            return new string(chars);
        }

        #endregion
    }
}
