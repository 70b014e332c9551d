/*
 * Holds one parsed OpenType font: its table directory, names, metrics, style flags and code point
 * coverage, plus per-font lists of linked and EUDC fallback fonts. The static factories pass
 * loading to FontLoader. ReadTableDirectory fills tableIndexMap and tableEntries, and
 * InitializeFromTables, LoadTables and the char map code all index into them, so it has to run
 * first. InitializeFromTables then loads the header, metric, name, OS/2, post, BASE and vhea
 * tables (and cmap on request) through LoadTables and copies what it needs into fields. Tables
 * asked for later are parsed from the in-memory data, a caller's pointer or a memory-mapped file,
 * inflated first when the font is compressed, and remembered through weak references while the
 * returned FontTables holds them strongly. The link lists and the bitmap cache object are read and
 * replaced under lock(this), and lazy char map loading through GetCharMap takes the same lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    // Collects all information about a font, including parsed CMAP tables and PANOSE classification.
    // Provide methods for managing fallback fonts.
    // Thread-safe.
    public class Font
    {
        #region Public properties

        #region constants

        /// <summary>
        /// Pairs a name-table language ID with a cleaned name. ReadNames makes one per qualifying
        /// record, so the same language ID can occur more than once in an array, and lookups such
        /// as GetLocalFamilyName return the first match.
        /// </summary>
        public struct LocalFamilyName
        {
            public readonly int LanguageID;
            public readonly string Name;
            internal LocalFamilyName(int id, string name)
            {
                this.LanguageID = id;
                this.Name = name;
            }
            public override string ToString()
            {
                // The culture is looked up from LanguageID each time; CultureInfo.GetCultureInfo
                // throws CultureNotFoundException for an ID it does not know, so formatting can
                // throw for unusual language IDs.
                return string.Format("[{0}, {1}]", CultureInfo.GetCultureInfo(this.LanguageID), this.Name);
            }
        }

        #endregion constants

        public bool PostScript { get { return ((this.flags & FontFlags.PostScript) != 0); } }

        public bool Compressed { get { return ((this.flags & FontFlags.Compressed) != 0); } }

        public bool Collection { get { return ((this.flags & FontFlags.Collection) != 0); } }

        /// <summary>
        /// Reads the NoBitmapCache flag inverted. Turning the cache off also drops cacheObject, so
        /// GetOrCreateCacheObject returns null from then on; turning it back on only clears the
        /// flag, and the next GetOrCreateCacheObject call builds a fresh object.
        /// </summary>
        public bool UseBitmapCache
        {
            get { return (0 == (this.flags & FontFlags.NoBitmapCache)); }
            set
            {
                // Only a real change from on to off takes the lock and discards the cached object;
                // setting false when the cache is already off does nothing.
                if(value)
                    this.flags &= ~FontFlags.NoBitmapCache;
                else
                    if(this.UseBitmapCache)
                    {
                        lock(this)
                        {
                            this.flags |= FontFlags.NoBitmapCache;
                            this.cacheObject = null;
                        }
                    }
            }
        }

        /// <summary>
        /// True only when none of PostScript, NoGlyphInstructions and DisableHinting is set. The
        /// setter touches DisableHinting alone, so setting true on a PostScript font, or on one
        /// whose maxp limits are zero, still reads back false.
        /// </summary>
        public bool EnableHinting
        {
            get { return (0 == (this.flags & (FontFlags.PostScript | FontFlags.NoGlyphInstructions | FontFlags.DisableHinting))); }
            set
            {
                if(value)
                    this.flags &= ~FontFlags.DisableHinting;
                else
                    if(this.EnableHinting)
                    {
                        // Switching hinting off empties hintCache under the same lock used
                        // elsewhere, so no reader sees the flag cleared while stale hint data is
                        // still attached.
                        lock(this)
                        {
                            this.flags |= FontFlags.DisableHinting;
                            this.hintCache = null;
                        }
                    }
            }
        }

        /// <summary>
        /// Lets the caller override the CannotEmbed restriction inside CanEmbed; it has no effect
        /// on the CannotSubset part of that check for compressed or collection fonts.
        /// </summary>
        public bool PermissionToEmbedGranted
        {
            get { return (0 != (this.flags & FontFlags.PermissionToEmbedGranted)); }
            set
            {
                if(value)
                    this.flags |= FontFlags.PermissionToEmbedGranted;
                else
                    this.flags &= ~FontFlags.PermissionToEmbedGranted;
            }
        }

        // Font data. This property is null when the file path was set explicitly.
        public byte[] FontData
        {
            get { return this.fontData; }
            internal set { this.fontData = value; }
        }

        // Path name of the file that holds the font.
        public string FontPath
        {
            get { return this.fontPath; }
            internal set { this.fontPath = value; }
        }

        // Filename of the file that holds the font. Corresponds to the last component of the pathname.
        public string FontFileName
        {
            // Path.GetFileName returns null for a null fontPath, so this is null for a font whose
            // path was never set.
            get { return Path.GetFileName(this.fontPath); }
        }

        // The Full Font Name for the font.
        public string FullFontName { get { return this.fullFontName; } }

        /// <summary>
        /// Localized full names (name ID 4) gathered by ReadNames; the shared static empty array
        /// when the font has none.
        /// </summary>
        public LocalFamilyName[] LocalFullFontNames { get { return this.localFullFontNames; } }

        // Font Family Name extracted from name table.
        public string FontFamilyName { get { return this.fontFamilyName; } }

        /// <summary>
        /// Localized family names (name ID 1) from records that are not Mac Roman and carry a
        /// nonzero language ID; the shared empty array otherwise.
        /// </summary>
        public LocalFamilyName[] LocalFamilyNames { get { return this.localFamilyNames; } }

        // Typographic Family Name extracted from name table.
        public string TypographicFamilyName { get { return this.typographicFamilyName; } }

        // PostScript Name extracted from name table.
        public string PostScriptName { get { return this.postScriptName; } }

        /// <summary>
        /// Localized typographic family names (name ID 16). When the font has none but does have
        /// localized family names, this is the very same array as LocalFamilyNames.
        /// </summary>
        public LocalFamilyName[] LocalTypographicFamilyNames { get { return this.localTypographicFamilyNames; } }

        // Displayable form of the version number.
        public string Version { get { return this.version; } }

        /// <summary>
        /// Copied from the head table in InitializeFromTables; zero until that has run.
        /// </summary>
        public int FontRevision { get { return fontRevision; } }

        /// <summary>
        /// One bit set combining the container kind from the constructor, the style and restriction
        /// bits derived from OS/2, head, maxp and post in InitializeFromTables, and the bits the
        /// property setters toggle.
        /// </summary>
        public FontFlags Flags { get { return this.flags; } }

        // Whether the font is monospaced.
        public bool IsFixedPitch { get { return (0 != (this.flags & FontFlags.FixedPitch)); } }

        // Whether the font is for vertical text.
        public bool IsVerticalFont { get { return (0 != (this.flags & FontFlags.Vertical)); } }

        /// <summary>
        /// Needs ranks in both slot 6 and slot 7 of tableIndexMap. InitializeFromTables clears slot
        /// 6 when slot 7 is empty, so after initialization a nonzero slot 6 already implies slot 7.
        /// </summary>
        public bool IsColorFont { get { return (this.tableIndexMap[6] != 0 && this.tableIndexMap[7] != 0); } }

        // 10-byte sequence used to classify the font.
        public byte[] Panose { get { return this.panose; } }

        // Emphasizes the angle of the oblique version of the font relative to upright.
        public float ItalicAngle { get { return this.italicAngle; } }

        // Font class and subclass used to classify the font.
        // This is a numerical value that provides information
        // about the general classification of a font.
        public FontFamilyClass FamilyClass { get { return this.familyClass; } }

        // Whether the font is permitted to be embedded.
        public bool CanEmbed
        {
            get
            {
                // Two conditions must both hold: either no CannotEmbed bit or an explicit grant,
                // and either subsetting allowed or a font that is neither compressed nor a
                // collection. Example: a collection member whose OS/2 fsType sets bit 8 is not
                // embeddable even with PermissionToEmbedGranted set, while a plain font with the
                // same fsType is.
                FontFlags ab = this.flags;
                return (0 == (ab & FontFlags.CannotEmbed) || 0 != (ab & FontFlags.PermissionToEmbedGranted))
                    && (0 == (ab & FontFlags.CannotSubset) || 0 == (ab & (FontFlags.Compressed | FontFlags.Collection)));
            }
        }

        // Whether the font may be subset.
        public bool CanSubset { get { return 0 == (this.flags & FontFlags.CannotSubset); } }

        // Weight class (100-900).
        public int WeightClass { get { return this.weightClass; } }

        // Width class (1-9).
        public int WidthClass { get { return this.widthClass; } }

        // Font style representation.
        public bool FontBold { get { return 0 != (this.flags & FontFlags.Bold); } }
        /// <summary>
        /// Italic mirrors OS/2 fsSelection bit 0, Bold bit 5 and Oblique bit 9, all set in
        /// InitializeFromTables.
        /// </summary>
        public bool FontItalic { get { return 0 != (this.flags & FontFlags.Italic); } }
        public bool FontOblique { get { return 0 != (this.flags & FontFlags.Oblique); } }

        /// <summary>
        /// Tests the ItalicOrOblique mask, so any of its bits being set gives true.
        /// </summary>
        internal bool IsItalicOrOblique { get { return 0 != (flags & FontFlags.ItalicOrOblique); } }

        /// <summary>
        /// Underscore, Strikeout, Negative and Hollow mirror fsSelection bits 1, 4, 2 and 3 in that
        /// order.
        /// </summary>
        public bool Underscore { get { return 0 != (this.flags & FontFlags.Underscore); } }
        public bool Strikeout { get { return 0 != (this.flags & FontFlags.Strikeout); } }
        public bool Negative { get { return 0 != (this.flags & FontFlags.Negative); } }
        public bool Hollow { get { return 0 != (this.flags & FontFlags.Hollow); } }

        /// <summary>
        /// Set from bit 14 of the head table flags.
        /// </summary>
        public bool LastResort { get { return 0 != (this.flags & FontFlags.LastResort); } }

        /// <summary>
        /// Only the class part survives the ClassMask, so any subclass value is ignored in this and
        /// the following class tests.
        /// </summary>
        public bool IsSansSerif { get { return (this.familyClass & FontFamilyClass.ClassMask) == FontFamilyClass.SansSerif; } }

        /// <summary>
        /// True for the six serif classes listed after masking away the subclass; any other class,
        /// including sans serif and unclassified, gives false.
        /// </summary>
        public bool IsSerifFont
        {
            get
            {
                switch(this.familyClass & FontFamilyClass.ClassMask)
                {
                case FontFamilyClass.OldstyleSerifs:
                case FontFamilyClass.TransitionalSerifs:
                case FontFamilyClass.ModernSerifs:
                case FontFamilyClass.ClarendonSerifs:
                case FontFamilyClass.SlabSerifs:
                case FontFamilyClass.FreeformSerifs:
                    return true;
                default:
                    break;
                }
                return false;
            }
        }

        public bool IsOrnamentalFont { get { return (this.familyClass & FontFamilyClass.ClassMask) == FontFamilyClass.Ornamentals; } }
        public bool IsScriptFont { get { return (this.familyClass & FontFamilyClass.ClassMask) == FontFamilyClass.Scripts; } }
        public bool IsSymbolicFont { get { return (this.familyClass & FontFamilyClass.ClassMask) == FontFamilyClass.Symbolic; } }

        /// <summary>
        /// Reading either bound builds the char map on first use through GetCharMap, which takes
        /// the lock and throws when the font has no cmap table; the values are the lowest and
        /// highest code points the map covers.
        /// </summary>
        public int FirstCharCode { get { return (this.charMap ?? this.GetCharMap()).FirstValue; } }
        public int LastCharCode { get { return (this.charMap ?? this.GetCharMap()).LastValue; } }

        /// <summary>
        /// Design units per em from the head table; the unscaled metrics in this class are
        /// expressed in these units, while the Pdf values are rescaled to 1000.
        /// </summary>
        public int UnitsPerEm { get { return this.unitsPerEm; } }

        // The average width of an alphanumeric character in this font.
        public int AvgCharWidth { get { return this.avgCharWidth; } }

        // The typographic height of a captial Latin letter in em space units.
        public int CapHeight { get { return this.capHeight; } }

        // The typographic height of a small Latin letter in em space units.
        public int SmallXHeight { get { return this.smallXHeight; } }

        // The offset from the baseline to the top of sub-script for this font.
        public int SubscriptYOffset { get { return this.subscriptYOffset; } }

        // The offset from the baseline to the top of super-script for this font.
        public int SuperscriptYOffset { get { return this.superscriptYOffset; } }

        // The height of a subscript for this font.
        public int SubscriptYSize { get { return this.subscriptYSize; } }

        // The height of a superscript for this font.
        public int SuperscriptYSize { get { return this.superscriptYSize; } }

        // Horizontal layout parameters for this font.

        // The default vertical line spacing for this font.
        public int HorizontalLineSpacing { get { return this.horizontalAscender + this.horizontalDescender + this.horizontalLineGap; } }

        // The height of the horizontal text layout box.
        public int HorizontalHeight { get { return this.horizontalAscender + this.horizontalDescender; } }

        // The height above the baseline.
        public int HorizontalAscender { get { return this.horizontalAscender; } }

        // The height below the baseline.
        public int HorizontalDescender { get { return this.horizontalDescender; } }

        // The spacing between line descent and ascent lines if the font is rendered as a horizontal, single-spaced text layout box.
        public int HorizontalLineGap { get { return this.horizontalLineGap; } }

        // Vertical layout parameters for this font.

        // The default horizontal line spacing for this font.
        public int VerticalLineSpacing { get { return this.verticalAscender + this.verticalDescender + this.verticalLineGap; } }

        // The width of the vertical text layout box.
        public int VerticalWidth { get { return this.verticalAscender + this.verticalDescender; } }

        // The width left of the central axis line
        public int VerticalAscender { get { return this.verticalAscender; } }

        // The width right of the central axis line
        public int VerticalDescender { get { return this.verticalDescender; } }

        // The spacing between line descent and ascent lines if the font is rendered as a vertical, single-column-spaced text layout box.
        public int VerticalLineGap { get { return this.verticalLineGap; } }

        // Values of baseline table entries for this font.
        public short HangingBaseline { get { return this.hangingBaseline; } }
        /// <summary>
        /// In font units relative to the roman baseline when the BASE table gives one, otherwise
        /// derived from OS/2 by ReadBaselines; the centered value is the integer midpoint of the
        /// low and top ideographic values.
        /// </summary>
        public short IdeographicCenteredBaseline { get { return this.ideographicCenteredBaseline; } }
        public short IdeographicLowBaseline { get { return this.ideographicLowBaseline; } }
        public short MathBaseline { get { return this.mathBaseline; } }

        // Underline thickness and position values for this font.
        public short UnderlinePosition { get { return this.underlinePosition; } }
        /// <summary>
        /// Taken from the post table in InitializeFromTables, or -170 and 119 when the font has no
        /// post table.
        /// </summary>
        public short UnderlineThickness { get { return this.underlineThickness; } }

        // Strikethrough thickness and position values for this font.
        public short StrikethroughPosition { get { return this.strikethroughPosition; } }
        /// <summary>
        /// Copied from the OS/2 strikeout size and position, or from the default OS/2 table when
        /// the font has none.
        /// </summary>
        public short StrikethroughThickness { get { return this.strikethroughThickness; } }

        #region PDF internal constants

        /// <summary>
        /// Holds whatever object the caller attaches; nothing in this class reads or changes it.
        /// </summary>
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        // The number of glyphs in this font.
        public int NumGlyphs { get { return this.numGlyphs; } }

        // The height of a capital Latin letter. In PDF coordinates scaled to 1000 units.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int CapHeightPdf { get { return this.capHeightPdf; } }

        // The height of a small Latin letter. In PDF coordinates scaled to 1000 units.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int SmallXHeightPdf { get { return this.smallXHeightPdf; } }

        // The ascent scaled to 1000 units.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int AscentPdf { get { return this.ascentPdf; } }

        // The descent scaled to 1000 units.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DescentPdf { get { return this.descentPdf; } }

        // The external leading scaled to 1000 units.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ExternalLeadingPdf { get { return this.externalLeadingPdf; } }

        /// <summary>
        /// LeftBBoxPdf and RightBBoxPdf come from head xMin and xMax, TopBBoxPdf from yMin and
        /// BottomBBoxPdf from yMax, each multiplied by 1000, divided by units per em and rounded.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int LeftBBoxPdf { get { return this.leftBBoxPdf; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int TopBBoxPdf { get { return this.topBBoxPdf; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int RightBBoxPdf { get { return this.rightBBoxPdf; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int BottomBBoxPdf { get { return this.bottomBBoxPdf; } }

        // Whether the font contains the required tables.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ContainsRequiredTables { get { return (this.flags & FontFlags.RequiredTables) != 0; } }

        // The OS/2 Unicode range fields
        [EditorBrowsable(EditorBrowsableState.Never)]
        public uint[] UnicodeRanges { get { return this.unicodeRanges; } }

        // The OS/2 codepage range fields
        [EditorBrowsable(EditorBrowsableState.Never)]
        public uint CodePageRange1 { get { return this.codePageRange1; } }
        /// <summary>
        /// TestCodePageRange reads bits 32 to 63 from this field and bits 0 to 31 from
        /// CodePageRange1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public uint CodePageRange2 { get { return this.codePageRange2; } }

        /// <summary>
        /// Sequence number taken from the static instanceCounter in the constructor; the first Font
        /// created in the process gets 1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int InnerID { get { return this.innerID; } }

        #endregion PDF internal constants

        #endregion Public properties

        #region Instance initialization

        /// <summary>
        /// Forwards to FontLoader without a glyph-name list; no argument is checked here.
        /// </summary>
        public static Font FromFile(string path, bool initCodeMap = false)
        {
            return FontLoader.LoadFont(path, initCodeMap, null);
        }

        /// <summary>
        /// The WithFallback loaders always pass true for the code map and hand the glyph-name list
        /// on to FontLoader.
        /// </summary>
        internal static Font FromFileWithFallback(string path, string[] glyphNames)
        {
            return FontLoader.LoadFont(path, true, glyphNames);
        }

        /// <summary>
        /// Picks a font by full name; a null name throws here before any file is opened.
        /// </summary>
        public static Font FromFile(string path, string fullFontName)
        {
            if(fullFontName is null)
                throw new ArgumentNullException(nameof(fullFontName));
            return FontLoader.LoadFontByName(path, fullFontName);
        }

        /// <summary>
        /// Fills the caller's list with the fonts found and returns the loader's count; a null list
        /// throws before the file is touched.
        /// </summary>
        public static int CollectionFromFile(string path, List<Font> fonts, bool initCodeMap = false)
        {
            if(fonts is null)
                throw new ArgumentNullException(nameof(fonts));
            return FontLoader.LoadFontCollection(path, fonts, initCodeMap);
        }

        /// <summary>
        /// The array is checked for null here, while the stream and file overloads leave their
        /// argument checks to FontLoader.
        /// </summary>
        public static Font FromArray(byte[] fontData, bool initCodeMap = false)
        {
            if(fontData is null)
                throw new ArgumentNullException(nameof(fontData));
            return FontLoader.FromBytes(fontData, initCodeMap, null);
        }

        internal static Font FromArrayWithFallback(byte[] fontData, string[] glyphNames)
        {
            if(fontData is null)
                throw new ArgumentNullException(nameof(fontData));
            return FontLoader.FromBytes(fontData, true, glyphNames);
        }

        public static Font FromArray(byte[] fontData, string fullFontName)
        {
            if(fontData is null)
                throw new ArgumentNullException(nameof(fontData));
            if(fullFontName is null)
                throw new ArgumentNullException(nameof(fullFontName));
            return FontLoader.FromBytesByName(fontData, fullFontName);
        }

        public static int CollectionFromArray(byte[] fontData, List<Font> fonts, bool initCodeMap = false)
        {
            if(fontData is null)
                throw new ArgumentNullException(nameof(fontData));
            if(fonts is null)
                throw new ArgumentNullException(nameof(fonts));
            return FontLoader.LoadCollectionFromBytes(fontData, fonts, initCodeMap);
        }

        /// <summary>
        /// bytesToRead defaults to -1 and reaches FontLoader.FromStream unchanged; the stream
        /// itself is not checked here.
        /// </summary>
        public static Font FromStream(Stream stream, int bytesToRead = -1, bool initCodeMap = false)
        {
            return FontLoader.FromStream(stream, bytesToRead, initCodeMap, null);
        }

        internal static Font FromStreamWithFallback(Stream stream, int bytesToRead, string[] glyphNames)
        {
            return FontLoader.FromStream(stream, bytesToRead, true, glyphNames);
        }

        public static Font FromStream(Stream stream, string fullFontName, int bytesToRead = -1)
        {
            if(fullFontName is null)
                throw new ArgumentNullException(nameof(fullFontName));
            return FontLoader.FromStreamByName(stream, fullFontName, bytesToRead);
        }

        public static int CollectionFromStream(Stream stream, List<Font> fonts, int bytesToRead = -1, bool initCodeMap = false)
        {
            if(fonts is null)
                throw new ArgumentNullException(nameof(fonts));
            return FontLoader.LoadCollectionFromStream(stream, fonts, bytesToRead, initCodeMap);
        }

        /// <summary>
        /// Records only the container kind in flags and takes a fresh ID. The directory, names,
        /// metrics and char map stay unset until ReadTableDirectory and InitializeFromTables run,
        /// so most properties return zero or null before then.
        /// </summary>
        internal Font(bool isPostScriptFont, bool isCompressedFont, bool isCollection)
        {
            if(isPostScriptFont)
                this.flags |= FontFlags.PostScript;
            if(isCompressedFont)
                this.flags |= FontFlags.Compressed;
            if(isCollection)
                this.flags |= FontFlags.Collection;
            // Interlocked keeps IDs distinct when fonts are created on several threads at once.
            this.innerID = Interlocked.Increment(ref instanceCounter);
        }
        #endregion Instance initialization

        #region Controlling bitmaps

        /// <summary>
        /// A nonzero value in tableIndexMap is one more than an index into these lists.
        /// CompressedTableEntries is null for uncompressed fonts; otherwise it parallels
        /// TableEntries entry for entry, including the duplicate entries ReadTableDirectory adds.
        /// </summary>
        internal StructList<TableRecord> TableEntries { get { return this.tableEntries; } }
        internal StructList<CompressedTableRecord> CompressedTableEntries { get { return this.compressedTableEntries; } }
        internal byte[] TableIndexMap { get { return this.tableIndexMap; } }
        /// <summary>
        /// Each of these checks reads a fixed slot of tableIndexMap; zero means ReadTableDirectory
        /// kept no non-empty table for that slot, or InitializeFromTables cleared it.
        /// </summary>
        internal bool HasGlyphDrawTable { get { return (tableIndexMap[25] != 0); } }
        internal bool HasCmapTable { get { return (tableIndexMap[21] != 0); } }
        internal bool HasCffTable { get { return (tableIndexMap[4] != 0); } }
        internal bool HasCff2Table { get { return (tableIndexMap[5] != 0); } }
        internal bool HasCmapSubstituteTable { get { return (tableIndexMap[22] != 0); } }
        internal bool HasEblcPpemTable { get { return (tableIndexMap[9] != 0); } }
        internal bool HasCpalTable { get { return (tableIndexMap[23] != 0); } }
        internal bool HasGposSubsTable { get { return (tableIndexMap[12] != 0); } }
        internal bool HasKernTable { get { return (tableIndexMap[17] != 0); } }
        internal bool HasSvgTable { get { return (tableIndexMap[35] != 0); } }
        internal bool HasVheaTable { get { return (tableIndexMap[38] != 0); } }
        internal bool HasVdmxTable { get { return (tableIndexMap[20] != 0); } }
        /// <summary>
        /// OpenTypeTags does not map the MATH tag, so ReadTableDirectory records its presence only
        /// as this flag and no table is loaded for it.
        /// </summary>
        internal bool HasMathTable { get { return 0 != (this.flags & FontFlags.HasMathTable); } }
        internal bool HasVmtxTable { get { return (tableIndexMap[(int)TableTag.vmtx] != 0); } }
        internal bool HasVorgTable { get { return (tableIndexMap[(int)TableTag.VORG] != 0); } }
        internal bool HasCff { get { return HasCffTable || HasCff2Table; } }
        internal bool cq => HasVmtxTable;
        /// <summary>The default vertical origin (the ascender), in font units, for glyphs without vertical metrics.</summary>
        internal int VerticalOffset { get { return this.horizontalAscender; } }
        /// <summary>The default vertical origin as a fraction of the em.</summary>
        internal float cx => unitsPerEm == 0 ? 0f : (float)VerticalOffset / unitsPerEm;
        /// <summary>The default vertical advance, in font units: the vertical line height, or the em.</summary>
        internal int VerticalAdvance { get { return HasVheaTable && VerticalWidth > 0 ? VerticalWidth : unitsPerEm; } }
        /// <summary>The part of the em below the baseline (the descender), in font units.</summary>
        internal int TextHeightBelow { get { return this.horizontalDescender; } }
        /// <summary>
        /// Read without the lock; null while the cache is disabled or before GetOrCreateCacheObject
        /// has built it.
        /// </summary>
        internal object CacheObject { get { return this.cacheObject; } }

        /// <summary>
        /// Set to null when hinting is switched off; its entries are weak references, so their
        /// targets can be collected.
        /// </summary>
        internal List<WeakReference> HintCache { get { return hintCache; } set { this.hintCache = value; } }

        /// <summary>
        /// Typo values are OS/2 sTypo metrics with the descender stored as a positive distance, so
        /// spacing is ascender plus descender plus gap; e.g. 800, 200 and 90 give 1090.
        /// </summary>
        internal int TypoLineSpacing { get { return typoAscender + typoDescender + typoLineGap; } }
        internal int TypoHeight { get { return typoAscender + typoDescender; } }
        internal int TypoAscenderValue { get { return typoAscender; } }
        internal int TypoDescenderValue { get { return typoDescender; } }
        internal int TypoLineGapValue { get { return typoLineGap; } }

        /// <summary>
        /// Set when the head table reports the long loca format; LocaTable receives it whenever
        /// glyf or GlyfDraw is loaded.
        /// </summary>
        internal bool UsesLongLocaOffsets { get { return (this.flags & FontFlags.LongOffsets) != 0; } }

        /// <summary>
        /// numberOfHMetrics is clamped to numGlyphs in InitializeFromTables; numberOfVMetrics is
        /// clamped the same way and stays zero without a vhea table.
        /// </summary>
        internal int HorizontalMetricCount { get { return numberOfHMetrics; } }// numberOfHMetrics from hhea
        internal int VerticalMetricCount { get { return numberOfVMetrics; } }// numberOfVMetrics from vhea

        #endregion Controlling bitmaps

        #region Managing fallback fonts

        // Check if the font has any linked fonts.
        public bool HasLinkedFonts()
        {
            // Stays false after ClearLinkedFonts, because that empties the list instead of
            // releasing it.
            lock(this)
            {
                return (this.linkedFonts != null && this.linkedFonts.Count > 0);
            }
        }

        // Add a linked font; returns false if the font is already linked.
        public bool AddLinkedFont(Font linkedFont, float? scaleFactor = null)
        {
            // A null font is rejected before the lock is taken, so the list never holds a null
            // entry.
            if(linkedFont is null)
                throw new ArgumentNullException(nameof(linkedFont));
            if(scaleFactor is {} f)
            {
                // The negated comparison also rejects NaN, since any comparison with NaN is false;
                // zero, negative and tiny factors such as 0.00002 fail as well, while a null
                // factor skips the check.
                if(float.IsInfinity(f) || !(f > 2.5e-05f))
                    ErrorThrower.ThrowError28();
            }
            lock(this)
            {
                // The list is created lazily with its first link. Duplicates are found by
                // reference, so two Font objects loaded from the same file can both be linked; a
                // repeat returns false and leaves the existing scale factor unchanged.
                List<FontLink> links = this.linkedFonts;
                if(links is null)
                    this.linkedFonts = new List<FontLink>() { new FontLink(linkedFont, scaleFactor) };
                else
                {
                    for(int c = links.Count, n = 0; n < c; n++)
                        if(links[n].Font == linkedFont)
                            return false; // the font is already added
                    links.Add(new FontLink(linkedFont, scaleFactor));
                }
            }
            return true;
        }

        // Remove a linked font.
        public bool RemoveLinkedFont(Font linkedFont)
        {
            // Only the first match is removed; AddLinkedFont keeps each font at most once, so no
            // second match can remain.
            if(linkedFont is null)
                throw new ArgumentNullException(nameof(linkedFont));
            lock(this)
            {
                List<FontLink> links = this.linkedFonts;
                if(links != null)
                    for(int c = links.Count, i = 0; i < c; ++i)
                        if(links[i].Font == linkedFont)
                        {
                            links.RemoveAt(i);
                            return true;
                        }
            }
            return false;
        }

        public FontLink[] GetLinkedFonts()
        {
            lock(this)
            {
                // Returns a copy made under the lock so callers can iterate without holding it;
                // with no links the shared static empty array comes back, so callers should not
                // write into the result.
                List<FontLink> curatedFonts = this.linkedFonts;
                if(curatedFonts != null && curatedFonts.Count > 0)
                    return curatedFonts.ToArray();
            }
            return emptyLinks;
        }

        // Return a linked font that implements the code point and can be or cannot be embedded into documents.
        public FontLink ChooseLinkedFont(int codePoint, bool embeddable)
        {
            // Scans in the order fonts were added and returns the first suitable link. With
            // embeddable false every linked font qualifies; with true only those whose CanEmbed is
            // true. ContainsCodePoint may build the linked font's char map and take that font's
            // lock while this one is held.
            lock(this)
            {
                List<FontLink> links = this.linkedFonts;
                if(links != null)
                    for(int n = links.Count, k = 0; k < n; k++)
                    {
                        FontLink link = links[k];
                        Font linkedFont = link.Font;
                        if(linkedFont.CanEmbed || !embeddable)
                            if(linkedFont.ContainsCodePoint(codePoint))
                                return link;
                    }
            }
            return null;
        }

        // Return a linked font that implements all the code points of the range and can be or cannot be embedded into documents.
        internal FontLink FindLinkedFontForCodePoints(int[] codePoints, int startIndex, int endIndex, bool embeddable)
        {
            // Only links whose font has a rank in slot 12 (HasGposSubsTable) are considered, and
            // the embedding rule matches ChooseLinkedFont.
            lock(this)
            {
                List<FontLink> links = this.linkedFonts;
                if(links != null)
                    for(int n = links.Count, k = 0; k < n; k++)
                    {
                        FontLink link = links[k];
                        Font f = link.Font;
                        if(f.HasGposSubsTable)
                            if(f.CanEmbed || !embeddable)
                            {
                                // Every code point from endIndex down to startIndex, both
                                // inclusive, must be present; e.g. startIndex 2 and endIndex 4
                                // checks indexes 4, 3 and 2, and one miss discards that link and
                                // moves on to the next.
                                for(int index = endIndex; index >= startIndex; index--)
                                    if(!f.ContainsCodePoint(codePoints[index]))
                                    { link = null; break; }
                                if(link != null)
                                    return link;
                            }
                    }
            }
            return null;
        }

        // Remove reference to all the linked fonts.
        public void ClearLinkedFonts()
        {
            lock(this)
            {
                // With no list yet there is nothing to clear; an existing list is emptied but kept
                // for later additions.
                List<FontLink> links = this.linkedFonts;
                if(links is null)
                    return;
                links.Clear();
            }
        }

        // Check if the font has any eudc fonts.
        public bool HasEudcFontLinks()
        {
            // The EUDC list follows the same rules as the linked-font list: lazy creation,
            // reference-based duplicate detection, the same scale factor check and first-match
            // search in insertion order.
            lock(this)
            {
                return (this.eudcFonts != null && this.eudcFonts.Count > 0);
            }
        }

        // Add a eudc font; returns false if the font is already added.
        public bool AddEudcFont(Font eudcFont, float? scaleFactor = null)
        {
            if(eudcFont is null)
                throw new ArgumentNullException(nameof(eudcFont));
            // Same scale factor rule as AddLinkedFont: NaN, infinity and values not above 0.000025
            // are rejected, null means no factor.
            if(scaleFactor is {} f)
            {
                if(float.IsInfinity(f) || !(f > 2.5e-05f))
                    ErrorThrower.ThrowError28();
            }
            lock(this)
            {
                List<FontLink> links = this.eudcFonts;
                if(links is null)
                    this.eudcFonts = new List<FontLink>() { new FontLink(eudcFont, scaleFactor) };
                else
                {
                    for(int c = links.Count, n = 0; n < c; n++)
                        if(links[n].Font == eudcFont)
                            return false; // the font is already added
                    links.Add(new FontLink(eudcFont, scaleFactor));
                }
            }
            return true;
        }

        // Remove a eudc font.
        public bool RemoveEudcFont(Font eudcFont)
        {
            if(eudcFont is null)
                throw new ArgumentNullException(nameof(eudcFont));
            lock(this)
            {
                List<FontLink> links = this.eudcFonts;
                if(links != null)
                    for(int c = links.Count, i = 0; i < c; ++i)
                        if(links[i].Font == eudcFont)
                        {
                            links.RemoveAt(i);
                            return true;
                        }
            }
            return false;
        }

        public FontLink[] GetEudcFontLinks()
        {
            lock(this)
            {
                // Copy made under the lock, or the shared empty array when no EUDC font is
                // attached.
                List<FontLink> curatedFonts = this.eudcFonts;
                if(curatedFonts != null && curatedFonts.Count > 0)
                    return curatedFonts.ToArray();
            }
            return emptyLinks;
        }

        // Return a eudc font that implements the code point and can be or cannot be embedded into documents.
        public FontLink ChooseEudcFontLink(int codePoint, bool embeddable)
        {
            // Unlike FindLinkedFontForCodePoints, no table requirement applies here; only the
            // embedding rule and the code point test decide.
            lock(this)
            {
                List<FontLink> links = this.eudcFonts;
                if(links != null)
                    for(int n = links.Count, k = 0; k < n; k++)
                    {
                        FontLink link = links[k];
                        if(link.Font.CanEmbed || !embeddable)
                            if(link.Font.ContainsCodePoint(codePoint))
                                return link;
                    }
            }
            return null;
        }

        // Remove reference to all the eudc fonts.
        public void ClearEudcFontLinks()
        {
            lock(this)
            {
                List<FontLink> links = this.eudcFonts;
                if(links is null)
                    return;
                links.Clear();
            }
        }

        #endregion Managing fallback fonts

        #region Public methods

        // Check if one of the family names matches the one specified.
        public bool MatchFontFamilyName(string fontFamilyName)
        {
            // The primary family name is compared ordinally ignoring case, but alternate names
            // need an exact ordinal match. A font without a family name never matches, even when
            // the argument is null.
            string ffn = this.fontFamilyName;
            if(ffn is null)
                return false;
            if(string.Compare(ffn, fontFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            if(this.alternateFamilyNames != null)
                foreach(string s in this.alternateFamilyNames)
                    if(s == fontFamilyName)
                        return true;
            return false;
        }

        /// <summary>
        /// Same case-insensitive comparison as MatchFontFamilyName, without looking at the
        /// alternate names.
        /// </summary>
        internal bool MatchesPrimaryFamilyName(string name)
        {
            string ffn = this.fontFamilyName;
            return ffn != null && string.Compare(ffn, name, StringComparison.OrdinalIgnoreCase) == 0;
        }

        internal bool MatchesAlternateFamilyName(string s)
        {
            // A primary name is required as well; ReadNames sets alternates only after choosing
            // one, so this normally holds whenever alternates exist.
            string[] additional = this.alternateFamilyNames;
            if(additional != null && this.fontFamilyName != null)
            {
                for(int c = 0; c < additional.Length; c++)
                    if(additional[c] == s)
                        return true;
            }
            return false;
        }

        // Check if the font contains a glyph for the code point specified.
        public bool ContainsCodePoint(int codePoint)
        {
            // Falls back to GetCharMap when charMap is still null, so the first call may read and
            // parse cmap from memory or from the file, and throws when the font has no cmap.
            BitSetIndex gc = this.charMap ?? this.GetCharMap();
            return gc.Contains(codePoint);
        }

        // Create an object that you can use to access the tables of this font.
        public unsafe FontTables CreateFontTables(params TableTag[] tags)
        {
            // With tags the tables are loaded under the lock and stay alive as long as the
            // returned FontTables does; without tags an empty FontTables comes back. LoadTables
            // reorders a caller-supplied tags array in place.
            FontTables result = new FontTables(this);
            if(tags != null && tags.Length > 0)
            {
                lock(this)
                    this.LoadTables(result, null, tags);
            }
            return result;
        }

        // Test if the font supports the codepage zero-based index
        // Index Range Bits Meaning
        //  0   1252  Latin 1 (Win)
        //  1   1250  Latin 2: Eastern Europe (Win)
        //  2   1251  Cyrillic (Win)
        //  3   1253  Greek (Win)
        //  4   1254  Turkish (Win)
        //  5   1255  Hebrew (Win)
        //  6   1256  Arabic (Win)
        //  7   1257  Windows Baltic (Win)
        //  8   1258  Vietnamese (Win)
        //  9-15      Reserved for Windows
        // 16         Reserved for Alternate ANSI
        // 19         Macintosh Character Set (US Roman)
        // 20         OEM Character Set
        // 21         Symbol Character Set
        // 22-31      Reserved for OEM
        // 32   874   Thai (Win)
        // 33   932   JIS/Japan (Win)
        // 34   936   Chinese: Simplified chars-PRC and Singapore (Win)
        // 35   949   Korean Wansung (Win)
        // 36   950   Chinese: Traditional chars-Taiwan and Hong Kong (Win)
        // 37  1361   Korean Johab (Win)
        //                 38-47  Reserved for Windows
        //                     48  IBM Greek
        //                     49  MS-DOS Russian
        //                     50  MS-DOS Nordic
        //                     51  Arabic
        //                     52  MS-DOS Canadian French
        //                     53  Hebrew
        //                     54  MS-DOS Icelandic
        //                     55  MS-DOS Portuguese
        //                     56  IBM Turkish
        //                     57  IBM Cyrillic; primarily Russian
        //                     58  Latin 2
        //                     59  MS-DOS Baltic
        //                     60  Greek; former 437 G
        //                     61  Arabic; ASMO 708
        //                     62  WE/Latin 1
        //                     63  US
        public bool TestCodePageRange(int codePageRangeIndex) // (bitIndex in Font.CodePageRange1 or Font.CodePageRange2)
        {
            // Indexes 32 and above read the second field, and only the low five bits choose the
            // bit; e.g. index 33 tests bit 1 of codePageRange2 and index 2 tests bit 2 of
            // codePageRange1.
            uint v = (codePageRangeIndex >= 32) ? this.codePageRange2 : this.codePageRange1;
            return (0 != (v & (uint)((uint)1L << (codePageRangeIndex & 31))));
        }

        // Test if the font supports the range zero-based index
        public bool TestUnicodeRange(int unicodeRangeIndex) // (bitIndex in Font.UnicodeRanges[unicodeRangeIndex >> 5])
        {
            // The index selects a 32-bit word and a bit within it; e.g. index 70 tests bit 6 of
            // unicodeRanges[2]. An index past the array throws IndexOutOfRangeException.
            return (0 != (this.unicodeRanges[unicodeRangeIndex >> 5] & (uint)((uint)1L << (unicodeRangeIndex & 31))));
        }

        public string GetLocalFamilyName(int languageID)
        {
            // Linear search returning the first name for that language ID, or an empty string when
            // none matches, including when the array is the shared empty one.
            LocalFamilyName[] localFamilyNames = this.localFamilyNames;
            for(int n = 0; n < localFamilyNames.Length; n++)
                if(localFamilyNames[n].LanguageID == languageID)
                    return localFamilyNames[n].Name;
            return string.Empty;
        }

        #endregion Public methods

        #region Methods overrides

        public override string ToString()
        {
            // Falls back to the default type name while no full font name has been read.
            return this.fullFontName ?? base.ToString();
        }
        #endregion Methods overrides

        #region Internal methods

        internal bool MatchesFileName(string fileName, CompareInfo compareInfo)
        {
            // Walks back from the end to the last directory or volume separator; i ends on the
            // first character of the file name and c becomes its length. Example: for a path
            // ending in "\fonts\a.ttf", i lands on 'a' and c is 5, so only a five-character name
            // can match, compared ignoring case with the given CompareInfo.
            string ffp = this.fontPath;
            if(ffp != null)
            {
                // get filename part of the path
                int c = ffp.Length;
                int i = c;
                while(--i >= 0)
                {
                    char ch = ffp[i];
                    if(ch == Path.DirectorySeparatorChar || ch == Path.AltDirectorySeparatorChar || ch == Path.VolumeSeparatorChar)
                        break;
                }
                ++i;
                c -= i;
                // compare filename with the specified one
                if(fileName.Length == c)
                    return compareInfo.Compare(ffp, i, c, fileName, 0, c, CompareOptions.IgnoreCase) == 0;
            }

            return false;
        }

        // Return the cached object, creating it when the cache is enabled.
        internal object GetOrCreateCacheObject(Func<object> factory)
        {
            // The factory runs inside the lock, so at most one object is built per font even with
            // concurrent callers. When caching is off and nothing is stored, null is returned
            // without calling the factory.
            object result = null;
            lock(this)
            {
                result = this.cacheObject;
                if(result is null && this.UseBitmapCache)
                    this.cacheObject = result = factory();
            }
            return result;
        }

        // Load specified tables, put them into FontTables and transfer tables ownership to the caller.
        internal unsafe void LoadTables(FontTables ft, byte* extFile, params TableTag[] tags)
        {
            // move the tags that need no loading to the end of the array
            int count = tags.Length;
            // Partitions tags so the first count entries still need loading. A tag that needs no
            // loading found at position n is swapped with the unresolved last one. Example: [A, B,
            // C] with only B resolved becomes [A, C, B] with count 2. The order of the remaining
            // tags is not kept, and IsTableResolved may hand live tables to ft along the way.
            int n = 0;
            while(n < count)
            {
                if(this.IsTableResolved(ft, tags[count - 1]))
                {
                    --count;
                    continue;
                }
                while(n < count && !this.IsTableResolved(ft, tags[n]))
                    n++;
                if(n < count)
                {
                    --count;
                    var swap = tags[n];
                    tags[n] = tags[count];
                    tags[count] = swap;
                    n++;
                }
            }

            // Source of the bytes, in order of preference: the caller's pointer, the in-memory
            // font data pinned for the duration of the call, or the font file.
            if(count > 0)
            {
                if(extFile != null)
                    this.LoadTableData(ft, extFile, tags, count);
                else
                    if(this.fontData != null)
                        fixed(byte* ffd = this.fontData)
                            this.LoadTableData(ft, ffd, tags, count);
                    else
                        using(var fs = new FileStream(this.fontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                        {
                            // The file is mapped read-only and its base pointer acquired;
                            // ReleasePointer runs only when AcquirePointer has produced a pointer,
                            // and the pointer is usable only inside these using blocks.
                            using(var map = MemoryMappedFile.CreateFromFile(fs, null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, true))
                            {
                                using(var view = map.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                                {
                                    byte* file = null;
                                    var handle = view.SafeMemoryMappedViewHandle;
                                    try
                                    {
                                        handle.AcquirePointer(ref file);
                                        this.LoadTableData(ft, file, tags, count);
                                    }
                                    finally
                                    {
                                        if(file != null)
                                            handle.ReleasePointer();
                                    }
                                }
                            }
                        }
            }
        }

        // Check whether the table needs no loading; a table that is still alive is passed to the FontTables.
        private bool IsTableResolved(FontTables ft, TableTag tag)
        {
            // loca, EBLC and CBLC count as resolved because LoadIndexedTable loads them together
            // with glyf, EBDT or CBDT, and a table already in ft needs nothing more.
            if(ft.IsLoaded(tag) || tag == TableTag.loca || tag == TableTag.EBLC || tag == TableTag.CBLC)
                return true;
            // A zero rank gives -1: a table the font does not have is silently skipped rather than
            // reported.
            int index = this.tableIndexMap[(int)tag] - 1;
            if(index < 0)
                return true;
            // A table still alive from an earlier load is reused and handed to ft, which then
            // keeps it strongly.
            WeakReference<TableBase> tr = this.tableEntries[index].Table;
            if(tr != null && tr.TryGetTarget(out TableBase tt))
            {
                ft.SetTable(tag, tt);
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each tag the record is found through tableIndexMap; uncompressed fonts parse
        /// straight from the data pointer, compressed fonts first get inflated bytes. The created
        /// table is remembered only weakly in its record, so a later request may find it collected
        /// and parse it again.
        /// </summary>
        private unsafe void LoadTableData(FontTables ft, byte* extFile, TableTag[] tags, int count)
        {
            StructList<TableRecord> te = this.tableEntries;
            StructList<CompressedTableRecord> et = this.compressedTableEntries;
            byte[] ti = this.tableIndexMap;
            for(int i = 0; i < count; i++)
            {
                TableTag tag = tags[i];

                // Data tables that need an index table are loaded as a pair by LoadIndexedTable.
                if(tag == TableTag.glyf)
                    this.LoadIndexedTable(ft, extFile, TableTag.glyf, TableTag.loca);
                else
                    if(tag == TableTag.GlyfDraw)
                    this.LoadIndexedTable(ft, extFile, TableTag.GlyfDraw, TableTag.loca);
                else
                    if(tag == TableTag.EBDT)
                    this.LoadIndexedTable(ft, extFile, TableTag.EBDT, TableTag.EBLC);
                else
                    if(tag == TableTag.CBDT)
                    this.LoadIndexedTable(ft, extFile, TableTag.CBDT, TableTag.CBLC);
                else
                {
                    int index = ti[(int)tag] - 1;
                    // ref locals make the assignments to Table and Data land in the list element;
                    // a plain copy would lose them and every request would parse again.
                    ref var te1 = ref te[index];
                    if(et is null)
                        te1.Table = new WeakReference<TableBase>(this.CreateTableFromPointer(ft, tag, extFile + te1.Offset, te1.Length));
                    else
                    {
                        ref var et1 = ref et[index];
                        // Inflated bytes still alive from an earlier load are reused; only when
                        // they have been collected does the switch below look for a partner
                        // record.
                        if(et1.Data is null || !et1.Data.TryGetTarget(out byte[] eta))
                        {
                            eta = null;
                            bool haveRef = false;
                            // Each tag here shares its table data with a partner record (see the
                            // duplicate ranks in ReadTableDirectory); if the partner's inflated
                            // bytes are still alive they are reused, so one decompression serves
                            // both views.
                            switch(tag)
                            {
                            case TableTag.KernSubs:
                                ref var et2 = ref et[ti[30] - 1];
                                if(et2.Data != null && et2.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.kern:
                                ref var et3 = ref et[ti[42] - 1];
                                if(et3.Data != null && et3.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.BaseSubs:
                                ref var et4 = ref et[ti[1] - 1];
                                if(et4.Data != null && et4.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.BASE:
                                ref var et5 = ref et[ti[43] - 1];
                                if(et5.Data != null && et5.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.GdefSubs:
                                ref var et6 = ref et[ti[11] - 1];
                                if(et6.Data != null && et6.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.GDEF:
                                ref var et7 = ref et[ti[44] - 1];
                                if(et7.Data != null && et7.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.GposSubs:
                                ref var et8 = ref et[ti[12] - 1];
                                if(et8.Data != null && et8.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.GPOS:
                                ref var et9 = ref et[ti[45] - 1];
                                if(et9.Data != null && et9.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.CpalDraw:
                                ref var ean = ref et[ti[7] - 1];
                                if(ean.Data != null && ean.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.CPAL:
                                ref var eao = ref et[ti[39] - 1];
                                if(eao.Data != null && eao.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            case TableTag.EblcPpem:
                                ref var eap = ref et[ti[9] - 1];
                                if(eap.Data != null && eap.Data.TryGetTarget(out eta))
                                    haveRef = true;
                                break;
                            }
                            // Without a live partner the bytes are inflated from the stored data;
                            // they are then kept weakly on this record for later reuse.
                            if(!haveRef)
                                eta = this.ReadTableData(extFile + te1.Offset, te1.Length, et1.UncompressedLength);
                            et1.Data = new WeakReference<byte[]>(eta);
                        }
                        // UncompressedLength goes into CreateTableFromArray's parameter named
                        // offset, which acts there as the table length.
                        te1.Table = new WeakReference<TableBase>(this.CreateTableFromArray(ft, tag, eta, et1.UncompressedLength));
                    }
                }
            }

        }

        // Load a data table together with its index table (glyf/loca, EBDT/EBLC, CBDT/CBLC).
        private unsafe void LoadIndexedTable(FontTables ft, byte* extFile, TableTag tagGlyf, TableTag tagLoca)
        {
            // Loads a data table together with its index table and records the result only on the
            // data table's entry.
            byte[] idx = this.tableIndexMap;
            int locaIndex = idx[(int)tagLoca] - 1;
            // A data table without its index table cannot be read, so the tag name of the missing
            // index is reported.
            if(locaIndex < 0)
                ErrorThrower.ThrowErrorText02(tagLoca.ToString());
            // A copy is enough here because only Offset and Length of the index record are read;
            // te2 below is a ref because its Table is written.
            TableRecord te1 = this.tableEntries[locaIndex];
            // glyfIndex is not checked for -1 because IsTableResolved filters out tags the font
            // lacks before LoadTableData reaches this point.
            int glyfIndex = idx[(int)tagGlyf] - 1;
            ref var te2 = ref this.tableEntries[glyfIndex];
            TableBase ttt = null;
            StructList<CompressedTableRecord> et = this.compressedTableEntries;
            // Uncompressed fonts parse both tables straight from the data pointer; the last
            // argument of OpenTypeLayoutTable is false for EBDT and true for CBDT.
            if(et is null)
            {
                if(tagGlyf == TableTag.glyf)
                {
                    var locaD = new LocaTable(extFile + te1.Offset, te1.Length, numGlyphs, this.UsesLongLocaOffsets);
                    ttt = ft.GlyfData = new GlyfTable(extFile + te2.Offset, locaD, numGlyphs);
                }
                else
                    if(tagGlyf == TableTag.GlyfDraw)
                {
                    var locaD = new LocaTable(extFile + te1.Offset, te1.Length, numGlyphs, this.UsesLongLocaOffsets);
                    ttt = ft.GlyfDrawData = new GlyphLoader(extFile + te2.Offset, locaD, numGlyphs);
                }
                else
                    if(tagGlyf == TableTag.EBDT)
                    ttt = ft.EbdtData = new OpenTypeLayoutTable(extFile + te2.Offset, extFile + te1.Offset, false);
                else
                    ttt = ft.CbdtData = new OpenTypeLayoutTable(extFile + te2.Offset, extFile + te1.Offset, true);
            }
            else
            {
                // The index table's inflated bytes are reused when alive; for EBLC the duplicate
                // record at slot 41, added by ReadTableDirectory, is tried first.
                ref var et1 = ref et[locaIndex];
                if(et1.Data is null || !et1.Data.TryGetTarget(out byte[] eta))
                {
                    bool haveRef = false;
                    eta = null;
                    if(tagLoca == TableTag.EBLC)
                    {
                        ref var et3 = ref et[idx[41] - 1];
                        if(et3.Data != null && et3.Data.TryGetTarget(out eta))
                            haveRef = true;
                    }
                    if(!haveRef)
                        eta = this.ReadTableData(extFile + te1.Offset, te1.Length, et1.UncompressedLength);
                    et1.Data = new WeakReference<byte[]>(eta);
                }
                ref var et2 = ref et[glyfIndex];
                if(et2.Data is null || !et2.Data.TryGetTarget(out byte[] etb))
                {
                    bool haveRef = false;
                    etb = null;
                    // GlyfDraw tries the bytes held at slot 25 and glyf those at slot 40, the
                    // duplicate rank ReadTableDirectory gives glyf, so both views share one
                    // decompression.
                    if(tagGlyf == TableTag.GlyfDraw)
                    {
                        ref var et4 = ref et[idx[25] - 1];
                        if(et4.Data != null && et4.Data.TryGetTarget(out etb))
                            haveRef = true;
                    }
                    else
                        if(tagGlyf == TableTag.glyf)
                    {
                        ref var et5 = ref et[idx[40] - 1];
                        if(et5.Data != null && et5.Data.TryGetTarget(out etb))
                            haveRef = true;
                    }
                    if(!haveRef)
                        etb = this.ReadTableData(extFile + te2.Offset, te2.Length, et2.UncompressedLength);
                    et2.Data = new WeakReference<byte[]>(etb);
                }
                // Both inflated arrays are pinned only while the table objects are constructed;
                // the index table length passed to LocaTable is the inflated array length.
                fixed(byte* pta = eta, ptb = etb)
                {
                    if(tagGlyf == TableTag.glyf)
                    {
                        var locaD = new LocaTable(pta, eta.Length, numGlyphs, this.UsesLongLocaOffsets);
                        ttt = ft.GlyfData = new GlyfTable(ptb, locaD, numGlyphs);
                    }
                    else
                        if(tagGlyf == TableTag.GlyfDraw)
                    {
                        var locaD = new LocaTable(pta, eta.Length, numGlyphs, this.UsesLongLocaOffsets);
                        ttt = ft.GlyfDrawData = new GlyphLoader(ptb, locaD, numGlyphs);
                    }
                    else
                        if(tagGlyf == TableTag.EBDT)
                        ttt = ft.EbdtData = new OpenTypeLayoutTable(ptb, pta, false);
                    else
                        ttt = ft.CbdtData = new OpenTypeLayoutTable(ptb, pta, true);
                }
            }
            // Only the data table's record remembers the new table; the index table's record never
            // gets one because its tag is always skipped as resolved.
            te2.Table = new WeakReference<TableBase>(ttt);
        }

        /// <summary>
        /// p points at the stored table, o is its stored length and d its uncompressed length; the
        /// result always has d bytes.
        /// </summary>
        internal unsafe byte[] ReadTableData(byte* p, int o, int d)
        {
            byte[] result = new byte[d];
            // Equal stored and uncompressed lengths mean the table was stored without compression
            // and is copied as is; e.g. 512 stored bytes for a 512-byte table are copied, while
            // 300 stored bytes for 512 are inflated.
            if(o == d)
            {
                Marshal.Copy((IntPtr)p, result, 0, d);
            }
            else
            {
                // Compressed data starts with a two-byte zlib header; the low four bits of the
                // first byte must be 8 (deflate), or the error is thrown.
                if((*p & 15) != 8)
                    ErrorThrower.ThrowError01();
                // When bit 5 of the second header byte is set, a four-byte dictionary ID follows,
                // so the pointer and length move past it before the stream is built.
                if((p[1] & 32) != 0)
                {
                    o -= 4;
                    p += 4;
                }
                // The stream starts after the two header bytes and spans o - 2 bytes, because
                // DeflateStream expects raw deflate data without the zlib header.
                using(var s = new UnmanagedMemoryStream(p + 2, o - 2))
                {
                    using(var ds = new DeflateStream(s, CompressionMode.Decompress, true))
                    {
                        BitFlags.bj(ds, result, 0, d);
                    }
                }
            }

            return result;
        }

        // Create a table from decompressed data.
        private unsafe TableBase CreateTableFromArray(FontTables ft, TableTag tag, byte[] src, int offset)
        {
            // Tags wrapped as plain FontTable, MergeTable, CvtTable or NameTable2 take the
            // inflated array itself; every other tag is parsed through CreateTableFromPointer with
            // the array pinned only while its constructor runs.
            TableBase result = null;
            switch(tag)
            {
            case TableTag.CPAL:
                result = ft.CpalData = new FontTable(src, tag);
                break;
            case TableTag.EBSC:
                result = ft.EbscData = new FontTable(src, tag);
                break;
            case TableTag.MERG:
                result = ft.MergData = new MergeTable(src);
                break;
            case TableTag.cvt:
                result = ft.CvtData = new CvtTable(src);
                break;
            case TableTag.fpgm:
                result = ft.FpgmData = new FontTable(src, tag);
                break;
            case TableTag.name:
                result = ft.NameData = new NameTable2(src);
                break;
            case TableTag.prep:
                result = ft.PrepData = new FontTable(src, tag);
                break;
            // The four Subs tags wrap their bytes as FontTable objects labeled with the base tag,
            // so they read as kern, BASE, GDEF and GPOS data.
            case TableTag.KernSubs:
                result = ft.KernSubsData = new FontTable(src, TableTag.kern);
                break;
            case TableTag.BaseSubs:
                result = ft.BaseSubsData = new FontTable(src, TableTag.BASE);
                break;
            case TableTag.GdefSubs:
                result = ft.GdefSubsData = new FontTable(src, TableTag.GDEF);
                break;
            case TableTag.GposSubs:
                result = ft.GposSubsData = new FontTable(src, TableTag.GPOS);
                break;
            default:
                fixed(byte* ptr = src)
                    result = this.CreateTableFromPointer(ft, tag, ptr, offset);
                break;
            }
            return result;
        }

        // Create a table from the font data.
        private unsafe TableBase CreateTableFromPointer(FontTables ft, TableTag tag, byte* ptr, int offset)
        {
            // Builds the table object for a tag, stores it in the matching FontTables slot and
            // returns it; the parameter named offset is the table length, and unknown tags return
            // null without touching ft.
            TableBase result = null;
            switch(tag)
            {
            case TableTag.BASE:
                result = ft.BaseData = new BaseTable(ptr);
                break;
            case TableTag.CFF:
                result = ft.CffData = new CffTable(ptr);
                break;
            case TableTag.CFF2:
                result = ft.Cff2Data = new CffFont(ptr);
                break;
            case TableTag.COLR:
                result = ft.ColrData = new ColrTable(ptr, offset);
                break;
            case TableTag.CPAL:
                result = ft.CpalData = new FontTable(ptr, offset, tag);
                break;
            case TableTag.EBSC:
                result = ft.EbscData = new FontTable(ptr, offset, tag);
                break;
            case TableTag.GDEF:
                result = ft.GdefData = new GdefTable(ptr, this.numGlyphs);
                break;
            case TableTag.GPOS:
                result = ft.GposData = new PositioningTable(ptr);
                break;
            case TableTag.GSUB:
                result = ft.GsubData = new LayoutTable(ptr);
                break;
            case TableTag.JSTF:
                result = ft.JstfData = new LayoutScriptList(ptr);
                break;
            case TableTag.LTSH:
                result = ft.LtshData = new LinearThresholdTable(ptr);
                break;
            case TableTag.MERG:
                result = ft.MergData = new MergeTable(ptr, offset);
                break;
            case TableTag.OS2:
                result = ft.Os2Data = new Os2Table(ptr, offset);
                // Creating an OS/2 table also records its first and last character indexes;
                // BuildCharMap uses them as the code point range, so a cmap parsed before OS/2
                // sees zeros there.
                this.firstCharIndex = ft.Os2Data.FirstCharIndex;
                this.lastCharIndex = ft.Os2Data.LastCharIndex;
                break;
            case TableTag.SVG:
                result = ft.SvgData = new SvgTable(ptr);
                break;
            case TableTag.VDMX:
                result = ft.VdmxData = new VdmxTable(ptr);
                break;
            case TableTag.VORG:
                result = ft.VorgData = new VerticalOriginTable(ptr);
                break;
            case TableTag.cmap:
                result = ft.CmapData = new CmapTable(ptr);
                // The char map is built from the first cmap parsed through this path, and with ft
                // given here the glyph-name filter of BuildCharMap can apply.
                if(this.charMap is null)
                    this.BuildCharMap(ft.CmapData, ft);
                break;
            case TableTag.cvt:
                result = ft.CvtData = new CvtTable(ptr, offset);
                break;
            case TableTag.fpgm:
                result = ft.FpgmData = new FontTable(ptr, offset, tag);
                break;
            case TableTag.gasp:
                result = ft.GaspData = new GaspTable(ptr);
                break;
            case TableTag.hdmx:
                result = ft.HdmxData = new HdmxTable(ptr, this.numGlyphs);
                break;
            case TableTag.head:
                result = ft.HeadData = new HeadTable(ptr);
                break;
            case TableTag.hhea:
                result = ft.HheaData = new HorizontalHeaderTable(ptr);
                break;
            case TableTag.hmtx:
                result = ft.HmtxData = new HorizontalMetricsTable(ptr, this.numGlyphs, this.numberOfHMetrics, offset);
                break;
            case TableTag.kern:
                // The kern tag produces a CmapTable2 object, stored in KernData.
                result = ft.KernData = new CmapTable2(ptr);
                break;
            case TableTag.maxp:
                result = ft.MaxpData = new MaxProfileTable(ptr);
                break;
            case TableTag.name:
                result = ft.NameData = new NameTable2(ptr, offset);
                break;
            case TableTag.post:
                result = ft.PostData = new PostTable(ptr, offset);
                break;
            case TableTag.prep:
                result = ft.PrepData = new FontTable(ptr, offset, tag);
                break;
            case TableTag.sbix:
                result = ft.SbixData = new SbixTable(ptr, this.numGlyphs);
                break;
            case TableTag.vhea:
                result = ft.VheaData = new VerticalHeaderTable(ptr);
                break;
            case TableTag.vmtx:
                result = ft.VmtxData = new VerticalMetricsTable(ptr, this.numGlyphs, this.numberOfVMetrics, offset);
                break;
            case TableTag.CpalDraw:
                result = ft.CpalDrawData = new CpalTable(ptr);
                break;
            case TableTag.EblcPpem:
                result = ft.EblcPpemData = new CoverageTable(ptr);
                break;
            case TableTag.KernSubs:
                result = ft.KernSubsData = new FontTable(ptr, offset, TableTag.kern);
                break;
            case TableTag.BaseSubs:
                result = ft.BaseSubsData = new FontTable(ptr, offset, TableTag.BASE);
                break;
            case TableTag.GdefSubs:
                result = ft.GdefSubsData = new FontTable(ptr, offset, TableTag.GDEF);
                break;
            case TableTag.GposSubs:
                result = ft.GposSubsData = new FontTable(ptr, offset, TableTag.GPOS);
                break;
            default:
                break;
            }
            return result;
        }

        internal BitSetIndex GetCharMap()
        {
            // Slot 21 is the cmap rank; a font without one throws here before any lock is taken.
            if(this.tableIndexMap[21] == 0)
                ErrorThrower.ThrowErrorText02("cmap");
            // The lock makes concurrent first calls build the map once; later calls find charMap
            // set and return at once.
            lock(this)
                this.LoadCharMap();
            return this.charMap;
        }

        private unsafe void LoadCharMap()
        {
            if(this.charMap == null)
            {
                // The lazy path reads the cmap bytes from the in-memory data or from a fresh
                // memory mapping of the file, like LoadTables, but without any FontTables.
                int d = this.tableIndexMap[21] - 1;
                ref var te = ref this.tableEntries[d];
                TableBase tbl = null;
                if(this.fontData != null)
                {
                    fixed(byte* dd = this.fontData)
                        tbl = this.ReadCmap(dd + te.Offset, te.Length, d);
                }
                else
                {
                    using(var fs = new FileStream(this.fontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                    {
                        using(var map = MemoryMappedFile.CreateFromFile(fs, null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, true))
                        {
                            using(var view = map.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                            {
                                byte* file = null;
                                var handle = view.SafeMemoryMappedViewHandle;
                                try
                                {
                                    handle.AcquirePointer(ref file);
                                    tbl = this.ReadCmap(file + te.Offset, te.Length, d);
                                }
                                finally
                                {
                                    if(file != null)
                                        handle.ReleasePointer();
                                }
                            }
                        }
                    }
                }
                // Only a weak reference to the parsed cmap is kept; charMap itself is held
                // strongly in its field.
                te.Table = new WeakReference<TableBase>(tbl);
            }
        }

        /// <summary>
        /// Inflates compressed cmap data once and reuses it while alive, then builds the char map
        /// with no FontTables, so the glyph-name filter is never applied on this path.
        /// </summary>
        private unsafe TableBase ReadCmap(byte* p, int o, int index)
        {
            CmapTable r = null;
            if(this.compressedTableEntries == null)
                r = new CmapTable(p);
            else
            {
                ref var et = ref this.compressedTableEntries[index];
                if(et.Data is null || !et.Data.TryGetTarget(out byte[] etb))
                {
                    etb = this.ReadTableData(p, o, et.UncompressedLength);
                    et.Data = new WeakReference<byte[]>(etb);
                }
                fixed(byte* ptb = etb)
                    r = new CmapTable(ptb);
            }
            this.BuildCharMap(r, null);
            return r;
        }

        // Build the set of code point ranges covered by the font.
        private void BuildCharMap(CmapTable cmap, FontTables ft)
        {
            // Collects every code point the cmap maps, optionally filters them by glyph name, and
            // folds the survivors into contiguous ranges for a BitSetIndex.
            HashSet<int> codePoints = new HashSet<int>();
            List<CodePointRange> ranges = new List<CodePointRange>();
            int currentStart = -1;
            // Starting currentEnd at -100 keeps code point 0 from looking like a continuation
            // (-100 + 1 is not 0); with -1 a run starting at 0 would be joined to no start and
            // lost.
            int currentEnd = -100;
            cmap.CollectCodePoints(codePoints);
            // Filtering happens only when a name list was supplied and the post table is already
            // in ft at the time cmap is parsed.
            if(ft != null && ft.Names != null && ft.PostData != null)
                RemoveUnlistedGlyphs(codePoints, cmap, ft.PostData, ft.Names);
            // Symbol-encoded cmaps scan from 0; otherwise code points below the OS/2 first
            // character index are dropped. The upper end is the larger of the cmap's MaxGlyphId
            // and the OS/2 last character index.
            int first = cmap.HasSymbolEncoding ? 0 : this.firstCharIndex;

            int last = Math.Max(cmap.MaxGlyphId, (int)this.lastCharIndex);
            // Example: mapped code points 32, 33, 34 and 65 in range give the ranges 32-34 and
            // 65-65; 65 breaks the run because 34 + 1 is not 65.
            for(int i = first; i <= last; ++i)
            {
                if(codePoints.Contains(i))
                {
                    if(currentEnd + 1 != i)
                    {
                        if(currentStart >= 0)
                            ranges.Add(new CodePointRange(currentStart, currentEnd));
                        currentStart = i;
                    }
                    currentEnd = i;
                }
            }
            if(currentStart >= 0)
                ranges.Add(new CodePointRange(currentStart, currentEnd));
            BitSetIndex fcs = new BitSetIndex(ranges);
            // First and last values are set only when some code point was found; for an empty map
            // they keep whatever BitSetIndex starts with.
            if(currentEnd >= 0)
            {
                fcs.FirstValue = ranges[0].Start;
                fcs.LastValue = currentEnd;
            }
            this.charMap = fcs;
        }

        // Remove the code points whose glyph names are not in the list.
        private static void RemoveUnlistedGlyphs(HashSet<int> codePoints, CmapTable cmap, PostTable post, string[] glyphNames)
        {
            // Code points are gathered first and removed afterwards because a HashSet cannot be
            // changed while being enumerated.
            List<int> removed = new List<int>(128);
            HashSet<string> names = new HashSet<string>(glyphNames);
            foreach(int n in codePoints)
            {
                // Each code point's glyph name comes from post via its cmap glyph index; a name
                // not in the list marks the code point for removal.
                string glyphName = post.GetGlyphName(cmap.GetGlyphIndex(n));
                if(!names.Contains(glyphName))
                    removed.Add(n);
            }
            codePoints.ExceptWith(removed);
        }

        // Set up the table directory of this font from the data in passed byte array.
        internal unsafe void ReadTableDirectory(byte* ptr, int offset)
        {
            // Field positions differ between the two layouts. Uncompressed: table count at byte 4,
            // records from byte 12, 16 bytes each, offset at +8 and length at +12. Compressed:
            // count at byte 12, records from byte 44, 20 bytes each, offset at +4, stored length
            // at +8 and uncompressed length at +12.
            int stn, ttcn, tn, ts, tc;
            var wr = false;
            if((this.flags & FontFlags.Compressed) == 0)
            {
                stn = 4;
                ttcn = 12;
                tn = 8;
                ts = 12;
                tc = 16;
            }
            else
            {
                wr = true;
                stn = 12;
                ttcn = 44;
                tn = 4;
                ts = 8;
                tc = 20;
            }
            // offset is where this font's header starts within the data; table offsets are stored
            // as read and later added to the pointer to the whole data.
            int numTbl = BigEndian.ReadUInt16AsInt32(ptr, offset + stn);
            // More than 150 tables is rejected as malformed before any allocation.
            if(numTbl > 150)
            {
                ErrorThrower.ThrowError05();
                return;
            }

            // fi is indexed by TableTag and receives 1-based ranks in reading order; zero stays
            // for tables not present.
            var fi = new byte[OpenTypeTags.TableCount];
            var te = new StructList<TableRecord>(numTbl);
            if(wr)
                this.compressedTableEntries = new StructList<CompressedTableRecord>(numTbl);
            offset += ttcn;
            // Ranks fit in a byte because at most 150 records are read and each adds one or two
            // ranks.
            byte j = 1;
            for(int i = 0; i < numTbl; offset += tc, i++)
            {
                uint tag = BigEndian.ReadUInt32(ptr, offset);
                TableTag tt = OpenTypeTags.GetTable(tag);
                // Unmapped tags get no rank; only MATH leaves a trace, through HasMathTable.
                if((int)tt == 0)
                {
                    if(tag == 0x4D415448u) // 'MATH'
                        this.flags |= FontFlags.HasMathTable;
                    continue;
                }
                int offsetGE = BigEndian.ReadInt32(ptr, offset + tn);
                int lengthGE = BigEndian.ReadInt32(ptr, offset + ts);
                // Tables with zero or negative length get no rank, so the rest of the code treats
                // them as absent.
                if(lengthGE > 0)
                {
                    te.Add(new TableRecord(offsetGE, lengthGE));
                    if(wr)
                        this.compressedTableEntries.Add(new CompressedTableRecord(BigEndian.ReadInt32(ptr, offset + 12)));
                    fi[(int)tt] = j++;
                    // The seven tags listed get a second record over the same bytes, so two views
                    // can each keep their own table object while sharing one decompression.
                    // Example: with glyf as the third kept table, fi[glyf] is 3, the copy gets
                    // rank 4 stored in fi[40], and the next table gets 5.
                    switch(tt)
                    {
                    case TableTag.glyf:
                    case TableTag.kern:
                    case TableTag.BASE:
                    case TableTag.GDEF:
                    case TableTag.GPOS:
                    case TableTag.CPAL:
                    case TableTag.EBLC:
                        break;
                    default:
                        continue;
                    }
                    // a second entry for the same table data
                    te.Add(new TableRecord(offsetGE, lengthGE));
                    if(wr)
                        this.compressedTableEntries.Add(new CompressedTableRecord(this.compressedTableEntries[j - 2].UncompressedLength));
                    switch(tt)
                    {
                    case TableTag.glyf:
                        fi[40] = j;
                        break;
                    case TableTag.kern:
                        fi[42] = j;
                        break;
                    case TableTag.BASE:
                        fi[43] = j;
                        break;
                    case TableTag.GDEF:
                        fi[44] = j;
                        break;
                    case TableTag.GPOS:
                        fi[45] = j;
                        break;
                    case TableTag.CPAL:
                        fi[39] = j;
                        break;
                    case TableTag.EBLC:
                        fi[41] = j;
                        break;
                    }
                    j++;
                }
            }
            // Directory state is published only after the loop, so a throw above leaves the
            // previous directory, if any, untouched.
            this.tableIndexMap = fi;
            this.tableEntries = te;
        }

        // Get the full font name from the name table.
        internal unsafe string ReadNameString(byte* ptr)
        {
            // Slot 33 holds the name table's rank; the full name (name ID 4) is read here without
            // running the rest of initialization.
            int index = tableIndexMap[33] - 1;
            if(index < 0)
                ErrorThrower.ThrowErrorText02("name");
            ref var te = ref tableEntries[index];
            NameTable2 nameTbl;
            // A live name table is reused; otherwise one is parsed, inflating compressed data and
            // caching both the bytes and the table weakly.
            if(te.Table != null && te.Table.TryGetTarget(out TableBase stt))
                nameTbl = (NameTable2)stt;
            else
            {
                if(compressedTableEntries == null)
                    nameTbl = new NameTable2(ptr + te.Offset, te.Length);
                else
                {
                    ref var et = ref this.compressedTableEntries[index];
                    if(et.Data is null || !et.Data.TryGetTarget(out byte[] eta))
                    {
                        eta = this.ReadTableData(ptr + te.Offset, te.Length, et.UncompressedLength);
                        et.Data = new WeakReference<byte[]>(eta);
                    }
                    nameTbl = new NameTable2(eta);
                }
                te.Table = new WeakReference<TableBase>(nameTbl);
            }
            return FindBestName(nameTbl.NameRecords, 4);
        }

        // Choose the best record with the name ID: Windows English first, then Macintosh English, then any.
        internal static string FindBestName(NameTable2.NameRecord[] records, int nameId)
        {
            // Windows US English returns at once, so the first such record wins; the Mac Roman
            // English slot keeps the last match; any other record is kept only if first. Names
            // that CleanName empties are skipped. Returns null when no usable record has the ID.
            string macName = null;
            string anyName = null;
            for(int i = 0; i < records.Length; ++i)
            {
                NameTable2.NameRecord record = records[i];
                if(record.NameId != nameId)
                    continue;
                string value = record.Value;
                if(!CleanName(ref value))
                    continue;
                if(record.PlatformId == 1 && record.EncodingId == 0 && record.LanguageId == 0)
                    macName = value;
                else
                {
                    if(record.PlatformId == 3 && record.LanguageId == 1033 && (record.EncodingId == 1 || record.EncodingId == 0))
                        return value;
                    if(anyName == null)
                        anyName = value;
                }
            }
            return macName ?? anyName;
        }

        // Set up fields of this class from the tables. Parameter ptr points to the beginning of the whole data pack.
        internal unsafe void InitializeFromTables(byte* ptr, bool loadCmap, string[] additional)
        {
            var tableOffset = this.tableIndexMap;
            bool essentialTablesFound = true;
            // head, maxp, hhea and hmtx (slots 27, 32, 28 and 29) are required and throw by name
            // when missing.
            if(tableOffset[27] == 0)
                ErrorThrower.ThrowErrorText02("head");
            if(tableOffset[32] == 0)
                ErrorThrower.ThrowErrorText02("maxp");
            if(tableOffset[28] == 0)
                ErrorThrower.ThrowErrorText02("hhea");
            if(tableOffset[29] == 0)
                ErrorThrower.ThrowErrorText02("hmtx");
            // A missing cmap throws only when loadCmap is set; otherwise it just keeps the
            // RequiredTables flag from being set.
            if(tableOffset[21] == 0)
            {
                if(loadCmap)
                    ErrorThrower.ThrowErrorText02("cmap");
                essentialTablesFound = false;
            }
            // A rank in slot 38 is dropped when slot 37 has none, and slot 6 likewise depends on
            // slot 7, so checks that read only slot 38 or slot 6 see the pair as absent when its
            // partner is missing.
            if(tableOffset[38] != 0 && tableOffset[37] == 0)
                tableOffset[38] = 0;

            if(tableOffset[6] != 0 && tableOffset[7] == 0)
                tableOffset[6] = 0;

            // cmap is loaded here only on request; otherwise the char map is built later on first
            // use.
            TableTag[] adefglnoprstu;
            if(!loadCmap)
                adefglnoprstu = new[] { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.name, TableTag.OS2, TableTag.post, TableTag.BASE, TableTag.vhea };
            else
                adefglnoprstu = new[] { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.name, TableTag.OS2, TableTag.post, TableTag.cmap, TableTag.BASE, TableTag.vhea };

            // The temporary FontTables keeps the loaded tables alive while fields are read;
            // afterwards only the weak references in tableEntries remain. Its Names, the
            // additional list, feed the glyph-name filter of BuildCharMap.
            var tmpFontTables = new FontTables(this) { Names = additional };
            this.LoadTables(tmpFontTables, ptr, adefglnoprstu);
            HorizontalHeaderTable hheaTableImpl = tmpFontTables.HheaData;
            HeadTable headTableImpl = tmpFontTables.HeadData;
            this.unitsPerEm = headTableImpl.UnitsPerEm;
            int unitsPerEm = this.unitsPerEm;
            Os2Table os2 = tmpFontTables.Os2Data;
            // Without OS/2, a default table scaled from its own em size (1000 for PostScript, 2048
            // otherwise) to this font's em stands in, and RequiredTables is not set.
            if(os2 is null)
            {
                if(this.PostScript)
                    os2 = Os2Table.Scale(defaultPostScriptOs2, defaultPostScriptUnitsPerEm, unitsPerEm);
                else
                    os2 = Os2Table.Scale(defaultTrueTypeOs2, defaultTrueTypeUnitsPerEm, unitsPerEm);
                essentialTablesFound = false;
            }
            PostTable post = tmpFontTables.PostData;

            // maxp
            this.numGlyphs = tmpFontTables.MaxpData.NumGlyphs;
            // hhea's metric count is clamped to the glyph count; e.g. 300 metrics for 250 glyphs
            // gives 250.
            this.numberOfHMetrics = Math.Min(this.numGlyphs, hheaTableImpl.NumberOfHMetrics);
            this.strikethroughPosition = os2.YStrikeoutPosition;
            this.strikethroughThickness = os2.YStrikeoutSize;
            this.avgCharWidth = os2.AvgCharWidth;

            // The local name arrays start as the shared empty array so they are never null, even
            // when the name table is missing.
            this.localFamilyNames = emptyLocalNames;
            this.localTypographicFamilyNames = emptyLocalNames;
            this.localFullFontNames = emptyLocalNames;
            ReadBaselines(tmpFontTables.BaseData, os2);
            // name
            if(tmpFontTables.NameData != null)
                this.ReadNames(tmpFontTables.NameData.NameRecords);
            else
                essentialTablesFound = false;

            //-----------------hori-----------------

            this.typoAscender = os2.TypoAscender;
            // OS/2 stores the typo descender as a negative value; negating it keeps typoDescender
            // a positive distance below the baseline.
            this.typoDescender = (short)-os2.TypoDescender;
            this.typoLineGap = os2.TypoLineGap;
            FontFlags flag;
            // With USE_TYPO_METRICS the typo values are used for horizontal layout unchanged.
            if((os2.FsSelection & 128) != 0) // USE_TYPO_METRICS
            {
                this.horizontalAscender = this.typoAscender;
                this.horizontalDescender = typoDescender;
                this.horizontalLineGap = this.typoLineGap;
            }
            else
            {
                // hhea's descender is negative, so subtracting it adds the two extents. Example:
                // Win ascent 1900 and descent 500 sum to 2400, hhea 1800 and -400 give 2200 plus
                // gap 100, and 2400 >= 2300 selects the Win values with a zero gap.
                var typo_add = os2.WinAscent + os2.WinDescent;
                var hhea_asc_desc = hheaTableImpl.Ascender - hheaTableImpl.Descender;
                var lgap = hheaTableImpl.LineGap;
                if(typo_add >= hhea_asc_desc + lgap)
                {
                    this.horizontalAscender = os2.WinAscent;
                    this.horizontalDescender = os2.WinDescent;
                    this.horizontalLineGap = 0;
                }
                else
                {
                    this.horizontalLineGap = lgap; // hhea line gap
                    // hhea extents are used when they are smaller than the Win sum, when the hhea
                    // gap is zero, or when hhea repeats the typo values exactly; otherwise the Win
                    // extents are combined with the hhea gap.
                    if(typo_add > hhea_asc_desc || lgap == 0 || hheaTableImpl.Ascender == os2.TypoAscender
                        && hheaTableImpl.Descender == os2.TypoDescender && lgap == os2.TypoLineGap)
                    {
                        this.horizontalAscender = hheaTableImpl.Ascender; // hhea ascender
                        this.horizontalDescender = -hheaTableImpl.Descender; // hhea descender
                    }
                    else
                    {
                        this.horizontalAscender = os2.WinAscent;
                        this.horizontalDescender = os2.WinDescent;
                    }
                }
            }

            //-----------------vert-----------------
            this.verticalAscender = unitsPerEm / 2;
            // Vertical extents split the em evenly, the descender taking any odd unit; e.g. 2048
            // gives 1024 and 1024, 1001 gives 500 and 501.
            this.verticalDescender = unitsPerEm - this.verticalAscender;
            this.verticalLineGap = 0;
            // With vhea only the metric count and line gap are taken; the extents keep the half-em
            // split above.
            if(tmpFontTables.VheaData != null)
            {
                this.numberOfVMetrics = Math.Min(numGlyphs, tmpFontTables.VheaData.NumberOfVMetrics);
                this.verticalLineGap = tmpFontTables.VheaData.LineGap;
            }

            //-----------------head-----------------
            if(HasMathTable && (Math.Abs((int)os2.WinAscent) > unitsPerEm * 2 || Math.Abs((int)os2.WinDescent) > unitsPerEm * 2))
            {
                // Math fonts whose Win extents exceed two ems use the typo values instead.
                // Example: typo ascender 1638 at 2048 units gives round(799.8) = 800.
                ascentPdf = (int)Math.Round(this.typoAscender * 1000.0 / unitsPerEm); // AscentPdf
                descentPdf = (int)Math.Round(typoDescender * 1000.0 / unitsPerEm); // DescentPdf
            }
            else
            {
                // Example: Win ascent 1854 at 2048 units gives round(905.27) = 905.
                ascentPdf = (int)Math.Round(os2.WinAscent * 1000.0 / unitsPerEm); // AscentPdf
                descentPdf = (int)Math.Round(os2.WinDescent * 1000.0 / unitsPerEm); // DescentPdf
            }
            // Leading is whatever typo gap remains beyond the Win extents minus one em, floored at
            // zero; e.g. gap 67, Win 1854 + 434, em 2048 gives 67 - 2288 + 2048 = -173, so 0.
            externalLeadingPdf = Math.Max(0, os2.TypoLineGap - os2.WinAscent - os2.WinDescent + unitsPerEm); // ExternalLeadingPdf
            externalLeadingPdf = (int)Math.Round(externalLeadingPdf * 1000.0 / unitsPerEm);
            leftBBoxPdf = (int)Math.Round(headTableImpl.XMin * 1000.0 / unitsPerEm); // LeftBBoxPdf
            topBBoxPdf = (int)Math.Round(headTableImpl.YMin * 1000.0 / unitsPerEm); // TopBBoxPdf
            rightBBoxPdf = (int)Math.Round(headTableImpl.XMax * 1000.0 / unitsPerEm); // RightBBoxPdf
            bottomBBoxPdf = (int)Math.Round(headTableImpl.YMax * 1000.0 / unitsPerEm); // BottomBBoxPdf

            // OS/2 versions above 1 carry cap and x heights; e.g. cap height 1409 at 2048 units
            // gives 687.99 + 0.5 truncated to 688. Older tables use 700 and 450.
            if(os2.Version > 1)
            {
                capHeightPdf = (int)(1000f * os2.CapHeight / unitsPerEm + 0.5f); // CapHeightPdf
                smallXHeightPdf = (int)(1000f * os2.XHeight / unitsPerEm + 0.5f); // SmallXHeightPdf
            }
            else
            {
                capHeightPdf = 700;
                smallXHeightPdf = 450;
            }
            this.capHeight = os2.CapHeight;
            this.smallXHeight = os2.XHeight;
            this.subscriptYOffset = os2.YSubscriptYOffset;
            this.superscriptYOffset = os2.YSuperscriptYOffset;
            this.subscriptYSize = os2.YSubscriptYSize;
            this.superscriptYSize = os2.YSuperscriptYSize;
            this.panose = os2.Panose;
            this.unicodeRanges = os2.UnicodeRanges;
            this.codePageRange1 = os2.CodePageRange1;
            this.codePageRange2 = os2.CodePageRange2;
            fontRevision = headTableImpl.FontRevision;
            familyClass = os2.FamilyClass;

            flag = this.flags;

            // Either maxp instruction limit at zero marks the font as having no glyph
            // instructions, which keeps EnableHinting false.
            if(tmpFontTables.MaxpData.MaxSizeOfInstructions == 0 || tmpFontTables.MaxpData.MaxStackElements == 0)
            {
                flag |= FontFlags.NoGlyphInstructions;
            }
            // fsType bits 1 and 9 (mask 514) set CannotEmbed and bit 8 (mask 256) sets
            // CannotSubset; CanEmbed lets a grant override only the first.
            if((os2.FsType & 514) != 0)
            {
                flag |= FontFlags.CannotEmbed;
            }
            if((os2.FsType & 256) != 0)
            {
                flag |= FontFlags.CannotSubset;
            }

            // Without post, underline and italic angle take fixed defaults and RequiredTables is
            // not set.
            if(post == null)
            {
                this.underlinePosition = -170; // UnderlinePosition
                this.underlineThickness = 119; // UnderlineThickness
                this.italicAngle = -15f; // ItalicAngle
                essentialTablesFound = false;
            }
            else
            {
                this.underlinePosition = post.r; // UnderlinePosition
                this.underlineThickness = post.s; // UnderlineThickness
                this.italicAngle = post.q; // ItalicAngle
                // An italic angle within 0.001 of zero becomes -15, so ItalicAngle never reports
                // 0; a true post.t sets FixedPitch.
                if(Math.Abs(this.italicAngle) < 0.001f)
                    this.italicAngle = -15f;
                if(post.t)
                    flag |= FontFlags.FixedPitch;
            }
            // RequiredTables is set only when cmap, OS/2, name and post were all found.
            if(essentialTablesFound)
                flag |= FontFlags.RequiredTables;

            // A rank left in slot 38 after the pairing check above marks the font as vertical.
            if(tableOffset[38] > 0)
                flag |= FontFlags.Vertical;

            // Style bits are only added here, never cleared, on top of the container bits set by
            // the constructor.
            int os2_fss = os2.FsSelection;
            if((os2_fss & (1 << 0)) != 0)
                flag |= FontFlags.Italic;
            if((os2_fss & (1 << 5)) != 0)
                flag |= FontFlags.Bold;
            if((os2_fss & (1 << 9)) != 0)
                flag |= FontFlags.Oblique;
            if((os2_fss & (1 << 1)) != 0)
                flag |= FontFlags.Underscore;
            if((os2_fss & (1 << 4)) != 0)
                flag |= FontFlags.Strikeout;
            if((os2_fss & (1 << 2)) != 0)
                flag |= FontFlags.Negative;
            if((os2_fss & (1 << 3)) != 0)
                flag |= FontFlags.Hollow;

            int headFlags = headTableImpl.Flags;
            if((headFlags & (1 << 14)) != 0)
                flag |= FontFlags.LastResort;
            if(headTableImpl.IsLongLocFormat)
                flag |= FontFlags.LongOffsets;
            // flags is written once at the end, so the style and restriction bits appear together
            // rather than one by one.
            this.flags = flag;
            this.weightClass = os2.WeightClass;
            this.widthClass = os2.WidthClass;
        }

        // Set up the baseline values from the BASE table, or from the OS/2 table when absent.
        private void ReadBaselines(BaseTable baseTable, Os2Table os2)
        {
            // Reads baselines from the first script of the BASE horizontal axis that has values,
            // converts them to offsets from the roman baseline, and fills the gaps from OS/2 or
            // fixed fractions of the em.
            int hanging = 0, ideoTop = 0, ideoLow = 0, math = 0, roman = 0;
            bool hasHang = false, hasIdeoTop = false, hasIdeoLow = false, hasMath = false, hasRomn = false;
            BaseTable.BaseAxis axis = baseTable?.HorizontalAxis;
            if(axis != null)
            {
                BaselineTag[] bt = axis.BaselineTags;
                if(bt != null)
                {
                    foreach(BaseTable.BaseScript script in axis.Scripts)
                    {
                        BaseTable.BaseValues values = script.BaseValues;
                        if(values != null)
                        {
                            BaseTable.BaseCoord[] coords = values.BaseCoords;
                            for(int i = 0; i < coords.Length; i++)
                            {
                                // Coordinates are matched to baseline tags by position; each
                                // coordinate's Format value is stored as the baseline value.
                                switch(bt[i])
                                {
                                case BaselineTag.hang:
                                    hanging = coords[i].Format;
                                    hasHang = true;
                                    continue;
                                case BaselineTag.ideo:
                                    ideoLow = coords[i].Format;
                                    hasIdeoLow = true;
                                    continue;
                                case BaselineTag.idtp:
                                    ideoTop = coords[i].Format;
                                    hasIdeoTop = true;
                                    continue;
                                case BaselineTag.math:
                                    math = coords[i].Format;
                                    hasMath = true;
                                    continue;
                                case BaselineTag.romn:
                                    break;
                                default:
                                    continue;
                                }
                                roman = coords[i].Format;
                                hasRomn = true;
                            }
                            // Only the first script with values is used; the break leaves the
                            // script loop.
                            break;
                        }
                    }
                }
            }

            // Without a roman baseline the other values have no reference, so all are discarded
            // and the fallbacks below apply.
            if(!hasRomn)
            {
                hasHang = false;
                hasIdeoTop = false;
                hasIdeoLow = false;
                hasMath = false;
            }
            else
            {
                // Example: roman 0, hang 1500 and ideo -120 give hanging 1500 and low -120; a
                // roman of 10 would give 1490 and -130.
                hanging -= roman;
                ideoTop -= roman;
                ideoLow -= roman;
                math -= roman;
            }
            // Without a hanging value the OS/2 cap height is used, or 70 percent of the em for
            // OS/2 version 1 or older.
            if(!hasHang)
                if(os2.Version > 1)
                    hanging = os2.CapHeight;
                else
                    hanging = this.unitsPerEm * 700 / 1000;
            // Without a low ideographic value both ideographic values come from the typo ascender
            // and raw (negative) descender, overriding any top value BASE gave.
            if(!hasIdeoLow)
            {
                ideoLow = os2.TypoDescender;
                ideoTop = os2.TypoAscender;
                hasIdeoTop = true;
            }
            // A low value without a top value puts the top one em higher; e.g. low -120 at 1000
            // units gives top 880.
            if(!hasIdeoTop)
                ideoTop = ideoLow + this.unitsPerEm;
            // Without a math value, half the x height or 22.5 percent of the em is used. Example
            // with 1000 units, OS/2 version 1, typo 800 and -200, no BASE: hanging 700, low -200,
            // top 800, centered 300, math 225.
            if(!hasMath)
                if(os2.Version > 1)
                    math = os2.XHeight / 2;
                else
                    math = this.unitsPerEm * 225 / 1000;

            this.hangingBaseline = (short)hanging; // HangingBaseline
            this.ideographicCenteredBaseline = (short)((ideoLow + ideoTop) / 2); // IdeographicCenteredBaseline
            this.ideographicLowBaseline = (short)ideoLow; // IdeographicLowBaseline
            this.mathBaseline = (short)math; // MathBaseline
        }

        // Set up the names of the font from the name table records.
        private void ReadNames(NameTable2.NameRecord[] records)
        {
            // Chooses the full, family, typographic family, version and PostScript names by
            // platform preference, gathers localized variants, and collects distinct family names
            // as alternates.
            string fullFirst = null, fullMac = null, fullAny = null;
            string familyFirst = null, familyMac = null, familyAny = null;
            string typoFirst = null, typoMac = null, typoAny = null;
            string versionFirst = null, versionMac = null, versionAny = null;
            string psFirst = null, psMac = null, psAny = null;
            List<string> ffna = null;
            var localFontFamilyList = new List<LocalFamilyName>();
            var localTypoFontFamilyList = new List<LocalFamilyName>();
            var localFullFontNameList = new List<LocalFamilyName>();
            string tempFFN = null;
            for(int i = 0; i < records.Length; ++i)
            {
                var nav = records[i];
                string value = nav.Value;
                switch(nav.NameId)
                {
                case 1: // font family name
                    if(!CleanName(ref value)) continue;
                    // Localized entries come from records that are not Mac Roman and have a
                    // nonzero language ID; each record adds one entry.
                    if(!nav.IsMacRoman && nav.LanguageId != 0) localFontFamilyList.Add(new LocalFamilyName(nav.LanguageId, value));
                    ChooseName(nav, value, ref familyFirst, ref familyMac, ref familyAny);
                    // tempFFN holds the first family name seen; a second distinct value starts the
                    // alternate list with both. Example: "Alpha", "Alpha", "Beta" gives the list
                    // [Alpha, Beta], and if "Alpha" is chosen as family name the alternates become
                    // [Beta].
                    if(tempFFN == null || tempFFN == value) { tempFFN = value; continue; }
                    if(ffna == null) { ffna = new List<string>(2) { tempFFN, value }; continue; }
                    bool found = false;
                    for(int y = 0; y < ffna.Count; y++)
                        if(ffna[y] == value) { found = true; break; }
                    if(found)
                        continue;
                    ffna.Add(value);
                    continue;
                case 4: // full font name
                    if(!CleanName(ref value)) continue;
                    if(!nav.IsMacRoman && nav.LanguageId != 0) localFullFontNameList.Add(new LocalFamilyName(nav.LanguageId, value));
                    ChooseName(nav, value, ref fullFirst, ref fullMac, ref fullAny);
                    continue;
                case 5: // version
                    if(!CleanName(ref value)) continue;
                    ChooseName(nav, value, ref versionFirst, ref versionMac, ref versionAny);
                    continue;
                case 6: // PostScript name
                    if(!CleanName(ref value)) continue;
                    ChooseName(nav, value, ref psFirst, ref psMac, ref psAny);
                    continue;
                case 16: // typographic family name
                    if(!CleanName(ref value)) continue;
                    if(!nav.IsMacRoman && nav.LanguageId != 0) localTypoFontFamilyList.Add(new LocalFamilyName(nav.LanguageId, value));
                    ChooseName(nav, value, ref typoFirst, ref typoMac, ref typoAny);
                    continue;
                default:
                    continue;
                }
            }
            // Each name prefers the Windows English value, then Mac Roman English, then the first
            // other record.
            this.fullFontName = fullFirst ?? fullMac ?? fullAny;
            this.postScriptName = psFirst ?? psMac ?? psAny;
            // The family name falls back to the PostScript name; with neither, fontFamilyName
            // stays null and no alternates are set.
            string unm = familyFirst ?? familyMac ?? familyAny ?? this.postScriptName;
            this.typographicFamilyName = typoFirst ?? typoMac ?? typoAny;
            this.version = versionFirst ?? versionMac ?? versionAny;
            if(unm != null)
            {
                this.fontFamilyName = unm;
                // Full, typographic and PostScript names fall back to the family name, so they are
                // never null once a family name exists.
                if(this.fullFontName == null) this.fullFontName = unm;
                if(this.typographicFamilyName == null) this.typographicFamilyName = unm;
                if(this.postScriptName == null) this.postScriptName = unm;
                // The chosen family name is removed from the alternates, so they hold only the
                // other spellings; a single distinct name leaves alternateFamilyNames null.
                if(ffna != null)
                {
                    for(int c = 0; c < ffna.Count; c++)
                        if(ffna[c] == unm) { ffna.RemoveAt(c); break; }
                    this.alternateFamilyNames = ffna.ToArray();
                }
            }
            if(localFontFamilyList.Count > 0)
                this.localFamilyNames = localFontFamilyList.ToArray();
            // Without localized typographic names, the localized family names are shared as the
            // same array.
            if(localTypoFontFamilyList.Count > 0) this.localTypographicFamilyNames = localTypoFontFamilyList.ToArray();
            else
                if(localFontFamilyList.Count > 0)
                this.localTypographicFamilyNames = this.localFamilyNames;
            if(localFullFontNameList.Count > 0) this.localFullFontNames = localFullFontNameList.ToArray();
        }

        // Cut the name at the first line break and to at most 255 characters, then trim it.
        private static bool CleanName(ref string value)
        {
            // Blank or null input fails at once. Example: "Name\r\nrest" becomes "Name"; a
            // 300-character name without line breaks, or with its first one past 255, is cut to
            // 255 before trimming.
            if(string.IsNullOrWhiteSpace(value))
                return false;
            int index = value.IndexOfAny(lineBreakChars);
            if(value.Length > 255) { if(index < 0 || index > 255) index = 255; }
            if(index >= 0)
                value = value.Substring(0, index);
            // Spaces and NUL characters are trimmed from both ends; a name that becomes empty is
            // rejected.
            value = value.Trim(' ', '\0');
            return value.Length > 0;
        }

        // Store the value as a Windows English, Macintosh English or any other name.
        private static void ChooseName(NameTable2.NameRecord nav, string value, ref string windowsName, ref string macName, ref string anyName)
        {
            // The Mac Roman English and Windows US English slots are overwritten by later matches,
            // so the last such record wins; the other slot keeps only the first value, unlike
            // FindBestName, where the first Windows match wins.
            if(nav.PlatformId == 1 && nav.EncodingId == 0 && nav.LanguageId == 0)
            {
                macName = value;
                return;
            }
            if(nav.PlatformId == 3 && nav.LanguageId == 1033 && (nav.EncodingId == 1 || nav.EncodingId == 0))
            {
                windowsName = value;
                return;
            }
            if(anyName == null) anyName = value;
        }

        #endregion Internal methods

        #region Nested types

        /// <summary>
        /// One table directory entry: where the table's bytes lie in the whole data and a weak
        /// reference to the last parsed table, so it can be collected when no FontTables holds it.
        /// </summary>
        internal struct TableRecord
        {
            internal WeakReference<TableBase> Table;
            internal int Offset;
            internal int Length;
            internal TableRecord(int offset, int length)
            {
                this.Table = null;
                this.Offset = offset;
                this.Length = length;
            }
        }

        /// <summary>
        /// Parallel entry for compressed fonts: the table's uncompressed size and a weak reference
        /// to its inflated bytes, shared between duplicate records and reused until collected.
        /// </summary>
        internal struct CompressedTableRecord
        {
            internal WeakReference<byte[]> Data;
            internal int UncompressedLength;
            internal CompressedTableRecord(int uncompressedLength)
            {
                this.Data = null;
                this.UncompressedLength = uncompressedLength;
            }
        }

        #endregion Nested types

        #region Instance attributes

        // Sorted table dir entries for this font.
        private StructList<TableRecord> tableEntries;

        // Extra data for compressed fonts.
        private StructList<CompressedTableRecord> compressedTableEntries;

        // Mapping of tags to table ranks, (0 - the table is absent).
        private byte[] tableIndexMap;

        // Font full name.
        private string fullFontName;

        private string typographicFamilyName;
        private string postScriptName;

        // Font family name.
        private string fontFamilyName;

        private string version;

        /// <summary>
        /// Other distinct family names from name ID 1 records; null when the font has only one.
        /// </summary>
        private string[] alternateFamilyNames;
        private LocalFamilyName[] localFamilyNames;
        private LocalFamilyName[] localTypographicFamilyNames;
        private LocalFamilyName[] localFullFontNames;
        // File name.
        private string fontPath;

        // Char map.
        private BitSetIndex charMap;

        // Panose 10-byte sequence used to classify the font.
        private byte[] panose;

        /// <summary>
        /// The four OS/2 Unicode range words; TestUnicodeRange picks word index &gt;&gt; 5 and bit
        /// index &amp; 31.
        /// </summary>
        private uint[] unicodeRanges;

        private uint codePageRange1;

        private uint codePageRange2;

        // Attached linked fonts.
        private List<FontLink> linkedFonts;
        /// <summary>
        /// EUDC fallback fonts, kept apart from linkedFonts but managed by the same rules under the
        /// same lock.
        /// </summary>
        private List<FontLink> eudcFonts;

        /// <summary>
        /// In-memory font bytes; when null, every table load maps fontPath instead.
        /// </summary>
        private byte[] fontData;
        /// <summary>
        /// Bitmap cache object built by GetOrCreateCacheObject and dropped when UseBitmapCache is
        /// turned off.
        /// </summary>
        private object cacheObject;

        // Font tag.
        private object tag;

        /// <summary>
        /// Hint data held weakly; cleared when EnableHinting is turned off.
        /// </summary>
        private List<WeakReference> hintCache;

        private int fontRevision;

        private readonly int innerID;
        private FontFamilyClass familyClass;
        /// <summary>
        /// Packed container, style, restriction and user-toggle bits; see Flags.
        /// </summary>
        private FontFlags flags;

        private ushort unitsPerEm;

        private ushort numGlyphs;

        private ushort numberOfHMetrics;

        private ushort numberOfVMetrics;

        /// <summary>
        /// OS/2 first and last character indexes, set when an OS/2 table is parsed and used as the
        /// scan range in BuildCharMap.
        /// </summary>
        private ushort firstCharIndex;

        private ushort lastCharIndex;

        private ushort weightClass;

        private ushort widthClass;

        private short avgCharWidth;

        private short capHeight;
        private short smallXHeight;
        private short subscriptYOffset;

        private short superscriptYOffset;

        private short subscriptYSize;
        private short superscriptYSize;
        /// <summary>
        /// Typo metrics with the descender negated, so all three are distances.
        /// </summary>
        private short typoAscender;
        private short typoDescender;
        private short typoLineGap;

        private float italicAngle;

        /// <summary>
        /// Horizontal extents chosen in InitializeFromTables from typo, Win or hhea values; the
        /// descender is a positive distance.
        /// </summary>
        private int horizontalAscender;
        private int horizontalDescender;
        private int horizontalLineGap;

        /// <summary>
        /// Half-em split of the em for vertical layout, with the gap from vhea when present.
        /// </summary>
        private int verticalAscender;
        private int verticalDescender;
        private int verticalLineGap;
        /// <summary>
        /// Metrics rescaled to 1000 units and rounded for PDF font descriptors.
        /// </summary>
        private int capHeightPdf;
        private int smallXHeightPdf;
        private int externalLeadingPdf;
        private int ascentPdf;
        private int descentPdf;
        private int leftBBoxPdf;
        private int topBBoxPdf;
        private int rightBBoxPdf;
        private int bottomBBoxPdf;

        /// <summary>
        /// Baselines from ReadBaselines, truncated to short.
        /// </summary>
        private short hangingBaseline, ideographicCenteredBaseline, ideographicLowBaseline;
        private short mathBaseline;
        private short strikethroughPosition;
        private short strikethroughThickness;

        private short underlinePosition;
        private short underlineThickness;

        #endregion Instance attributes

        #region Static attributes

        /// <summary>
        /// Shared empty arrays returned instead of null; callers must not write into them.
        /// </summary>
        static readonly FontLink[] emptyLinks = new FontLink[0];
        static readonly LocalFamilyName[] emptyLocalNames = new LocalFamilyName[0];
        /// <summary>
        /// Line breaks at which CleanName cuts a name.
        /// </summary>
        private static readonly char[] lineBreakChars = new char[] { '\n', '\r' };

        // Default OS/2 tables for fonts that have none.
        static readonly Os2Table defaultPostScriptOs2;
        static readonly Os2Table defaultTrueTypeOs2;

        /// <summary>
        /// Em sizes of the two default OS/2 tables, needed to rescale them to a font's own em.
        /// </summary>
        static readonly int defaultPostScriptUnitsPerEm;
        static readonly int defaultTrueTypeUnitsPerEm;

        /// <summary>
        /// Incremented with Interlocked to give each Font a distinct InnerID.
        /// </summary>
        static int instanceCounter;

        // EUDC

        static Font defaultEudcFont;

        /// <summary>
        /// Read without the lock by HasDefaultEudcFont and GetDefaultEudcFont; the lock guards only
        /// the paired updates in UpdateDefaultEudcFont.
        /// </summary>
        static bool hasDefaultEudcFont;

        #endregion Static attributes

        #region Static methods

        /// <summary>
        /// Parses the two embedded default OS/2 tables once per process; InitializeFromTables
        /// rescales one of them for any font without an OS/2 table.
        /// </summary>
        static unsafe Font()
        {
            // The PostScript default is paired with 1000 units per em and the TrueType default
            // with 2048.
            defaultPostScriptUnitsPerEm = 1000;
            byte[] data = Convert.FromBase64String("AAIB9wGQAAUABAK8AooAAACMArwCigAAAd0AMgD6AAACAAUGAAAAAgAEgAAAL0AAAEoAAAAAAAAAAFBJWloAQAAg+wIC7v8GAAADqQDnAAAAAQAAAAAC3gLOAAAAIAAC");
            fixed(byte* p = data)
                defaultPostScriptOs2 = new Os2Table(p, data.Length);
            defaultTrueTypeUnitsPerEm = 2048;
            data = Convert.FromBase64String("AAMDiAGQAAUACAWaBTMAAAEbBZoFMwAAA9EAZgISCAUCCwYEAgICAgIE4AAu/8AAeFsAAAAJAAAAAFRNQyAAQAAg//wF0/5RATMHPgGyQAAB////AAAEJgW7AAAAIAAV");
            fixed(byte* p = data)
                defaultTrueTypeOs2 = new Os2Table(p, data.Length);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool HasDefaultEudcFont { get { return Font.hasDefaultEudcFont; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Font GetDefaultEudcFont()
        {
            // When the flag is false the lock is skipped and null comes back, even if a font
            // reference is still stored.
            Font font = null;
            if(hasDefaultEudcFont)
            {
                lock(typeof(Font))
                    font = defaultEudcFont;
            }
            return font;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void UpdateDefaultEudcFont(Font eudcFont)
        {
            // Passing null clears the default; when it is already clear, the call returns without
            // locking. The lock is on typeof(Font) and shared by every Font.
            bool changed = eudcFont != null;
            if(changed || hasDefaultEudcFont)
            {
                lock(typeof(Font))
                {
                    Font.hasDefaultEudcFont = changed;
                    Font.defaultEudcFont = eudcFont;
                }
            }
        }

        #endregion Static methods
    }
}
