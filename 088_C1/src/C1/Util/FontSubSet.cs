/*
 * Parses tables of a TrueType or OpenType font into instance fields: horizontal and vertical
 * metrics from hmtx and vmtx, character-to-glyph maps from the cmap subtables, GSUB lookups built
 * into typed subtable objects, and GPOS value records. Each table arrives as a stream from
 * GetFontTableStream and is read with a BigEndianBinaryReader, and a missing table counts as
 * success. Most subtable readers seek to an absolute offset inside the table and restore the
 * reader's position in a finally block, so the caller can keep reading its own offset arrays in
 * sequence. GSUB subtables attach to the last lookup in _gsubLookupList, so ReadGsubLookup adds a
 * lookup before parsing its subtables, and ReadCMap reads hmtx before the cmap.
 */
#pragma warning disable CS0162 // Unreachable code detected
#pragma warning disable CS0219 // Unused variable
#pragma warning disable CS0414 // Unused variable (assigned but never used)
using System;
using System.IO;
using System.Collections.Generic;

namespace C1.Util
{
    [System.CLSCompliant(false)]
    internal partial class FontSubSet
    {
        #region fields/properties

        /// <summary>
        /// Static, so one map keyed by FontKey is shared by all instances of the class.
        /// </summary>
        private static Dictionary<FontKey, FontSubSet> _fontSubSetCache;

        /// <summary>
        /// Key this instance was built for; the FontKey constructor stores it before calling Init.
        /// </summary>
        internal FontKey _key;

        private string _psName;
        private string _cffFontsTable = null;
        private string _globalString = null;
        /// <summary>
        /// Must be set before ReadHmtx runs: it sizes the advance array and sets how many metric
        /// pairs are read, while _numGlyphs sizes the bearing array.
        /// </summary>
        private int _horHeadentryCount;
        /// <summary>
        /// Count of full vertical metric entries; ReadVmtx raises it to _numGlyphs after reading
        /// the trailing top side bearings, so after that call it no longer holds the table's own
        /// entry count.
        /// </summary>
        private int _verHeadentryCount;
        private int _offsetSize;
        private short _minX;
        private short _minY;
        private short _maxX;
        private short _maxY;
        private int _locaOffset;
        private ushort _horiAscender;
        private ushort _horiDescender;
        private ushort _vertAscender;
        private ushort _vertDescender;
        private byte[] _fpanose;
        private ushort _sxHeight;
        private ushort _sCapheight;
        private short _horiLineGap;
        private short _sTypoAscender;
        private short _sTypoDescender;
        private ushort _fsSelection;
        private ushort _usWindowsAscent;
        private ushort _usWindowsDescent;
        private ushort _usWeightClass;
        private short _sSubscriptXSize;
        private short _sSubscriptYSize;
        private short _sSubscriptYOffset;
        private int _charMapOffset;
        private bool _isItalic;
        private float _italicAngle;
        private bool _isFixedPitch;
        private bgg[] _cffKerningInfos;
        /// <summary>
        /// Set by ReadCMap when any encoding record is Windows platform 3, encoding 0; it also lets
        /// a Macintosh format 0 subtable be read when the cmap has more than one record.
        /// </summary>
        private bool _hasSymbolCMap;
        /// <summary>
        /// Filled by ReadCMap from a format 0, a format 6, or a Macintosh format 4 subtable; when
        /// several qualify, the last one in encoding record order is kept.
        /// </summary>
        private Dictionary<ushort, ushort> _macCharList;
        /// <summary>
        /// Filled from a format 4 subtable for Windows Unicode BMP or Unicode platform encodings 1
        /// to 3 (encoding 1 only when no Windows platform 3, encoding 1 record exists); keys are
        /// 16-bit codes.
        /// </summary>
        private Dictionary<ushort, ushort> _format4CharList;
        /// <summary>
        /// Filled from a format 12 subtable and keyed by the full code point, so codes above 0xFFFF
        /// fit.
        /// </summary>
        private Dictionary<int, ushort> _format12CharList;
        private KernSubtable[] _gpos_PairAdjustmentSubtables;
        private bgf[] _gsubScriptList;
        private FeatureTable[] _gsubFeatureList;
        /// <summary>
        /// GSUB lookups in table order; each entry's b list collects the subtables read for it.
        /// Created in the constructor and cleared in place, never replaced, by ResetFields.
        /// </summary>
        private List<bgu> _gsubLookupList;
        private bgf[] _gposScriptList;
        private FeatureTable[] _gposFeatureList;
        private List<bhs> _gposLookupList;
        /// <summary>
        /// One advance per full metric entry, while the bearing arrays have one slot per glyph, of
        /// which only the first metric-count slots are filled from the full entries.
        /// </summary>
        private ushort[] _hmtx_advances;
        private short[] _hmtx_leftSideBearings;
        /// <summary>
        /// Set to the last index of _hmtx_advances, one less than the metric count, and -1 when the
        /// count is zero.
        /// </summary>
        private int _hmtx_flexCount;
        private ushort[] _vmtx_advances;
        private short[] _vmtx_topSideBearings;
        /// <summary>
        /// Last index of _vmtx_advances, set the same way as _hmtx_flexCount.
        /// </summary>
        private int _vmtx_flexCount;
        private int _numGlyphs;

        internal const float c_FlexSlope = 0.017f;

        private int[] _Textsegments;
        private TextFormat _defaultTextFormatOnMainSeg;
        private TextFormat[] _defaultTextFormatOnAll;
        private BidiClass[] _BidiLevel;
        private byte[] _ArabicMap;
        private uint[] _GBKMap;
        private uint[] _BIG5Map;
        private GeneralCategory[] _GeneralCategories;
        private CodePointFlags[] _CodePointFlags;
        private byte[] _ArabicJoiningTypes;
        private ScriptCode[] _Scripts;
        private ScriptExtension[] _ScriptExtensions;
        private ScriptTag[] _ScriptTags;
        private GlyphInfo[] _glyphInfos;
        private int _GlyphsCount;
        private int _charstringsStart;

        private bool hasGsub;
        private bool hasGpos;
        private bool hasVert;

        private const int FLAG_LOW_BYTE = 255;
        private const int FLAG_GLYPH_BASE = 4096;
        private const int FLAG_GLYPH_HMTX = 8192;
        private const int FLAG_GLYPH_VMTX = 12288;
        private const int FLAG_GLYPH_KERNING = 16384;
        private const int FLAG_LOW_BITS = 63;
        private const int FLAG_LIMIT = 125;

