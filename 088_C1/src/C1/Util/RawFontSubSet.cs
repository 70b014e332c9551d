/*
 * Reads the table directory of a TrueType font, held either as a file path or as a byte array, and
 * serves individual font tables as read-only streams for subsetting. Init first builds the
 * tag-to-location directory from the leading bytes. It then searches for a byte shift, stored in
 * _requiredTableIndex, at which the "cmap" table starts with a supported encoding subtable.
 * GetFontTableStream applies that shift to every table lookup. If no shift works, the directory is
 * dropped and every table lookup returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace C1.Util
{
    /// <summary>
    /// A font subset wrapper class around font file (TrueType, OpenType, etc). It doesn't rely
    /// on outside dependencies. It only contains logic to read the metadata in the row font data
    /// in sake of subsetting it.
    /// </summary>
    [CLSCompliant(false)]
    internal class RawFontSubSet : FontSubSet
    {
        /// <summary>
        /// Evaluates to 1536. Twice this, 3072 bytes, is both how much of a file is read to parse
        /// the directory and the minimum accepted byte-array length.
        /// </summary>
        private static readonly int s_requiredChars = 96 * 8 * 2;

        /// <summary>
        /// Maps a four-character table tag to {checksum, offset, length}. It is null when no
        /// workable cmap shift was found.
        /// </summary>
        private Dictionary<string, int[]> _fontTables;

        /// <summary>
        /// Exactly one of _source and _buf is set, depending on the constructor, and every read
        /// branches on _source being null.
        /// </summary>
        private FileInfo _source;
        private byte[] _buf;
        /// <summary>
        /// Byte shift subtracted from every directory offset. It is found by stepping 0, 4, 8 and
        /// so on in ExtractFontTables.
        /// </summary>
        private int _requiredTableIndex;

        protected RawFontSubSet(string path)
        {
            _source = new FileInfo(path);
            Init();
        }

        protected RawFontSubSet(byte[] data)
        {
            _buf = data;
            Init();
        }

        /// <summary>
        /// Gets the font subset object from the specified file path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static FontSubSet GetFontSubSet(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new ArgumentNullException(nameof(path));

            return new RawFontSubSet(path);
        }

        /// <summary>
        /// Gets the font subset object from the specified byte array.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static FontSubSet GetFontSubSet(byte[] data)
        {
            if (data == null || data.Length < 2 * s_requiredChars)
                throw new ArgumentNullException(nameof(data));

            return new RawFontSubSet(data);
        }

        /// <summary>
        /// Initialization including extracting the font tables.
        /// </summary>
        protected override void Init()
        {
            // The directory and shift are set before base.Init and before FontKey is built from
            // the base properties.
            ExtractFontTables();
            base.Init();
            FontKey = new FontKey(BaseFont2Name, CoreFontBold, CoreFontItalic);
        }

        /// <summary>
        /// Gets the data of a specified font table.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override Stream GetFontTableStream(string name)
        {
            int[] tabLocation;
            int tabOffset, tabLength;
            if (_fontTables != null && _fontTables.TryGetValue(name, out tabLocation))
            {
                // Example: a table recorded at offset 1000 with a shift of 4 is read from byte
                // 996. The table must lie wholly inside the data, or null is returned.
                tabOffset = tabLocation[1] - _requiredTableIndex;
                tabLength = tabLocation[2];
                if (tabOffset > 0 && tabOffset + tabLength <= _actualSize)
                {
                    if (_source != null)
                    {
                        // file-based
                        byte[] tabData;
                        // The file is reopened on each call, and only this table's bytes are
                        // copied into the returned stream.
                        using (var fs = new FileStream(_source.FullName, FileMode.Open,
                            FileAccess.Read, FileShare.Read))
                        {
                            tabData = new byte[tabLength];
                            fs.Seek(tabOffset, SeekOrigin.Begin);
                            fs.Read(tabData, 0, tabData.Length);
                            return new MemoryStream(tabData, false);
                        }
                    }
                    else
                    {
                        // buffer-based
                        return new MemoryStream(_buf, tabOffset, tabLength, false);
                    }
                }
            }

            return null;
        }

        private int _actualSize
        {
            // The file length is cast to int, so sizes are handled as 32-bit values.
            get { return _source == null ? _buf.Length : (int)_source.Length; }
        }

        private byte[] _firstBytes
        {
            get
            {
                byte[] data;
                if (_source != null)
                {
                    using (var fs = new FileStream(_source.FullName, FileMode.Open,
                            FileAccess.Read, FileShare.Read))
                    {
                        // For files, only the first 3072 bytes are read. The directory of 12
                        // header bytes plus 16 bytes per table must fit, which allows at most 191
                        // tables.
                        data = new byte[2 * s_requiredChars];
                        fs.Read(data, 0, data.Length);
                        return data;
                    }
                }
                else
                {
                    return _buf;
                }
            }
        }

        private void ExtractFontTables()
        {
            var stream = new MemoryStream(_firstBytes);
            using (var reader = new BigEndianBinaryReader(stream))
            {
                _fontTables = new Dictionary<string, int[]>();

                // https://www.microsoft.com/typography/otspec/otff.htm
                // Offset Table
                uint sfntVersion = reader.ReadUInt32();
                // Only version 1.0 sfnt data is accepted. Other headers, such as CFF-based "OTTO"
                // fonts, throw here.
                if (sfntVersion != 0x00010000)
                    throw new Exception("Font is not a TrueType font.");
                int tableNum = reader.ReadUInt16();

                // skip searchRange, entrySelector and rangeShift;
                reader.BaseStream.Position += 6;
                for (int i = 0; i < tableNum; i++)
                {
                    string tag = ReadTTFontTag(reader, 4);
                    int[] tableLocation = new int[3]; //Checksum, Offset, Length
                    tableLocation[0] = reader.ReadInt32(); // checksum
                    tableLocation[1] = reader.ReadInt32(); // offset
                    tableLocation[2] = reader.ReadInt32(); // length
                    // A repeated tag makes Dictionary.Add throw, which aborts initialization.
                    _fontTables.Add(tag, tableLocation);
                }
            }

            // find available format
            _requiredTableIndex = 0;
            // Tries up to 384 shifts. During each attempt, GetFontTableStream uses the current
            // value of _requiredTableIndex when it locates cmap.
            while (_requiredTableIndex < s_requiredChars)
            {
                if (CheckCmapFormat())
                    break;
                _requiredTableIndex += 4;
            }

            if (_requiredTableIndex >= s_requiredChars)
            {
                // With no directory, GetFontTableStream returns null for every table name.
                _fontTables = null;
            }
        }

        /// <summary>
        /// Checks cmap table format.
        /// </summary>
        /// <returns></returns>
        private bool CheckCmapFormat()
        {
            // Any read error, such as a truncated or misplaced table, is swallowed and counts as
            // an unsupported format, so the shift search moves on.
            try
            {
                var stream = GetFontTableStream("cmap");
                if (stream == null) return false;
                using (stream)
                using (var br = new BigEndianBinaryReader(stream))
                {
                    // A stream shorter than 9 bytes cannot hold the 4-byte header plus one 8-byte
                    // encoding record.
                    if (stream.Length < 9) return false;   // minimum cmap format 4
                    var version = br.ReadUInt16();
                    var tableNum = br.ReadUInt16();
                    // Rejects the candidate unless the version is 0 and there are 1 to 9 encoding
                    // records. This filters out shifts that land on unrelated bytes.
                    if (!(version == 0 && tableNum > 0 && tableNum <= 0x9))
                        return false;
                    int endocdingTableAOffset = 0;
                    int endocdingTableBOffset = 0;
                    int endocdingTableCOffset = 0;
                    for (int i = 0; i < tableNum; i++)
                    {
                        var platformId = br.ReadUInt16();
                        var encodingId = br.ReadUInt16();
                        // If several records share a platform and encoding pair, the last one read
                        // wins.
                        var subtableOffset = br.ReadInt32();
                        // Per the cmap spec, platform 3 is Windows, with encoding 0 for Symbol and
                        // 1 for Unicode BMP. Platform 1 with encoding 0 is Macintosh Roman.
                        if (platformId == 3 && encodingId == 0)
                            endocdingTableCOffset = subtableOffset;
                        else if (platformId == 3 && encodingId == 1)
                            endocdingTableBOffset = subtableOffset;
                        if (platformId == 1 && encodingId == 0)
                            endocdingTableAOffset = subtableOffset;
                    }
                    // https://www.microsoft.com/typography/otspec/cmap.htm
                    if (endocdingTableBOffset > 0 && endocdingTableBOffset < stream.Length)
                    {
                        // preferred Unicode
                        br.BaseStream.Position = endocdingTableBOffset;
                        var table1format = br.ReadUInt16();
                        // The subtables are checked in priority order: Windows Unicode in formats
                        // 0, 4 or 6, then Windows Symbol in format 4, then Macintosh Roman in
                        // formats 0 or 4. The first match accepts the shift.
                        if (table1format == 0 || table1format == 4 ||
                            table1format == 6)
                            return true;
                    }
                    if (endocdingTableCOffset > 0 && endocdingTableCOffset < stream.Length)
                    {
                        br.BaseStream.Position = endocdingTableCOffset;
                        if (br.ReadUInt16() == 4)
                            return true;
                    }
                    if (endocdingTableAOffset > 0 && endocdingTableAOffset < stream.Length)
                    {
                        br.BaseStream.Position = endocdingTableAOffset;
                        var wEncodingTable1format = br.ReadUInt16();
                        if (wEncodingTable1format == 0 || wEncodingTable1format == 4)
                            return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        private static string ReadTTFontTag(BinaryReader reader, int length)
        {
            var data = new byte[length];
            reader.Read(data, 0, data.Length);
            // Tags are four ASCII bytes taken as they are, such as "cmap", including any trailing
            // spaces.
            return new string(Encoding.ASCII.GetChars(data));
        }
    }
}
