/*
 * Parses a GDEF table from a pointer to its start: the constructor reads 16-bit offsets from the
 * header and, for each nonzero one, hands the sub-table to a reader that fills one field. Glyph
 * classes become an array indexed by glyph ID. Attachment points and ligature carets become jagged
 * arrays parallel to their coverage tables. Mark attachment classes and mark glyph sets are kept
 * as parsed table objects. Absent or unsupported parts leave their field null, so callers must
 * check each accessor.
 */
using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// This class represents the OpenType GDEF fonts table.
  /// </summary>
  /// <remarks>
  /// The GDEF table contains the definitions of different glyphs or glyph group types in a font,
  /// including the three important ones:
  /// glyph classes, attachment point locations, and ligature caret locations
  /// (see OpenType TrueType fonts specification).
  /// </remarks>
  internal class GdefTable : TableBase
  {
    private StrokeCap[] glyphClasses;

    private ushort[][] attachPoints;

    private OpenTypeTags.CoverageTable attachCoverage;

    private CaretValue[][] ligCarets;

    private OpenTypeTags.CoverageTable ligCaretCoverage;

    private readonly OpenTypeTags.ClassDefTable markAttachClasses;

    private OpenTypeTags.CoverageTable[] markGlyphSets;

    internal unsafe GdefTable(byte* p, int numGlyphs)
    {
      uint version = BigEndian.ReadUInt32(p);

      // Read class definitions: basic type for each glyph in the font.
      var offs = BigEndian.ReadUInt16AsInt32(p + 4);
      // A zero offset means the sub-table is absent; each later offset is tested the same way.
      if (offs != 0)
      {
        ReadGlyphClasses(p + offs, numGlyphs);
      }

      // optional: Read attachment point list.
      offs = BigEndian.ReadUInt16AsInt32(p + 6);
      if (offs != 0)
      {
        ReadAttachList(p + offs);
      }

      // optional: Read ligature caret list.
      offs = BigEndian.ReadUInt16AsInt32(p + 8);
      if (offs != 0)
      {
        ReadLigCaretList(p + offs);
      }

      // optional: Read mark attachment classes.
      offs = BigEndian.ReadUInt16AsInt32(p + 10);
      if (offs != 0)
      {
        markAttachClasses = new OpenTypeTags.ClassDefTable(p + offs, false);
      }

      // optional: Read mark glyph sets (v1.2).
      if (version >= 0x10002u)
      {
        // The mark glyph set offset at byte 12 is read only for version 0x00010002 and above.
        offs = BigEndian.ReadUInt16AsInt32(p + 12);
        if (offs != 0)
        {
          ReadMarkGlyphSets(p + offs);
        }
      }
    }

    public StrokeCap[] GlyphClasses => glyphClasses;

    public OpenTypeTags.CoverageTable AttachCoverage => attachCoverage;

    public ushort[][] AttachPoints => attachPoints;

    public OpenTypeTags.CoverageTable LigCaretCoverage => ligCaretCoverage;

    public CaretValue[][] LigCarets => ligCarets;

    /// <summary>
    /// Mark attachment classes.
    /// </summary>
    public OpenTypeTags.ClassDefTable MarkAttachClasses => this.markAttachClasses;

    public OpenTypeTags.CoverageTable[] MarkGlyphSets => this.markGlyphSets;

    /// <summary>
    /// Fills glyphClasses for format 1 or 2 only; any other format, or data that fails the size
    /// checks, leaves it null. Each class is taken from the low byte of its 16-bit field.
    /// </summary>
    private unsafe void ReadGlyphClasses(byte* p, int numGlyphs)
    {
      int version = BigEndian.ReadUInt16AsInt32(p);
      switch (version)
      {
        case 1:
          {
            // Format 1:
            int startGlyph = BigEndian.ReadUInt16AsInt32(p + 2); // first glyph ID in the range
            int count = BigEndian.ReadUInt16AsInt32(p + 4); // number of glyphs in the range

            // Rejects an empty array or one that would run past numGlyphs, so the writes below
            // stay in bounds.
            if (count == 0 || numGlyphs < startGlyph + count)
              return;

            // Skips the 6-byte header plus one byte, landing on the low byte of the first
            // big-endian class value; the loop then steps 2 bytes per glyph.
            p += 7;

            glyphClasses = new StrokeCap[numGlyphs];

            for (int i = 0; i < count; i++)
            {
              glyphClasses[startGlyph + i] = (StrokeCap)(*p);
              p += 2;
            }
          }
          break;

        case 2:
          {
            // Format 2:
            int nRanges = BigEndian.ReadUInt16AsInt32(p + 2);
            // Reads the end glyph of the last range record (6-byte records after a 4-byte header)
            // and gives up if it is not below numGlyphs.
            if (nRanges == 0 || BigEndian.ReadUInt16AsInt32(p + (nRanges - 1) * 6 + 6) >= numGlyphs)
              return;

            p += 4;
            glyphClasses = new StrokeCap[numGlyphs];

            for (int i = 0; i < nRanges; i++)
            {
              int start = BigEndian.ReadUInt16AsInt32(p);
              // end is made exclusive, and ranges ending past numGlyphs are skipped. Example:
              // start 10, end 12, class 3 sets glyphs 10, 11 and 12 to 3.
              int end = BigEndian.ReadUInt16AsInt32(p + 2) + 1;
              StrokeCap type = (StrokeCap)p[5];
              if (numGlyphs >= end)
              {
                for (int g = start; g < end; g++)
                {
                  glyphClasses[g] = type;
                }
              }

              p += 6;
            }
          }
          break;
      }
    }

    /// <summary>
    /// Reads the coverage offset and glyph count, then one 16-bit offset per covered glyph,
    /// relative to p, to a point list; attachPoints[m] belongs to the m-th glyph of attachCoverage.
    /// A count that differs from the coverage count is passed to ErrorThrower.
    /// </summary>
    private unsafe void ReadAttachList(byte* p)
    {
      int offset = BigEndian.ReadUInt16AsInt32(p);
      attachCoverage = new OpenTypeTags.CoverageTable(p + offset);

      int glyphCount = BigEndian.ReadUInt16AsInt32(p + 2);
      if (attachCoverage.Count != glyphCount)
        ErrorThrower.ThrowErrorIntPair03(attachCoverage.Count, glyphCount);

      ushort[][] arrayOfArrays = new ushort[glyphCount][];
      attachPoints = arrayOfArrays;

      for (int m = 0; m < glyphCount; m++)
      {
        // (m << 1) + 4 is the byte position of the m-th offset after the 4-byte header.
        byte* pointTable = p + BigEndian.ReadUInt16AsInt32(p, (m << 1) + 4);
        int pointCount = BigEndian.ReadUInt16AsInt32(pointTable);
        pointTable += 2;
        ushort[] pointArray = new ushort[pointCount];
        arrayOfArrays[m] = pointArray;

        for (int pt = 0; pt < pointCount; pt++)
        {
          pointArray[pt] = BigEndian.ReadUInt16BigEndian(pointTable, pt << 1);
        }
      }
    }

    /// <summary>
    /// Same layout as the attach list, one level deeper: each ligature glyph table holds a count
    /// and 16-bit offsets, relative to itself, to caret value records.
    /// </summary>
    private unsafe void ReadLigCaretList(byte* p)
    {
      int offset = BigEndian.ReadUInt16AsInt32(p);
      ligCaretCoverage = new OpenTypeTags.CoverageTable(p + offset);

      int ligGlyphCount = BigEndian.ReadUInt16AsInt32(p + 2);
      if (ligCaretCoverage.Count != ligGlyphCount)
      {
        ErrorThrower.ThrowErrorIntPair03(ligCaretCoverage.Count, ligGlyphCount);
      }

      CaretValue[][] carets = new CaretValue[ligGlyphCount][];
      this.ligCarets = carets;

      for (int v = 0; v < ligGlyphCount; v++)
      {
        byte* ligGlyphTable = p + BigEndian.ReadUInt16AsInt32(p, (v << 1) + 4);
        int num = BigEndian.ReadUInt16AsInt32(ligGlyphTable);

        CaretValue[] values = new CaretValue[num];
        carets[v] = values;

        for (int i = 0; i < num; i++)
        {
          // ReadCaretValue returns null for an unknown format, so entries of values can be null.
          values[i] = this.ReadCaretValue(ligGlyphTable + BigEndian.ReadUInt16AsInt32(ligGlyphTable, (i << 1) + 2));
        }
      }
    }

    private unsafe CaretValue ReadCaretValue(byte* p)
    {
      // Formats 1 and 3 both keep only the 16-bit coordinate at offset 2; format 2 keeps a contour
      // point index.
      int caretFormat = BigEndian.ReadUInt16AsInt32(p);
      if (caretFormat == 1)
      {
        return new CaretValue(BigEndian.ReadInt16(p + 2), null);
      }
      else if (caretFormat == 2)
      {
        return new CaretValue(BigEndian.ReadUInt16BigEndian(p + 2));
      }
      else if (caretFormat == 3)
      {
        short coordinate = BigEndian.ReadInt16(p + 2);
        return new CaretValue(coordinate, null);
      }

      return null;
    }

    /// <summary>
    /// Needs format 1, otherwise markGlyphSets stays null. Offsets to the coverage tables are
    /// 32-bit, at p + 4 + 4·i, relative to p.
    /// </summary>
    private unsafe void ReadMarkGlyphSets(byte* p)
    {
      int version = BigEndian.ReadUInt16AsInt32(p);
      if (version != 1)
        return;

      int numMarkGlyphSets = BigEndian.ReadUInt16AsInt32(p + 2);
      this.markGlyphSets = new OpenTypeTags.CoverageTable[numMarkGlyphSets];

      for (int i = 0; i < numMarkGlyphSets; i++)
      {
        this.markGlyphSets[i] = new OpenTypeTags.CoverageTable(p + BigEndian.ReadInt32(p, (i << 2) + 4));
      }
    }

    /// <summary>
    /// A ligature caret position: either a coordinate or a contour point index.
    /// </summary>
    public class CaretValue
    {
      /// <summary>
      /// isPointIndex tells which of coordinate and pointIndex was set; the other keeps its default
      /// of zero.
      /// </summary>
      private readonly short coordinate;
      private readonly ushort pointIndex;
      private readonly bool isPointIndex;

      /// <summary>
      /// The second argument is not used.
      /// </summary>
      internal CaretValue(short coordinate, object ignore)
      {
        this.coordinate = coordinate;
      }

      internal CaretValue(ushort pointIndex)
      {
        this.pointIndex = pointIndex;
        this.isPointIndex = true;
      }

      public bool IsPointIndex => this.isPointIndex;

      public int Coordinate => this.coordinate;

      public int PointIndex => this.pointIndex;
    }
  }
}