        private short[] gbkSTtoTT_GSUB;
        private List<bgb> _GSubLookupTable;
        private bga[] _GSubLookupTableForCid;
        private bool IsGsubCid;
        private bool hasGDEF;
        private bool hasVert2;
        private bool hasVmtx;
        private bool hasVrt2;

        private HashSet<int> _glyphsWordNeedToAdd = new HashSet<int>();
        private HashSet<int> _glyphsWordsNeedToAdd_GPOS = new HashSet<int>();
        private HashSet<int> _glyphsRightNeedToAdd = new HashSet<int>();
        private HashSet<int> _glyphsWordNeedToAdd_Forced = new HashSet<int>();
        private HashSet<int> _glyphsRightNeedToAdd_Forced = new HashSet<int>();
        #endregion
        /// <summary>
        /// Creates the two lookup lists, which ResetFields, AddGsubSubtable and AddGposSubtable use
        /// without null checks.
        /// </summary>
        protected FontSubSet()
        {
            _gsubLookupList = new List<bgu>();
            _gposLookupList = new List<bhs>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the lookup lists exist and _key is set
        /// before Init runs.
        /// </summary>
        protected FontSubSet(FontKey fontKey) : this()
        {
            _key = fontKey;
            Init();
        }

        /// <summary>
        /// Drops parsed results so tables can be parsed again: references are set to null, while
        /// the two lookup lists are cleared in place because they are created once in the
        /// constructor.
        /// </summary>
        private void ResetFields()
        {
            _fpanose = null;
            _macCharList = null;
            _format4CharList = null;
            _format12CharList = null;
            _gsubScriptList = null;
            _gsubFeatureList = null;
            _hmtx_advances = null;
            _vmtx_advances = null;
            _gsubLookupList.Clear();
            _gposScriptList = null;
            _gposFeatureList = null;
            _gposLookupList.Clear();
        }

        /// <summary>
        /// Reads the hmtx table as _horHeadentryCount pairs of a 16-bit advance width and a signed
        /// 16-bit left side bearing. A missing table returns true and leaves the arrays as they
        /// were; both return paths give true.
        /// </summary>
        private bool ReadHmtx()
        {
            using (Stream hmtx = GetFontTableStream("hmtx"))
            {
                if (hmtx == null)
                {
                    return true;
                }
                using (BigEndianBinaryReader reader = new BigEndianBinaryReader(hmtx))
                {
                    // Example: 3 metric entries and 5 glyphs give 3 advances and 5 bearing slots,
                    // of which slots 3 and 4 stay zero here.
                    _hmtx_advances = new ushort[_horHeadentryCount];
                    _hmtx_leftSideBearings = new short[_numGlyphs];
                    _hmtx_flexCount = _horHeadentryCount - 1;
                    for (int i = 0; i < _horHeadentryCount; i++)
                    {
                        _hmtx_advances[i] = reader.ReadUInt16();
                        short leftSideBearing = reader.ReadInt16();
                        // Guards the case where the metric count exceeds the glyph count so the
                        // bearing array cannot overrun; the extra bearings are still read, which
                        // keeps the reader aligned on the next pair.
                        if (i < _hmtx_leftSideBearings.Length)
                        {
                            _hmtx_leftSideBearings[i] = leftSideBearing;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads vmtx the way ReadHmtx reads hmtx, then goes on to the bare top side bearings that
        /// follow the full entries for the remaining glyphs.
        /// </summary>
        private bool ReadVmtx()
        {
            using (Stream vmtx = GetFontTableStream("vmtx"))
            {
                if (vmtx == null)
                {
                    return true;
                }
                using (BigEndianBinaryReader reader = new BigEndianBinaryReader(vmtx))
                {
                    _vmtx_advances = new ushort[_verHeadentryCount];
                    _vmtx_topSideBearings = new short[_numGlyphs];
                    _vmtx_flexCount = _verHeadentryCount - 1;
                    for (int i = 0; i < _verHeadentryCount; i++)
                    {
                        _vmtx_advances[i] = reader.ReadUInt16();
                        short topSideBearing = reader.ReadInt16();
                        if (i < _vmtx_topSideBearings.Length)
                        {
                            _vmtx_topSideBearings[i] = topSideBearing;
                        }
                    }

                    // Reads one top side bearing per glyph beyond the metric entries, using
                    // _verHeadentryCount as the index and advancing it. Example: 3 entries and 5
                    // glyphs read two more values into slots 3 and 4 and leave the count at 5.
                    // When the count already reaches the glyph count, nothing more is read.
                    while (_verHeadentryCount < _numGlyphs)
                    {
                        _vmtx_topSideBearings[_verHeadentryCount] = reader.ReadInt16();
                        _verHeadentryCount++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Parses a format 0 subtable, a fixed 256-entry byte array, into a map in which every code
        /// from 0 to 255 is present and points to its byte-sized glyph id.
        /// </summary>
        private Dictionary<ushort, ushort> ReadCmapTable0(BinaryReader cmapTableReader)
        {
            Dictionary<ushort, ushort> cMap = new Dictionary<ushort, ushort>();

            // The format word was already read by ReadCMap; this skips the 16-bit length and
            // language fields.
            cmapTableReader.BaseStream.Position += 4;
            for (ushort i=0; i<256; i++)
            {
                byte glyph = cmapTableReader.ReadByte();
                cMap.Add(i, glyph);
            }

            return cMap;
        }

        /// <summary>
        /// Parses format 6: a contiguous run of entryCount codes starting at firstCode, each with
        /// its own 16-bit glyph id, after skipping the length and language fields.
        /// </summary>
        private Dictionary<ushort, ushort> ReadCmapTable6(BinaryReader b)
        {
            Dictionary<ushort, ushort> map = new Dictionary<ushort, ushort>();
            b.BaseStream.Position += 4;
            int firstCode = b.ReadUInt16();
            int entryCount = b.ReadUInt16();
            for (int i = 0; i < entryCount; i++)
            {
                ushort glyph = b.ReadUInt16();
                // Example: firstCode 32 and entryCount 3 map codes 32, 33 and 34 to the next three
                // glyph ids in the table.
                map.Add((ushort)(firstCode + i), glyph);
            }
            return map;
        }

        /// <summary>
        /// Parses format 4, the segment mapping: parallel end, start, delta and range offset
        /// arrays, followed by a glyph id array whose length is worked out from the subtable
        /// length.
        /// </summary>
        private Dictionary<ushort, ushort> ReadCmapTable4(BinaryReader b)
        {
            Dictionary<ushort, ushort> map = new Dictionary<ushort, ushort>();

            // The length is read first because it bounds the glyph id array; the language field
            // after it is skipped.
            ushort subtableLength = b.ReadUInt16();
            b.BaseStream.Position = b.BaseStream.Position + 2;
            // The field stores twice the segment count, so it is halved. The six bytes skipped
            // next are the binary search hints, which this linear walk over the segments does not
            // need.
            int segCount = b.ReadUInt16() / 2;
            b.BaseStream.Position = b.BaseStream.Position + 6;

            ushort[] endArr = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                endArr[i] = b.ReadUInt16();
            }
            // Skips the reserved pad word that separates the end codes from the start codes.
            b.BaseStream.Position = b.BaseStream.Position + 2;

            ushort[] startArr = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                startArr[i] = b.ReadUInt16();
            }

            ushort[] idDelta = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                idDelta[i] = b.ReadUInt16();
            }

            ushort[] idOffset = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                idOffset[i] = b.ReadUInt16();
            }

            // Words left after the 16-byte header and pad and the four segment arrays belong to
            // the glyph id array. Example: length 64 with 2 segments gives 64/2 - 8 - 4*2 = 16
            // entries. Clamped at zero for a length too short to hold the segment arrays.
            var range = Math.Max(0, subtableLength / 2 - 8 - 4 * segCount);

            ushort[] rangeArr = new ushort[range];

            for (int i = 0; i < rangeArr.Length; i++)
            {
                rangeArr[i] = b.ReadUInt16();
            }

            for (int n = 0; n < segCount; n++)
            {
                // The narrowing casts inside run unchecked, so they cannot throw even if the build
                // checks arithmetic.
                unchecked
                {
                    // Walks every code in the segment but stops before 0xFFFF, the code covered by
                    // the closing segment, so that code is never mapped.
                    for (int i = startArr[n]; i <= endArr[n] && i != 0xFFFF; i++)
                    {
                        ushort glyph;
                        if (idOffset[n] == 0)
                        {
                            // With no range offset the glyph is the code plus the delta modulo
                            // 65536. Example: code 0x41 with delta 0xFFE3 gives 0x10024, masked to
                            // glyph 0x24.
                            glyph = (ushort)((i + (int)idDelta[n]) & 0xffff);
                        }
                        else
                        {
                            // Turns the range offset, a byte distance from the segment's own slot
                            // in the range offset array, into an index into rangeArr: n + offset/2
                            // words forward, minus the segCount words of that array, plus the
                            // code's distance from the segment start. Example: segCount 2, n 0,
                            // offset 4, start 0x41 and code 0x43 give 0 + 2 - 2 + 2 = 2.
                            var pos = n + idOffset[n] / 2 - segCount + i - startArr[n];
                            // Codes whose computed index falls outside the glyph id array are left
                            // out of the map.
                            if (pos < 0 || pos >= rangeArr.Length)
                                continue;
                            // The value read from the array is shifted by the segment's delta,
                            // modulo 65536.
                            glyph = (ushort)((rangeArr[pos] + idDelta[n]) & 0xffff);
                        }
                        
                        // For a symbol font (IsFontSpecific), codes from 0xF000 to 0xF0FF are
                        // stored under their low byte, so 0xF041 is keyed as 0x41; all other codes
                        // are stored as they are.
                        map.Add((ushort)(IsFontSpecific && (i & 0xff00) == 0xf000 ? i & 255 : i), glyph);
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Parses format 12, groups of 32-bit code ranges, where each group maps codes firstCode
        /// through endCode onto consecutive glyph ids starting at startGlyph.
        /// </summary>
        private Dictionary<int, ushort> ReadCmapTable12(BinaryReader b)
        {
            Dictionary<int, ushort> map = new Dictionary<int, ushort>();
            // Skips the reserved word after the format, reads the 32-bit length, then skips the
            // 32-bit language field to reach the group count.
            b.BaseStream.Position = b.BaseStream.Position + 2;
            Int32 subtableLength = b.ReadInt32();
            b.BaseStream.Position = b.BaseStream.Position + 4;
            Int32 numGroups = b.ReadInt32();
            for (int i = 0; i < numGroups; i++)
            {
                Int32 firstCode = b.ReadInt32();
                Int32 endCode = b.ReadInt32();
                Int32 startGlyph = b.ReadInt32();
                for (Int32 j = firstCode; j <= endCode; j++)
                {
                    // Example: group 0x1F600 to 0x1F602 with startGlyph 900 maps the three codes
                    // to 900, 901 and 902. The glyph id is cast to 16 bits.
                    map.Add(j, (ushort)startGlyph);
                    startGlyph++;
                }
            }
            return map;
        }

        // Reads the cmap table from the font
        protected bool ReadCMap()
        {
            // Horizontal metrics are loaded before any cmap work; ReadCMap returns false only when
            // that step does, and true when the font has no cmap table.
            bool hmtxRead = ReadHmtx();
            if (!hmtxRead)
            {
                return false;
            }
            using (Stream table = GetFontTableStream("cmap"))
            {
                if (table == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader reader = new BigEndianBinaryReader(table))
                {
                    // Skips the cmap version, then reads how many encoding records follow.
                    reader.ReadUInt16();
                    int cmapEntryCount = reader.ReadUInt16();
                    uint[] atableType = new uint[cmapEntryCount];
                    int[] cmapOffset = new int[cmapEntryCount];
                    bool macCMap = false;
                    bool unimacCMap = false;
                    for (int i = 0; i < cmapEntryCount; i++)
                    {
                        // Each record's platform id and encoding id are read together as one
                        // 32-bit value with the platform in the high half, so 0x00030001 is
                        // platform 3, encoding 1 and 0x00010000 is platform 1, encoding 0. The
                        // offset counts from the cmap table start, and the code seeks to it
                        // directly on this stream.
                        atableType[i] = reader.ReadUInt32();
                        cmapOffset[i] = reader.ReadInt32();
                        // This first pass only notes which Windows records exist, because the
                        // choice of subtable in the second pass depends on records that may come
                        // later in the list.
                        if (atableType[i] == 0x00030000)
                        {
                            _hasSymbolCMap = true;
                        }
                        else if (atableType[i] == 0x00030001)
                        {
                            macCMap = true;
                        }
                        else if (atableType[i] == 0x0003000A)
                        {
                            unimacCMap = true;
                        }
                    }

                    for (int i = 0; i < cmapEntryCount; i++)
                    {
                        uint tableType = atableType[i];
                        // Records whose offset falls outside the stream are skipped instead of
                        // seeking past its end.
                        if (cmapOffset[i] < 0 || cmapOffset[i] >= reader.BaseStream.Length)
                        {
                            continue;
                        }
                        reader.BaseStream.Position = cmapOffset[i];
                        // After the format word the reader sits where each ReadCmapTable method
                        // expects to start.
                        int cmapTableFormat = reader.ReadUInt16();
                        switch (cmapTableFormat)
                        {
                            case 0:
                                // A Macintosh platform 1, encoding 0 byte table is used only when
                                // the font also has a Windows symbol record or the cmap has a
                                // single record.
                                if ((_hasSymbolCMap || cmapEntryCount == 1) && tableType == 0x00010000)
                                {
                                    _macCharList = ReadCmapTable0(reader);
                                }
                                break;
                            case 4:
                                // Windows Unicode BMP and Unicode platform encodings 1 to 3 fill
                                // the format 4 list; a Macintosh format 4 table goes to
                                // _macCharList instead, and any other record is ignored.
                                if ((tableType == 0x00030001) || (!macCMap && tableType == 1) || (tableType == 2) || (tableType == 3))
                                {
                                    _format4CharList = ReadCmapTable4(reader);
                                }
                                else if (tableType == 0x00010000)
                                {
                                    _macCharList = ReadCmapTable4(reader);
                                }
                                break;
                            case 6:
                                // Both branches store format 6 data in _macCharList, whether the
                                // record is Macintosh, Windows symbol or Unicode platform encoding
                                // 1 to 3.
                                if (tableType == 0x00010000 || tableType == 0x00030000)
                                {
                                    _macCharList = ReadCmapTable6(reader);
                                }
                                else if (tableType == 1 || tableType == 2 || tableType == 3)
                                {
                                    _macCharList = ReadCmapTable6(reader);
                                }
                                break;
                            case 12:
                                // A Windows encoding 10 record supplies the format 12 list;
                                // Unicode platform encoding 4 is used only when no Windows
                                // encoding 10 record exists.
                                if (tableType == 0x0003000A || (!unimacCMap && tableType == 4))
                                {
                                    _format12CharList = ReadCmapTable12(reader);
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a coverage table at an absolute offset and puts the reader back where it was, so
        /// callers keep reading their own fields in sequence. Format 1 gives a bhl fed each listed
        /// glyph id, format 2 a bhm fed each range; any other format gives null.
        /// </summary>
        private bhk ReadCoverageTable(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                int coverageFormat = reader.ReadUInt16();
                int n;
                switch (coverageFormat)
                {
                    case 1:
                        {
                            int glyphCount = reader.ReadUInt16();
                            bhl simpleTable = new bhl();
                            for (n = 0; n < glyphCount; ++n)
                                simpleTable.a(reader.ReadUInt16());
                            return simpleTable;
                        }
                    case 2:
                        {
                            int rangeCount = reader.ReadUInt16();
                            bhm rangeTable = new bhm();
                            for (n = 0; n < rangeCount; ++n)
                            {
                                ushort rangeStart = reader.ReadUInt16();
                                ushort rangeEnd = reader.ReadUInt16();
                                ushort startIndex = reader.ReadUInt16();
                                // A range is kept only if its start does not exceed its end and
                                // end - start + startIndex fits in 16 bits; the first range
                                // failing this ends the loop, and the ranges already added are
                                // returned. Example: 10 to 20 with startIndex 5 gives 15 and is
                                // kept.
                                if (rangeStart <= rangeEnd && (int)rangeEnd - (int)rangeStart + (int)startIndex <= (int)ushort.MaxValue)
                                    rangeTable.b(rangeStart, rangeEnd, startIndex);
                                else
                                    break;
                            }

                            return rangeTable;
                        }
                }
            }
            finally
            {
                // Restoring in finally also covers the returns inside the switch and any exception
                // from reading past the end of the stream.
                reader.BaseStream.Position = position;
            }
            return null;
        }

        /// <summary>
        /// Reads a class definition table at an absolute offset, restoring the reader afterwards
        /// like ReadCoverageTable. Format 1 passes the start glyph and then each class value to the
        /// bho's a method; format 2 passes each range to the bhp's b method; other formats give
        /// null.
        /// </summary>
        private bhn ReadClassDefTable(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                int tableFormat = reader.ReadUInt16();
                int n;
                switch (tableFormat)
                {
                    case 1:
                        bho format1Table = new bho();
                        format1Table.a(reader.ReadUInt16());
                        int glyphCount1 = (int)reader.ReadUInt16();
                        for (n = 0; n < glyphCount1; ++n)
                            format1Table.a(reader.ReadUInt16());
                        return format1Table;
                    case 2:
                        bhp format2Table = new bhp();
                        ushort numRanges = reader.ReadUInt16();
                        for (n = 0; n < (int)numRanges; ++n)
                        {
                            ushort rangeStart = reader.ReadUInt16();
                            ushort rangeEnd = reader.ReadUInt16();
                            ushort rangeValue = reader.ReadUInt16();
                            // A range whose end is below its start stops the loop, keeping the
                            // ranges read before it.
                            if ((int)rangeEnd >= (int)rangeStart)
                                format2Table.b(rangeStart, rangeEnd, rangeValue);
                            else
                                break;
                        }

                        return format2Table;
                    default:
                        return null;
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Appends a parsed GSUB subtable to the most recently added lookup, which is the one
        /// ReadGsubLookup is reading; with no lookup in the list yet, the subtable is dropped.
        /// </summary>
        private void AddGsubSubtable(bgv subtable)
        {
            int last = _gsubLookupList.Count - 1;
            if (last >= 0)
            {
                _gsubLookupList[last].b.Add(subtable);
            }
        }

        /// <summary>
        /// Same as AddGsubSubtable, for the GPOS lookup list.
        /// </summary>
        private void AddGposSubtable(bht subtable)
        {
            int last = _gposLookupList.Count - 1;
            if (last >= 0)
            {
                _gposLookupList[last].b.Add(subtable);
            }
        }

        /// <summary>
        /// Reads a single substitution subtable. Format 1 stores one signed delta for every covered
        /// glyph; format 2 stores one substitute per covered glyph in coverage order. Other formats
        /// add nothing.
        /// </summary>
        private void ReadSingleSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                ushort substFormat = reader.ReadUInt16();
                ushort coverageOffset = reader.ReadUInt16();
                // ReadCoverageTable restores the position, so the next read continues right after
                // the coverage offset with the format-specific fields.
                bhk coverage = ReadCoverageTable(offset + coverageOffset, reader);
                switch (substFormat)
                {
                    case 1:
                        short deltaGlyphId = reader.ReadInt16();
                        AddGsubSubtable(new bgx(coverage, deltaGlyphId));
                        return;
                    case 2:
                        List<ushort> substitutes = new List<ushort>();
                        ushort glyphCount = reader.ReadUInt16();
                        for (int i = 0; i < glyphCount; i++)
                        {
                            substitutes.Add(reader.ReadUInt16());
                        }
                        AddGsubSubtable(new bgy(coverage, substitutes.ToArray()));
                        return;
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads a multiple substitution subtable: one glyph sequence per covered glyph, in
        /// coverage order.
        /// </summary>
        private void ReadMultipleSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                reader.ReadInt16();
                int coverageOffset = reader.ReadUInt16();
                int sequenceCount = reader.ReadUInt16();
                bhk coverage = ReadCoverageTable(offset + coverageOffset, reader);
                // The subtable is added only when there is at least one sequence, the coverage
                // parsed, and the coverage's e equals the sequence count; otherwise nothing is
                // added for this subtable.
                if (sequenceCount > 0 && coverage != null && coverage.e == sequenceCount)
                {
                    List<ushort[]> sequences = new List<ushort[]>();
                    int[] sequenceOffsets = new int[sequenceCount];
                    for (int i = 0; i < sequenceCount; i++)
                    {
                        // All offsets are read up front because reading each sequence below moves
                        // the reader away from the offset array.
                        sequenceOffsets[i] = reader.ReadUInt16();
                    }
                    for (int i = 0; i < sequenceCount; i++)
                    {
                        int sequenceOffset = sequenceOffsets[i];
                        ushort[] glyphs = null;
                        // A zero offset adds a null entry rather than skipping it, so list
                        // positions still match sequence indices.
                        if (sequenceOffset > 0)
                        {
                            reader.BaseStream.Position = offset + sequenceOffset;
                            int glyphCount = reader.ReadUInt16();
                            glyphs = new ushort[glyphCount];
                            for (int k = 0; k < glyphCount; k++)
                            {
                                glyphs[k] = reader.ReadUInt16();
                            }
                        }
                        sequences.Add(glyphs);
                    }
                    AddGsubSubtable(new bgz(coverage, sequences));
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads an alternate substitution subtable the same way as ReadMultipleSubstitution, one
        /// alternate glyph set per index, with zero offsets again adding null entries.
        /// </summary>
        private void ReadAlternateSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                reader.ReadInt16();
                int coverageOffset = reader.ReadUInt16();
                int alternateSetCount = reader.ReadUInt16();
                bhk coverage = ReadCoverageTable(offset + coverageOffset, reader);
                if (alternateSetCount > 0 && coverage != null && coverage.e == alternateSetCount)
                {
                    List<ushort[]> alternateSets = new List<ushort[]>();
                    int[] setOffsets = new int[alternateSetCount];
                    for (int i = 0; i < alternateSetCount; i++)
                    {
                        setOffsets[i] = reader.ReadUInt16();
                    }
                    for (int i = 0; i < alternateSetCount; i++)
                    {
                        int setOffset = setOffsets[i];
                        ushort[] alternates = null;
                        if (setOffset > 0)
                        {
                            reader.BaseStream.Position = offset + setOffset;
                            int glyphCount = reader.ReadUInt16();
                            alternates = new ushort[glyphCount];
                            for (int k = 0; k < glyphCount; k++)
                            {
                                alternates[k] = reader.ReadUInt16();
                            }
                        }
                        alternateSets.Add(alternates);
                    }
                    AddGsubSubtable(new bha(coverage, alternateSets));
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads a ligature substitution subtable: within each ligature set, every ligature is
        /// parsed by Ligature.a from its absolute offset.
        /// </summary>
        private void ReadLigatureSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                reader.ReadInt16();
                int coverageOffset = reader.ReadUInt16();
                bhk coverage = ReadCoverageTable(offset + coverageOffset, reader);
                // The set count is read after the coverage table; this works because
                // ReadCoverageTable returns the reader to just past the coverage offset.
                int ligatureSetCount = reader.ReadUInt16();
                if (ligatureSetCount > 0 && coverage != null && coverage.e == ligatureSetCount)
                {
                    List<Ligature[]> ligatureSets = new List<Ligature[]>();
                    int[] setOffsets = new int[ligatureSetCount];
                    for (int i = 0; i < ligatureSetCount; i++)
                    {
                        setOffsets[i] = reader.ReadUInt16();
                    }
                    for (int i = 0; i < ligatureSetCount; i++)
                    {
                        int setOffset = setOffsets[i];
                        // A set with a zero offset adds nothing to ligatureSets.
                        if (setOffset > 0)
                        {
                            reader.BaseStream.Position = offset + setOffset;
                            int ligatureCount = reader.ReadUInt16();
                            Ligature[] ligatures = new Ligature[ligatureCount];
                            ligatureSets.Add(ligatures);
                            for (int k = 0; k < ligatureCount; k++)
                            {
                                ushort ligatureOffset = reader.ReadUInt16();
                                // A ligature offset counts from its ligature set, so the absolute
                                // position is subtable offset plus set offset plus ligature
                                // offset; coverage.g(i) is passed for set index i.
                                ligatures[k] = Ligature.a(offset + setOffset + ligatureOffset, reader, coverage.g(i));
                            }
                        }
                    }
                    AddGsubSubtable(new bhb(coverage, ligatureSets));
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads count records at the current position, each a pair of 16-bit values: the sequence
        /// index and the lookup list index. A count of zero returns an empty array.
        /// </summary>
        private bgi[] ReadSubstLookupRecords(int count, BinaryReader reader)
        {
            bgi[] records = new bgi[count];
            for (int i = 0; i < count; i++)
            {
                int sequenceIndex = reader.ReadUInt16();
                int lookupListIndex = reader.ReadUInt16();
                records[i] = new bgi(sequenceIndex, lookupListIndex);
            }
            return records;
        }

        /// <summary>
        /// Reads rule sets for context and chaining context subtables. The rule argument serves as
        /// a prototype: its runtime type picks the record layout (chained when it is a bgm) and is
        /// instantiated once per rule. A zero set offset leaves a null slot; otherwise each set
        /// becomes a bgq over its rules.
        /// </summary>
        private bgq[] ReadRuleSets(long offset, int[] ruleSetOffsets, BinaryReader reader, bgj rule)
        {
            bool isChained = rule is bgm;
            bgq[] ruleSets = new bgq[ruleSetOffsets.Length];
            for (int i = 0; i < ruleSetOffsets.Length; i++)
            {
                bgq ruleSet = null;
                int setOffset = ruleSetOffsets[i];
                if (setOffset > 0)
                {
                    reader.BaseStream.Position = offset + setOffset;
                    int ruleCount = reader.ReadUInt16();
                    int[] ruleOffsets = new int[ruleCount];
                    bgj[] rules = new bgj[ruleCount];
                    for (int k = 0; k < ruleCount; k++)
                    {
                        ruleOffsets[k] = reader.ReadUInt16();
                    }
                    for (int k = 0; k < ruleCount; k++)
                    {
                        // A fresh instance per rule, allowing non-public constructors through the
                        // true argument, so rules never share one object; the parameter is
                        // overwritten because from here on only its type is needed.
                        rule = (bgj)Activator.CreateInstance(rule.GetType(), true);
                        int ruleOffset = ruleOffsets[k];
                        // A rule with a zero offset is still stored, as a new instance with no
                        // fields read.
                        if (ruleOffset > 0)
                        {
                            reader.BaseStream.Position = offset + setOffset + ruleOffset;
                            ushort[] backtrack = null;
                            if (isChained)
                            {
                                backtrack = new ushort[reader.ReadUInt16()];
                                for (int m = 0; m < backtrack.Length; m++)
                                {
                                    backtrack[m] = reader.ReadUInt16();
                                }
                            }
                            // Non-chained rules keep the glyph count and substitution count side
                            // by side here; chained rules carry their substitution count after the
                            // lookahead array instead.
                            int glyphCount = reader.ReadUInt16();
                            int substCount = isChained ? 0 : reader.ReadUInt16();
                            // The input array omits the first glyph, which the subtable's coverage
                            // or class matches, so a glyph count of 3 stores 2 entries; a count of
                            // 0 gives an empty array.
                            ushort[] input = glyphCount > 0 ? new ushort[glyphCount - 1] : new ushort[0];
                            for (int m = 0; m < input.Length; m++)
                            {
                                input[m] = reader.ReadUInt16();
                            }
                            ushort[] lookahead = null;
                            if (isChained)
                            {
                                lookahead = new ushort[reader.ReadUInt16()];
                                for (int m = 0; m < lookahead.Length; m++)
                                {
                                    lookahead[m] = reader.ReadUInt16();
                                }
                            }
                            if (isChained)
                            {
                                substCount = reader.ReadUInt16();
                            }
                            // The lookup records follow the last array in both layouts, so the
                            // reader is already positioned on them.
                            bgi[] records = ReadSubstLookupRecords(substCount, reader);
                            rule.a = records;
                            rule.b = glyphCount;
                            rule.c = input;
                            if (isChained)
                            {
                                ((bgm)rule).a = backtrack;
                                ((bgm)rule).d = lookahead;
                            }
                        }
                        rules[k] = rule;
                    }
                    ruleSet = new bgq(rules, true);
                }
                ruleSets[i] = ruleSet;
            }
            return ruleSets;
        }

        /// <summary>
        /// Reads a context substitution subtable in one of three formats: glyph rule sets (1),
        /// class rule sets with a class definition (2), or one coverage table per input position
        /// (3). Other formats add nothing.
        /// </summary>
        private void ReadContextSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                int coverageOffset;
                bhk coverage;
                bgq[] ruleSets;
                short substFormat = reader.ReadInt16();
                switch (substFormat)
                {
                    case 1:
                        {
                            coverageOffset = reader.ReadUInt16();
                            int ruleSetCount = reader.ReadUInt16();
                            int[] ruleSetOffsets = new int[ruleSetCount];
                            for (int i = 0; i < ruleSetCount; i++)
                            {
                                ruleSetOffsets[i] = reader.ReadUInt16();
                            }
                            coverage = ReadCoverageTable(offset + coverageOffset, reader);
                            // The new bgj here, and the new bgk in format 2, only choose the rule
                            // type that ReadRuleSets instantiates.
                            ruleSets = ReadRuleSets(offset, ruleSetOffsets, reader, new bgj());
                            AddGsubSubtable(new bhd(coverage, ruleSets));
                            return;
                        }
                    case 2:
                        {
                            coverageOffset = reader.ReadUInt16();
                            ushort classDefOffset = reader.ReadUInt16();
                            ushort classSetCount = reader.ReadUInt16();
                            int[] classSetOffsets = new int[classSetCount];
                            for (int i = 0; i < classSetCount; i++)
                            {
                                classSetOffsets[i] = reader.ReadUInt16();
                            }
                            coverage = ReadCoverageTable(offset + coverageOffset, reader);
                            bhn classDef = ReadClassDefTable(offset + classDefOffset, reader);
                            ruleSets = ReadRuleSets(offset, classSetOffsets, reader, new bgk());
                            AddGsubSubtable(new bhe(coverage, ruleSets, classDef));
                            return;
                        }
                    case 3:
                        {
                            int glyphCount = reader.ReadUInt16();
                            int substCount = reader.ReadUInt16();
                            int[] coverageOffsets = new int[glyphCount];
                            for (int i = 0; i < glyphCount; i++)
                            {
                                coverageOffsets[i] = reader.ReadUInt16();
                            }
                            bhk[] coverages = new bhk[glyphCount];
                            for (int i = 0; i < glyphCount; i++)
                            {
                                int tableOffset = coverageOffsets[i];
                                // A zero offset leaves a null coverage at that position.
                                coverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                            }
                            // Lookup records follow the coverage offsets directly; each coverage
                            // read restores the reader, so it is already at them.
                            bgi[] records = ReadSubstLookupRecords(substCount, reader);
                            AddGsubSubtable(new bhf(coverages, records));
                            return;
                        }
                    default:
                        return;
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Chaining counterpart of ReadContextSubstitution with the same three formats, where each
        /// rule also carries backtrack and lookahead context. Format 2 reads three class
        /// definitions, each null when its offset is zero.
        /// </summary>
        private void ReadChainingContextSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                int coverageOffset;
                bhk coverage;
                bgq[] ruleSets;
                short substFormat = reader.ReadInt16();
                switch (substFormat)
                {
                    case 1:
                        {
                            coverageOffset = reader.ReadUInt16();
                            int ruleSetCount = reader.ReadUInt16();
                            int[] ruleSetOffsets = new int[ruleSetCount];
                            for (int i = 0; i < ruleSetCount; i++)
                            {
                                ruleSetOffsets[i] = reader.ReadUInt16();
                            }
                            coverage = ReadCoverageTable(offset + coverageOffset, reader);
                            ruleSets = ReadRuleSets(offset, ruleSetOffsets, reader, new bgn());
                            AddGsubSubtable(new bhg(coverage, ruleSets));
                            return;
                        }
                    case 2:
                        {
                            coverageOffset = reader.ReadUInt16();
                            int backtrackClassDefOffset = reader.ReadUInt16();
                            ushort inputClassDefOffset = reader.ReadUInt16();
                            int lookaheadClassDefOffset = reader.ReadUInt16();
                            ushort classSetCount = reader.ReadUInt16();
                            int[] classSetOffsets = new int[classSetCount];
                            for (int i = 0; i < classSetCount; i++)
                            {
                                classSetOffsets[i] = reader.ReadUInt16();
                            }
                            coverage = ReadCoverageTable(offset + coverageOffset, reader);
                            // ReadRuleSets leaves the reader inside the rule data, which does not
                            // matter here because each class definition below seeks to its own
                            // absolute offset.
                            ruleSets = ReadRuleSets(offset, classSetOffsets, reader, new bgo());
                            bhn backtrackClassDef = backtrackClassDefOffset > 0 ? ReadClassDefTable(offset + backtrackClassDefOffset, reader) : null;
                            bhn inputClassDef = inputClassDefOffset > 0 ? ReadClassDefTable(offset + inputClassDefOffset, reader) : null;
                            bhn lookaheadClassDef = lookaheadClassDefOffset > 0 ? ReadClassDefTable(offset + lookaheadClassDefOffset, reader) : null;
                            AddGsubSubtable(new bhh(coverage, ruleSets, backtrackClassDef, inputClassDef, lookaheadClassDef));
                            return;
                        }
                    case 3:
                        {
                            int backtrackCount = reader.ReadUInt16();
                            int[] backtrackOffsets = new int[backtrackCount];
                            for (int i = 0; i < backtrackCount; i++)
                            {
                                backtrackOffsets[i] = reader.ReadUInt16();
                            }
                            int inputCount = reader.ReadUInt16();
                            int[] inputOffsets = new int[inputCount];
                            for (int i = 0; i < inputCount; i++)
                            {
                                inputOffsets[i] = reader.ReadUInt16();
                            }
                            int lookaheadCount = reader.ReadUInt16();
                            int[] lookaheadOffsets = new int[lookaheadCount];
                            for (int i = 0; i < lookaheadCount; i++)
                            {
                                lookaheadOffsets[i] = reader.ReadUInt16();
                            }
                            // The substitution count follows the three offset arrays; the coverage
                            // reads below restore the position, so ReadSubstLookupRecords starts
                            // right after this count.
                            int substCount = reader.ReadUInt16();
                            bhk[] backtrackCoverages = new bhk[backtrackCount];
                            for (int i = 0; i < backtrackCount; i++)
                            {
                                int tableOffset = backtrackOffsets[i];
                                backtrackCoverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                            }
                            bhk[] inputCoverages = new bhk[inputCount];
                            for (int i = 0; i < inputCount; i++)
                            {
                                int tableOffset = inputOffsets[i];
                                inputCoverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                            }
                            bhk[] lookaheadCoverages = new bhk[lookaheadCount];
                            for (int i = 0; i < lookaheadCount; i++)
                            {
                                int tableOffset = lookaheadOffsets[i];
                                lookaheadCoverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                            }
                            bgi[] records = ReadSubstLookupRecords(substCount, reader);
                            AddGsubSubtable(new bhi(backtrackCoverages, inputCoverages, lookaheadCoverages, records));
                            return;
                        }
                    default:
                        return;
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads an extension subtable, which holds a lookup type and a 32-bit offset counted from
        /// this subtable, and parses the target as that type. Only format 1 is read. The result
        /// reaches the current lookup through the normal dispatch.
        /// </summary>
        private void ReadExtensionSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                if (reader.ReadInt16() != 1)
                {
                    return;
                }
                bgr extensionLookupType = (bgr)reader.ReadUInt16();
                int extensionOffset = reader.ReadInt32();
                ReadSubstitutionSubtable(extensionLookupType, offset + extensionOffset, reader);
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Reads a reverse chaining single substitution subtable (format 1 only): a coverage,
        /// backtrack and lookahead coverage tables, and one substitute glyph per entry. All counts
        /// and offsets are read first; the coverages are then read at absolute offsets, each call
        /// restoring the position.
        /// </summary>
        private void ReadReverseChainingSubstitution(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                if (reader.ReadInt16() != 1)
                {
                    return;
                }
                int coverageOffset = reader.ReadUInt16();
                int backtrackCount = reader.ReadUInt16();
                ushort[] backtrackOffsets = new ushort[backtrackCount];
                for (int i = 0; i < backtrackCount; i++)
                {
                    backtrackOffsets[i] = reader.ReadUInt16();
                }
                int lookaheadCount = reader.ReadUInt16();
                ushort[] lookaheadOffsets = new ushort[lookaheadCount];
                for (int i = 0; i < lookaheadCount; i++)
                {
                    lookaheadOffsets[i] = reader.ReadUInt16();
                }
                ushort glyphCount = reader.ReadUInt16();
                ushort[] substitutes = new ushort[glyphCount];
                for (int i = 0; i < glyphCount; i++)
                {
                    substitutes[i] = reader.ReadUInt16();
                }
                bhk coverage = ReadCoverageTable(offset + coverageOffset, reader);
                bhk[] backtrackCoverages = new bhk[backtrackCount];
                for (int i = 0; i < backtrackCount; i++)
                {
                    ushort tableOffset = backtrackOffsets[i];
                    backtrackCoverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                }
                bhk[] lookaheadCoverages = new bhk[lookaheadCount];
                for (int i = 0; i < lookaheadCount; i++)
                {
                    ushort tableOffset = lookaheadOffsets[i];
                    lookaheadCoverages[i] = tableOffset > 0 ? ReadCoverageTable(offset + tableOffset, reader) : null;
                }
                AddGsubSubtable(new bhj(coverage, substitutes, backtrackCoverages, lookaheadCoverages));
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Sends a subtable to its reader by lookup type: bgr.a through bgr.h go to the single,
        /// multiple, alternate, ligature, context, chaining context, extension and reverse chaining
        /// readers in turn. Any other value is ignored, so its lookup gets no subtable.
        /// </summary>
        private void ReadSubstitutionSubtable(bgr lookupType, long offset, BinaryReader reader)
        {
            switch (lookupType)
            {
                case bgr.a:
                    ReadSingleSubstitution(offset, reader);
                    return;
                case bgr.b:
                    ReadMultipleSubstitution(offset, reader);
                    return;
                case bgr.c:
                    ReadAlternateSubstitution(offset, reader);
                    return;
                case bgr.d:
                    ReadLigatureSubstitution(offset, reader);
                    return;
                case bgr.e:
                    ReadContextSubstitution(offset, reader);
                    return;
                case bgr.f:
                    ReadChainingContextSubstitution(offset, reader);
                    return;
                case bgr.g:
                    ReadExtensionSubstitution(offset, reader);
                    return;
                case bgr.h:
                    ReadReverseChainingSubstitution(offset, reader);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Reads one lookup at an absolute offset: type, flag word, subtable count and the subtable
        /// offsets, each counted from the lookup. The lookup is added to _gsubLookupList before its
        /// subtables are parsed, because AddGsubSubtable attaches them to the last entry.
        /// </summary>
        private void ReadGsubLookup(long offset, BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                bgr lookupType = (bgr)reader.ReadUInt16();
                ushort lookupFlags = reader.ReadUInt16();
                ushort subtableCount = reader.ReadUInt16();
                bgu lookup = new bgu(lookupType, lookupFlags);
                _gsubLookupList.Add(lookup);
                for (int i = 0; i < subtableCount; i++)
                {
                    ushort subtableOffset = reader.ReadUInt16();
                    // Each subtable reader restores the position, so the next offset is read from
                    // where this loop left off.
                    ReadSubstitutionSubtable(lookupType, offset + subtableOffset, reader);
                }
                // When k is set on the new bgu, one more 16-bit value follows the subtable offsets
                // and is stored in m.
                if (lookup.k)
                {
                    lookup.m = reader.ReadUInt16();
                }
            }
            finally
            {
                reader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Parses the GSUB table: header, script list, feature list, then every lookup in order.
        /// The lookup list is appended to and not cleared here; ResetFields clears it. A missing
        /// table returns true with nothing read.
        /// </summary>
        private bool ReadGsub()
        {
            using (Stream gsub = GetFontTableStream("GSUB"))
            {
                if (gsub == null)
                {
                    return true;
                }
                using (BigEndianBinaryReader reader = new BigEndianBinaryReader(gsub))
                {
                    // Skips the 32-bit version (major and minor) before the three list offsets,
                    // which count from the GSUB table start.
                    reader.ReadInt32();
                    ushort scriptListOffset = reader.ReadUInt16();
                    ushort featureListOffset = reader.ReadUInt16();
                    ushort lookupListOffset = reader.ReadUInt16();
                    _gsubScriptList = bgf.b(scriptListOffset, reader);
                    _gsubFeatureList = FeatureTable.b(featureListOffset, reader);
                    // The position is set explicitly here instead of relying on where the two list
                    // readers left the reader.
                    reader.BaseStream.Position = lookupListOffset;
                    ushort lookupCount = reader.ReadUInt16();
                    for (int i = 0; i < lookupCount; i++)
                    {
                        ushort lookupOffset = reader.ReadUInt16();
                        // Lookup offsets count from the lookup list, so the list offset is added.
                        // Every lookup is appended, even one whose subtables add nothing, so list
                        // positions match lookup indices.
                        ReadGsubLookup(lookupListOffset + lookupOffset, reader);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a GPOS value record whose fields are present according to the valueFormat bits, in
        /// bit order: 1 x placement, 2 y placement, 4 x advance, 8 y advance, then bits 16 to 128,
        /// whose values are read and dropped so the reader stays aligned. Example: format 5 reads x
        /// placement then x advance, 4 bytes. Format 0 reads nothing and returns null; absent
        /// fields stay 0.
        /// </summary>
        private static ValueRecord ReadValueRecord(BinaryReader reader, int valueFormat)
        {
            if (valueFormat == 0)
            {
                return null;
            }
            short xPlacement = 0;
            short yPlacement = 0;
            short xAdvance = 0;
            short yAdvance = 0;
            if ((valueFormat & 1) != 0)
            {
                xPlacement = reader.ReadInt16();
            }
            if ((valueFormat & 2) != 0)
            {
                yPlacement = reader.ReadInt16();
            }
            if ((valueFormat & 4) != 0)
            {
                xAdvance = reader.ReadInt16();
            }
            if ((valueFormat & 8) != 0)
            {
                yAdvance = reader.ReadInt16();
            }
            if ((valueFormat & 16) != 0)
            {
                reader.ReadInt16();
            }
            if ((valueFormat & 32) != 0)
            {
                reader.ReadInt16();
            }
            if ((valueFormat & 64) != 0)
            {
                reader.ReadInt16();
            }
            if ((valueFormat & 128) != 0)
            {
                reader.ReadInt16();
            }
            // The constructor takes x placement, x advance, y placement, y advance, an order that
            // differs from the order the fields are read.
            return new ValueRecord(xPlacement, xAdvance, yPlacement, yAdvance);
        }
    }
}
