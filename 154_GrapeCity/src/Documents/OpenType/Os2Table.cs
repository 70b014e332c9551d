/*
 * Parses the OpenType OS/2 metrics table from a raw big-endian buffer into fields, can make a copy
 * rescaled to another units-per-em, and writes the table back through a FontWriter. The
 * constructor reads the fixed version 0 layout first. It then reads each later block only as far
 * as both the declared version and the buffer length allow, and lowers the stored version when the
 * buffer is shorter than that version needs. WriteTo emits exactly the blocks that the stored
 * version implies, so a table that is read and written back keeps a consistent size. Scale works
 * on a shallow clone and changes only the design-unit metrics, leaving flags, classes and ranges
 * as they were.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
  internal class Os2Table : TableBase
  {
    private readonly ushort version;
    private short avgCharWidth;
    private readonly ushort weightClass;
    private readonly ushort widthClass;
    private readonly ushort fsType;
    private short ySubscriptXSize;
    private short ySubscriptYSize;
    private short ySubscriptXOffset;
    private short ySubscriptYOffset;
    private short ySuperscriptXSize;
    private short ySuperscriptYSize;
    private short ySuperscriptXOffset;
    private short ySuperscriptYOffset;
    private short yStrikeoutSize;
    private short yStrikeoutPosition;
    private readonly FontFamilyClass familyClass;
    /// <summary>
    /// Holds the ten PANOSE classification bytes copied from offset 32.
    /// </summary>
    private readonly byte[] panose;
    private readonly uint[] unicodeRanges;
    private readonly uint vendorTag;
    /// <summary>
    /// Four-character form of vendorTag, built in the constructor; WriteTo emits vendorTag, not
    /// this string.
    /// </summary>
    private readonly string vendorId;
    private readonly ushort fsSelection;
    private readonly ushort firstCharIndex;
    private readonly ushort lastCharIndex;
    private short typoAscender;
    private short typoDescender;
    private short typoLineGap;
    private ushort winAscent;
    private ushort winDescent;
    private readonly uint codePageRange1;
    private readonly uint codePageRange2;
    /// <summary>
    /// Both fields start at -1 and are overwritten only when a version 2 or later block is read, so
    /// -1 marks a table without these metrics. Scale leaves values that are not positive unchanged,
    /// which keeps that marker.
    /// </summary>
    private short xHeight = -1;
    private short capHeight = -1;
    private readonly ushort defaultChar;
    private readonly ushort breakChar;
    private readonly ushort maxContext;
    private readonly ushort lowerOpticalPointSize;
    private readonly ushort upperOpticalPointSize;

    /// <summary>
    /// Expects data to point at the start of the table and length to be its byte count. The first
    /// 78 bytes, the version 0 layout, are read unconditionally, so the caller must supply at least
    /// that many.
    /// </summary>
    internal unsafe Os2Table(byte* data, int length)
    {
      int tableVersion = BigEndian.ReadUInt16AsInt32(data);
      this.version = (ushort) tableVersion;
      this.avgCharWidth = BigEndian.ReadInt16(data + 2);
      this.weightClass = BigEndian.ReadUInt16BigEndian(data + 4);
      this.widthClass = BigEndian.ReadUInt16BigEndian(data + 6);
      this.fsType = BigEndian.ReadUInt16BigEndian(data + 8);
      this.ySubscriptXSize = BigEndian.ReadInt16(data + 10);
      this.ySubscriptYSize = BigEndian.ReadInt16(data + 12);
      this.ySubscriptXOffset = BigEndian.ReadInt16(data + 14);
      this.ySubscriptYOffset = BigEndian.ReadInt16(data + 16);
      this.ySuperscriptXSize = BigEndian.ReadInt16(data + 18);
      this.ySuperscriptYSize = BigEndian.ReadInt16(data + 20);
      this.ySuperscriptXOffset = BigEndian.ReadInt16(data + 22);
      this.ySuperscriptYOffset = BigEndian.ReadInt16(data + 24);
      this.yStrikeoutSize = BigEndian.ReadInt16(data + 26);
      this.yStrikeoutPosition = BigEndian.ReadInt16(data + 28);
      this.familyClass = (FontFamilyClass) BigEndian.ReadInt16(data + 30);
      this.panose = CoreUtilities.CopyToNewArray(data + 32, 10);
      this.unicodeRanges = new uint[4];
      this.unicodeRanges[0] = BigEndian.ReadUInt32(data + 42);
      this.unicodeRanges[1] = BigEndian.ReadUInt32(data + 46);
      this.unicodeRanges[2] = BigEndian.ReadUInt32(data + 50);
      this.unicodeRanges[3] = BigEndian.ReadUInt32(data + 54);
      uint tag = BigEndian.ReadUInt32(data + 58);
      this.vendorTag = tag;
      // Splits the four-byte vendor tag into four characters, most significant byte first, one
      // char per byte.
      this.vendorId = new string(new char[4]
      {
        (char) ((uint) tag >> 24),
        (char) ((int) ((uint) tag >> 16) & (int) byte.MaxValue),
        (char) ((int) ((uint) tag >> 8) & (int) byte.MaxValue),
        (char) ((int) tag & (int) byte.MaxValue)
      });
      this.fsSelection = BigEndian.ReadUInt16BigEndian(data + 62);
      this.firstCharIndex = BigEndian.ReadUInt16BigEndian(data + 64);
      this.lastCharIndex = BigEndian.ReadUInt16BigEndian(data + 66);
      this.typoAscender = BigEndian.ReadInt16(data + 68);
      this.typoDescender = BigEndian.ReadInt16(data + 70);
      this.typoLineGap = BigEndian.ReadInt16(data + 72);
      this.winAscent = BigEndian.ReadUInt16BigEndian(data + 74);
      this.winDescent = BigEndian.ReadUInt16BigEndian(data + 76);
      // Each later block is read only when the declared version calls for it. If the buffer ends
      // before the block, the stored version drops to the last version whose layout fits, so
      // WriteTo only emits fields that were read. For example, a declared version 3 table of 90
      // bytes reads the code page ranges and then stops with version set to 1.
      if (tableVersion <= 0)
        return;
      if (length < 86)
      {
        this.version = (ushort) 0;
        return;
      }
      this.codePageRange1 = BigEndian.ReadUInt32(data + 78);
      this.codePageRange2 = BigEndian.ReadUInt32(data + 82);
      if (tableVersion <= 1)
        return;
      if (length < 96)
      {
        this.version = (ushort) 1;
        return;
      }
      // Versions 2 through 4 share the same 96-byte layout, so each of them stops after
      // maxContext.
      this.xHeight = BigEndian.ReadInt16(data + 86);
      this.capHeight = BigEndian.ReadInt16(data + 88);
      this.defaultChar = BigEndian.ReadUInt16BigEndian(data + 90);
      this.breakChar = BigEndian.ReadUInt16BigEndian(data + 92);
      this.maxContext = BigEndian.ReadUInt16BigEndian(data + 94);
      if (tableVersion <= 4)
        return;
      if (length < 100)
      {
        this.version = (ushort) 4;
        return;
      }
      // Only version 5 and above carry the optical point size range, which ends the table at 100
      // bytes.
      this.lowerOpticalPointSize = BigEndian.ReadUInt16BigEndian(data + 96);
      this.upperOpticalPointSize = BigEndian.ReadUInt16BigEndian(data + 98);
    }

    /// <summary>
    /// Returns a new table whose design-unit metrics are multiplied by toUnitsPerEm /
    /// fromUnitsPerEm. For example, going from 2048 to 1000 gives a factor of 0.48828125 and turns
    /// a typoAscender of 1900 into 928. The input table is not changed, but MemberwiseClone is
    /// shallow, so the panose and Unicode range arrays are shared by both objects.
    /// </summary>
    internal static Os2Table Scale(Os2Table table, int fromUnitsPerEm, int toUnitsPerEm)
    {
      Os2Table scaled = (Os2Table) table.MemberwiseClone();
      float factor = (float) toUnitsPerEm / (float) fromUnitsPerEm;
      scaled.avgCharWidth = Os2Table.ScaleShort(scaled.avgCharWidth, factor);
      scaled.ySubscriptXSize = Os2Table.ScaleShort(scaled.ySubscriptXSize, factor);
      scaled.ySubscriptYSize = Os2Table.ScaleShort(scaled.ySubscriptYSize, factor);
      scaled.ySubscriptXOffset = Os2Table.ScaleShort(scaled.ySubscriptXOffset, factor);
      scaled.ySubscriptYOffset = Os2Table.ScaleShort(scaled.ySubscriptYOffset, factor);
      scaled.ySuperscriptXSize = Os2Table.ScaleShort(scaled.ySuperscriptXSize, factor);
      scaled.ySuperscriptYSize = Os2Table.ScaleShort(scaled.ySuperscriptYSize, factor);
      scaled.ySuperscriptXOffset = Os2Table.ScaleShort(scaled.ySuperscriptXOffset, factor);
      scaled.ySuperscriptYOffset = Os2Table.ScaleShort(scaled.ySuperscriptYOffset, factor);
      scaled.yStrikeoutSize = Os2Table.ScaleShort(scaled.yStrikeoutSize, factor);
      scaled.yStrikeoutPosition = Os2Table.ScaleShort(scaled.yStrikeoutPosition, factor);
      scaled.typoAscender = Os2Table.ScaleShort(scaled.typoAscender, factor);
      scaled.typoDescender = Os2Table.ScaleShort(scaled.typoDescender, factor);
      scaled.typoLineGap = Os2Table.ScaleShort(scaled.typoLineGap, factor);
      scaled.winAscent = Os2Table.ScaleUshort(scaled.winAscent, factor);
      scaled.winDescent = Os2Table.ScaleUshort(scaled.winDescent, factor);
      // Only positive heights are rescaled, so the -1 default of tables older than version 2
      // survives.
      if ((int) scaled.xHeight > 0)
        scaled.xHeight = Os2Table.ScaleShort(scaled.xHeight, factor);
      if ((int) scaled.capHeight > 0)
        scaled.capHeight = Os2Table.ScaleShort(scaled.capHeight, factor);
      return scaled;
    }

    /// <summary>
    /// Rounds half away from zero before truncating to short: 0.5 * 101 = 50.5 becomes 51, and 0.5
    /// * -101 = -50.5 becomes -51.
    /// </summary>
    internal static short ScaleShort(short value, float factor)
    {
      return (short) (value >= 0 ? factor * value + 0.5f : factor * value - 0.5f);
    }

    /// <summary>
    /// The values here are unsigned, so adding 0.5 before truncation rounds to nearest; for
    /// example, 0.5 * 1001 = 500.5 becomes 501.
    /// </summary>
    internal static ushort ScaleUshort(ushort value, float factor) => (ushort) (factor * value + 0.5f);

    /// <summary>
    /// Appends the table at the writer's current position and adds its record to records. Capacity
    /// is reserved for the layout that matches the written version: 78 bytes for version 0, 86 for
    /// 1, 96 for 2 to 4 and 100 for 5.
    /// </summary>
    internal void WriteTo(FontWriter writer, List<TableRecord> records)
    {
      TableRecord record = new TableRecord()
      {
        Tag = TableTag.OS2,
        Offset = writer.Position
      };
      // A stored version above 5 is written as 5, so the declared version matches the fields this
      // method writes.
      int version = Math.Min(5, (int) this.version);
      writer.EnsureCapacityAhead(version > 4 ? 100 : (version > 1 ? 96 : (version > 0 ? 86 : 78)));
      writer.WriteInt16(version);
      writer.WriteShort(this.avgCharWidth);
      writer.WriteUInt16(this.weightClass);
      writer.WriteUInt16(this.widthClass);
      writer.WriteUInt16(this.fsType);
      writer.WriteShort(this.ySubscriptXSize);
      writer.WriteShort(this.ySubscriptYSize);
      writer.WriteShort(this.ySubscriptXOffset);
      writer.WriteShort(this.ySubscriptYOffset);
      writer.WriteShort(this.ySuperscriptXSize);
      writer.WriteShort(this.ySuperscriptYSize);
      writer.WriteShort(this.ySuperscriptXOffset);
      writer.WriteShort(this.ySuperscriptYOffset);
      writer.WriteShort(this.yStrikeoutSize);
      writer.WriteShort(this.yStrikeoutPosition);
      writer.WriteShort((short) this.familyClass);
      writer.WriteBytes(this.panose);
      writer.WriteUInt32(this.unicodeRanges[0]);
      writer.WriteUInt32(this.unicodeRanges[1]);
      writer.WriteUInt32(this.unicodeRanges[2]);
      writer.WriteUInt32(this.unicodeRanges[3]);
      writer.WriteUInt32(this.vendorTag);
      writer.WriteUInt16(this.fsSelection);
      writer.WriteUInt16(this.firstCharIndex);
      writer.WriteUInt16(this.lastCharIndex);
      writer.WriteShort(this.typoAscender);
      writer.WriteShort(this.typoDescender);
      writer.WriteShort(this.typoLineGap);
      writer.WriteUInt16(this.winAscent);
      writer.WriteUInt16(this.winDescent);
      if (version > 0)
      {
        writer.WriteUInt32(this.codePageRange1);
        writer.WriteUInt32(this.codePageRange2);
        if (version > 1)
        {
          writer.WriteShort(this.xHeight);
          writer.WriteShort(this.capHeight);
          writer.WriteUInt16(this.defaultChar);
          writer.WriteUInt16(this.breakChar);
          writer.WriteUInt16(this.maxContext);
          if (version > 4)
          {
            writer.WriteUInt16(this.lowerOpticalPointSize);
            writer.WriteUInt16(this.upperOpticalPointSize);
          }
        }
      }
      // The length is taken before padding, so the alignment bytes from PadToFourBytes are not
      // counted in the table length.
      record.Length = writer.Position - record.Offset;
      records.Add(record);
      writer.PadToFourBytes();
    }

    public ushort Version => this.version;

    public short AvgCharWidth => this.avgCharWidth;

    public ushort WeightClass => this.weightClass;

    public ushort WidthClass => this.widthClass;

    public ushort FsType => this.fsType;

    public short YSubscriptXSize => this.ySubscriptXSize;

    public short YSubscriptYSize => this.ySubscriptYSize;

    public short YSubscriptXOffset => this.ySubscriptXOffset;

    public short YSubscriptYOffset => this.ySubscriptYOffset;

    public short YSuperscriptXSize => this.ySuperscriptXSize;

    public short YSuperscriptYSize => this.ySuperscriptYSize;

    public short YSuperscriptXOffset => this.ySuperscriptXOffset;

    public short YSuperscriptYOffset => this.ySuperscriptYOffset;

    public short YStrikeoutSize => this.yStrikeoutSize;

    public short YStrikeoutPosition => this.yStrikeoutPosition;

    public FontFamilyClass FamilyClass => this.familyClass;

    public byte[] Panose => this.panose;

    /// <summary>
    /// Bits 0 to 127 span the four 32-bit Unicode range words. bit &gt;&gt; 5 selects the word and
    /// bit &amp; 31 selects the bit within it, so bit 70 tests bit 6 of the third word. A bit
    /// outside 0 to 127 indexes outside the array and throws.
    /// </summary>
    public bool HasUnicodeRange(int bit) => ((int) this.unicodeRanges[bit >> 5] & 1 << (bit & 31 /*0x1F*/)) != 0;

    internal uint[] UnicodeRanges => this.unicodeRanges;

    public string VendorId => this.vendorId;

    public int FsSelection => (int) this.fsSelection;

    public ushort FirstCharIndex => this.firstCharIndex;

    public ushort LastCharIndex => this.lastCharIndex;

    public short TypoAscender => this.typoAscender;

    public short TypoDescender => this.typoDescender;

    public short TypoLineGap => this.typoLineGap;

    public ushort WinAscent => this.winAscent;

    public ushort WinDescent => this.winDescent;

    /// <summary>
    /// Bits below 32 are tested in the first code page word and all others in the second, with bit
    /// &amp; 31 picking the position, so bit 33 tests bit 1 of the second word.
    /// </summary>
    public bool HasCodePageRange(int bit) => ((int) (bit < 32 ? this.codePageRange1 : this.codePageRange2) & 1 << (bit & 31 /*0x1F*/)) != 0;

    internal uint CodePageRange1 => this.codePageRange1;

    internal uint CodePageRange2 => this.codePageRange2;

    public short XHeight => this.xHeight;

    public short CapHeight => this.capHeight;

    public ushort DefaultChar => this.defaultChar;

    public ushort BreakChar => this.breakChar;

    public ushort MaxContext => this.maxContext;

    public ushort LowerOpticalPointSize => this.lowerOpticalPointSize;

    public ushort UpperOpticalPointSize => this.upperOpticalPointSize;
  }
}
