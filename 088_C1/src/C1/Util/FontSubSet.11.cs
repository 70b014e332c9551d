using System;
using System.IO;
using System.Text;

namespace C1.Util
{
/// <summary>
/// A subset of the font.
/// </summary>
  internal partial class FontSubSet
  {
    /// <summary>
    /// Non sequential Glyph ID 
    /// </summary>
    private partial class PairPosFormat1_2 : AbstractPairPosTable
    {
      /// <summary>
      /// Coverage Definition for first glyph
      /// </summary>
      public Coverage Coverage1
      {
        // The coverage of the first glyph. Data is indexed in the same order as this coverage.
        get { return cja; }
        private set { cja = value; }
      }
      /// <summary>
      /// Containing the details of the Value Record.
      /// </summary>
      public GlyphValuePair[][] Data
      {
        // There is one inner array per covered first glyph, each holding that glyph's pairs.
        get { return cjb; }
        private set { cjb = value; }
      }
    }

    /// <summary>
    /// Sequential Glyph ID
    /// </summary>
    private class PairPosFormat2_1 : AbstractPairPosTable
    {
      /// <summary>
      /// Class1Count and Class2Count give the dimensions of data. They are stored as passed and not
      /// checked against the array.
      /// </summary>
      internal PairPosFormat2_1(Coverage coverage, ClassDef classDef1, ClassDef classDef2,
          int class1Count, int class2Count, ValuePair[][] data)
          : base(2)
      {
        this.Coverage = coverage;
        this.ClassDef1 = classDef1;
        this.ClassDef2 = classDef2;
        this.Class1Count = class1Count;
        this.Class2Count = class2Count;
        this.Data = data;
      }

      /// <summary>
      /// Defines the range of glyphs possibly kerned in the first glyph.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// ClassDef for the first glyph.
      /// </summary>
      public ClassDef ClassDef1 { get; private set; }
      /// <summary>
      /// ClassDef for the second glyph.
      /// </summary>
      public ClassDef ClassDef2 { get; private set; }
      /// <summary>
      /// Class for the first glyph.
      /// </summary>
      public int Class1Count { get; private set; }
      /// <summary>
      /// Class for the second glyph.
      /// </summary>
      public int Class2Count { get; private set; }
      /// <summary>
      /// Value object
      /// </summary>
      public ValuePair[][] Data { get; private set; }
    }

    /// <summary>
    /// Value Pair
    /// </summary>
    public class ValuePair
    {
      /// <summary>
      /// Holds the adjustments for the first and second glyph of a pair. Either record may be
      /// whatever the caller passed.
      /// </summary>
      internal ValuePair(ValueRecord value1, ValueRecord value2)
      {
        this.Value1 = value1;
        this.Value2 = value2;
      }

      /// <summary>
      /// Value of the first glyph.
      /// </summary>
      public ValueRecord Value1 { get; private set; }

      /// <summary>
      /// Value of the second glyph.
      /// </summary>
      public ValueRecord Value2 { get; private set; }
    }

    /// <summary>
    /// Value pair including the ID of the second glyph.
    /// </summary>
    public class GlyphValuePair : ValuePair
    {
      internal GlyphValuePair(ValueRecord value1, ValueRecord value2, UInt16 glyph2)
          : base(value1, value2)
      {
        // The second glyph's ID is kept with the value pair because format 1 pairs are listed per
        // glyph rather than by class.
        this.SecondGlyph = glyph2;
      }

      /// <summary>
      /// Glyph2
      /// </summary>
      public UInt16 SecondGlyph { get; private set; }
    }

    private abstract class AbstractCursivePos : AbstractTable
    {
      internal AbstractCursivePos(int subFormat)
      {
        // Every cursive subtable reports the Cursive lookup type. Derived classes supply only the
        // format number.
        this.LookupType = LookupType.Cursive;
        this.SubFormat = subFormat;
      }
    }

    private class CursivePosFormat1_1 : AbstractCursivePos
    {
      internal CursivePosFormat1_1(Coverage coverage, AnchorTable[] entryAnchors,
          AnchorTable[] exitAnchors)
          : base(1)
      {
        this.Coverage = coverage;
        // Entry and exit anchors are parallel arrays indexed by the glyph's position in the
        // coverage.
        this.EntryAnchors = entryAnchors;
        this.ExitAnchors = exitAnchors;
      }

      /// <summary>
      /// Defines the glyphs targeted for the processing.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// Entry anchor of each glyph.
      /// </summary>
      public AnchorTable[] EntryAnchors { get; private set; }
      /// <summary>
      /// Exit anchor of each glyph.
      /// </summary>
      public AnchorTable[] ExitAnchors { get; private set; }
    }

    /// <summary>
    /// Anchor Information
    /// </summary>
    public class AnchorTable
    {
      /// <summary>
      /// Coordinates are stored as signed 16-bit values and widened to int for the properties.
      /// </summary>
      internal AnchorTable(Int16 x, Int16 y)
      {
        this.XCoordinate = x;
        this.YCoordinate = y;
      }
      /// <summary>
      /// X-coordinate of anchor point
      /// </summary>
      public int XCoordinate { get; private set; }
      /// <summary>
      /// Y-coordinate of anchor point
      /// </summary>
      public int YCoordinate { get; private set; }

      // NONE
      public virtual int AnchorPoint
      {
        // -1 marks an anchor with no contour point. AnchorTableAP overrides this with a real point
        // index.
        get { return -1; }
      }
    }

    /// <summary>
    /// Anchor info including the Contour Point.
    /// </summary>
    public class AnchorTableAP : AnchorTable
    {
      /// <summary>
      /// Contour point index for this anchor. Unlike the base class, it is never the -1 marker
      /// unless passed in as such.
      /// </summary>
      private int anchorPoint;

      internal AnchorTableAP(Int16 x, Int16 y, int anchorPoint)
          : base(x, y)
      {
        this.anchorPoint = anchorPoint;
      }

      /// <summary>
      /// Contour point of the anchor.
      /// </summary>
      public override int AnchorPoint
      {
        // Returns the contour point index given at construction, in place of the base class's -1.
        get { return this.anchorPoint; }
      }
    }

    private abstract class AbstractMarkToBase : AbstractTable
    {
      internal AbstractMarkToBase(int subFormat)
      {
        // Every mark-to-base subtable reports the MarkToBase lookup type. Derived classes supply
        // only the format number.
        this.LookupType = LookupType.MarkToBase;
        this.SubFormat = subFormat;
      }
    }

    private class MarkBasePosFormat1_1 : AbstractMarkToBase
    {
      internal MarkBasePosFormat1_1(Coverage coverage1, Coverage coverage2, int classCount,
          MarkArray markArray, AnchorTable[][] baseAnchors)
          : base(1)
      {
        this.Coverage1 = coverage1;
        this.Coverage2 = coverage2;
        this.ClassCount = classCount;
        this.MarkArray = markArray;
        // The base anchors are indexed first by base glyph and then by mark class. Each inner
        // array should have ClassCount entries.
        this.BaseAnchors = baseAnchors;
      }

      /// <summary>
      /// Defines the mark glyphs.
      /// </summary>
      public Coverage Coverage1 { get; private set; }
      /// <summary>
      /// Defines the base glyphs.
      /// </summary>
      public Coverage Coverage2 { get; private set; }
      /// <summary>
      /// Number of classes
      /// </summary>
      public int ClassCount { get; private set; }
      /// <summary>
      /// Classes and anchors of the mark glyphs.
      /// </summary>
      public MarkArray MarkArray { get; private set; }
      /// <summary>
      /// Anchors of each base glyph, per class.
      /// </summary>
      public AnchorTable[][] BaseAnchors { get; private set; }
    }

    /// <summary>
    /// Parts related to Mark.
    /// </summary>
    public class MarkArray
    {
      internal MarkArray()
      {
      }

      /// <summary>
      /// Class of each mark.
      /// </summary>
      public UInt16[] Classes { get; private set; }
      /// <summary>
      /// Anchor of each mark.
      /// </summary>
      public AnchorTable[] Anchors { get; private set; }

      internal static MarkArray ParseMarkArray(long markArrayOffset, BinaryReader br)
      {
        // The current position is saved so that the caller can continue reading sequential data
        // after this jump to an offset.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = markArrayOffset;

        try
        {
          int markCount = br.ReadUInt16();
          UInt16[] classArray = new UInt16[markCount];
          AnchorTable[] markAnchor = new AnchorTable[markCount];
          for (int i = 0; i < markCount; i++)
          {
            classArray[i] = br.ReadUInt16();
            // The anchor offset is relative to the start of the mark array, not to the current
            // record. An offset of 10 at a mark array at 200 reads the anchor at 210. The class is
            // read before the offset because each record stores them in that order.
            markAnchor[i] = FontSubSet.ReadAnchorTable(markArrayOffset + br.ReadUInt16(), br);
          }

          // Classes and anchors are parallel arrays of length markCount. A mark count of zero
          // gives two empty arrays.
          return new MarkArray() { Anchors = markAnchor, Classes = classArray };
        }
        finally
        {
          // Restoring the position in finally keeps the caller's position intact even when a read
          // throws partway through.
          br.BaseStream.Position = forward;
        }
      }
    }

    private abstract class AbstractMarkToLigature : AbstractTable
    {
      internal AbstractMarkToLigature(int subFormat)
      {
        // Every mark-to-ligature subtable reports the MarkToLigature lookup type. Derived classes
        // supply only the format number.
        this.LookupType = LookupType.MarkToLigature;
        this.SubFormat = subFormat;
      }
    }

    private class MarkLigPosFormat1_1 : AbstractMarkToLigature
    {
      internal MarkLigPosFormat1_1(Coverage coverage1, Coverage coverage2, int classCount,
          MarkArray markArray, LigatureAttach[] ligatureAttaches)
          : base(1)
      {
        this.Coverage1 = coverage1;
        this.Coverage2 = coverage2;
        this.ClassCount = classCount;
        this.MarkArray = markArray;
        // There is one LigatureAttach per ligature glyph, in the order of Coverage2.
        this.LigatureAttaches = ligatureAttaches;
      }

      /// <summary>
      /// Defines the range of glyphs possibly kerned in the first glyph.
      /// </summary>
      public Coverage Coverage1 { get; private set; }
      /// <summary>
      /// Defines the range of glyphs possibly kerned in the second glyph.
      /// </summary>
      public Coverage Coverage2 { get; private set; }
      /// <summary>
      /// Number of classes
      /// </summary>
      public int ClassCount { get; private set; }
      /// <summary>
      /// Classes and anchors of the mark glyphs.
      /// </summary>
      public MarkArray MarkArray { get; private set; }
      /// <summary>
      /// Attachment data of each ligature.
      /// </summary>
      public LigatureAttach[] LigatureAttaches { get; private set; }
    }

    /// <summary>
    /// Anchors of the components of a ligature.
    /// </summary>
    public class LigatureAttach
    {
      internal LigatureAttach(int componentCount, AnchorTable[][] componentAnchors)
      {
        this.ComponentCount = componentCount;
        this.ComponentAnchors = componentAnchors;
      }

      /// <summary>
      /// Number of components in the ligature.
      /// </summary>
      public int ComponentCount { get; private set; }
      /// <summary>
      /// Anchors of each component, per class.
      /// </summary>
      public AnchorTable[][] ComponentAnchors { get; private set; }

      public static LigatureAttach Read(long offset, BinaryReader br, int classCount)
      {
        // Save the position. It is restored in finally so the caller's sequential reading is
        // unaffected, even on failure.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = offset;

        try
        {
          // A component count of zero gives an empty outer array, and no offsets are read.
          int componentCount = br.ReadUInt16();
          AnchorTable[][] anchors = new AnchorTable[componentCount][];
          for (int i = 0; i < componentCount; i++)
          {
            // Each component gets exactly classCount slots. The caller's classCount must match the
            // data, or later offsets are read out of step.
            AnchorTable[] classAnchors = new AnchorTable[classCount];
            anchors[i] = classAnchors;
            for (int j = 0; j < classCount; j++)
            {
              int anchorOffset = br.ReadUInt16();
              // A zero offset means this component has no anchor for this class. The slot stays
              // null, so consumers must allow null entries.
              if (anchorOffset != 0)
              {
                // Anchor offsets here are relative to the start of this LigatureAttach table, not
                // to the mark array.
                classAnchors[j] = FontSubSet.ReadAnchorTable(offset + anchorOffset, br);
              }
            }
          }

          return new LigatureAttach(componentCount, anchors);
        }
        finally
        {
          br.BaseStream.Position = forward;
        }
      }
    }

    private abstract class AbstractMarkToMark : AbstractTable
    {
      internal AbstractMarkToMark(int subFormat)
      {
        // Every mark-to-mark subtable reports the MarkToMark lookup type. Derived classes supply
        // only the format number.
        this.LookupType = LookupType.MarkToMark;
        this.SubFormat = subFormat;
      }
    }

    private class MarkMarkPosFormat1_1 : AbstractMarkToMark
    {
      internal MarkMarkPosFormat1_1(Coverage coverage1, Coverage coverage2, int classCount,
          MarkArray mark1Array, AnchorTable[][] mark2Anchor)
          : base(1)
      {
        this.Coverage1 = coverage1;
        this.Coverage2 = coverage2;
        this.ClassCount = classCount;
        this.Mark1Array = mark1Array;
        // The Mark2 anchors are indexed first by base mark and then by class, as with the base
        // anchors in mark-to-base.
        this.Mark2Anchor = mark2Anchor;
      }

      /// <summary>
      /// Defines the range of glyphs possibly kerned in the first glyph.
      /// </summary>
      public Coverage Coverage1 { get; private set; }
      /// <summary>
      /// Defines the range of glyphs possibly kerned in the second glyph.
      /// </summary>
      public Coverage Coverage2 { get; private set; }
      /// <summary>
      /// Number of classes
      /// </summary>
      public int ClassCount { get; private set; }
      /// <summary>
      /// Classes and anchors of the attaching marks.
      /// </summary>
      public MarkArray Mark1Array { get; private set; }
      /// <summary>
      /// Anchors of each base mark, per class.
      /// </summary>
      public AnchorTable[][] Mark2Anchor { get; private set; }
    }

    private abstract class AbstractContextPos : AbstractTable
    {
      internal AbstractContextPos(int subFormat)
      {
        // Every contextual subtable reports the ContextPos lookup type. Derived classes supply
        // only the format number.
        this.LookupType = LookupType.ContextPos;
        this.SubFormat = subFormat;
      }
    }

    private class ContextPosFormat1_1 : AbstractContextPos
    {
      internal ContextPosFormat1_1(Coverage coverage, PosSubRule[][] posSubRuleSets)
          : base(1)
      {
        this.Coverage = coverage;
        this.PosSubRuleSets = posSubRuleSets;
      }

      /// <summary>
      /// Defines the glyph targeted for the processing.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// PosSubRule
      /// </summary>
      public PosSubRule[][] PosSubRuleSets { get; private set; }
    }

    private class ContextPosFormat2_2 : AbstractContextPos
    {
      internal ContextPosFormat2_2(Coverage coverage, PosClassRule[][] posClassRuleSets,
          ClassDef classDef)
          : base(2)
      {
        this.Coverage = coverage;
        this.PosClassRuleSets = posClassRuleSets;
        // The rule sets are indexed by the class that this ClassDef assigns to the input glyphs.
        this.ClassDef = classDef;
      }

      /// <summary>
      /// Defines the glyph targeted for the processing.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// PosClassRule(s) associated with each class.
      /// </summary>
      public PosClassRule[][] PosClassRuleSets { get; private set; }
      /// <summary>
      /// Defines the class of glyphs constituting the Input Sequence.
      /// </summary>
      public ClassDef ClassDef { get; private set; }
    }

    private class ContextPosFormat3_3 : AbstractContextPos
    {
      internal ContextPosFormat3_3(Coverage[] coverages, PosLookupRecord[] posLookupRecords)
          : base(3)
      {
        // There is one coverage per input position, in sequence order.
        this.Coverages = coverages;
        this.PosLookupRecords = posLookupRecords;
      }

      /// <summary>
      /// Defines the sequence of continuous glyphs that can be moved.
      /// </summary>
      public Coverage[] Coverages { get; private set; }
      /// <summary>
      /// PosLookupRecord
      /// </summary>
      public PosLookupRecord[] PosLookupRecords { get; private set; }
    }

    private class PosSubRule
    {
      public ushort[] InputGlyph { get; private set; }
      public PosLookupRecord[] PosLookupRecords { get; private set; }

      internal PosSubRule(ushort[] inputGlyph, PosLookupRecord[] posLookupRecord)
      {
        this.InputGlyph = inputGlyph;
        this.PosLookupRecords = posLookupRecord;
      }

      internal static PosSubRule ParsePosSubRule(long posSubRuleOffset,
          BinaryReader br, ushort firstGlyph)
      {
        // Save the position. The finally block returns the stream to it whether parsing succeeds
        // or throws.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = posSubRuleOffset;

        try
        {
          int allGlyphCount = br.ReadUInt16();
          int posCount = br.ReadUInt16();
          ushort[] glyphIds = new ushort[allGlyphCount];
          PosLookupRecord[] posLookupRecords = new PosLookupRecord[posCount];

          // The count read above includes the first glyph, but the data stores only the rest. So
          // the caller supplies slot 0 and the loop reads from index 1. For example, a count of 3
          // reads two IDs into slots 1 and 2.
          glyphIds[0] = firstGlyph;
          for (int i = 1; i < allGlyphCount; i++)
          {
            glyphIds[i] = br.ReadUInt16();
          }
          for (int i = 0; i < posCount; i++)
          {
            // The lookup records follow the glyph IDs directly, so they must be read after the ID
            // loop has consumed exactly count - 1 values.
            posLookupRecords[i] = PosLookupRecord.ParsePosLookupRecord(br);
          }

          return new PosSubRule(glyphIds, posLookupRecords);
        }
        finally
        {
          br.BaseStream.Position = forward;
        }
      }
    }

    private class PosClassRule
    {
      public ushort[] InputGlyph { get; private set; }
      public PosLookupRecord[] PosLookupRecords { get; private set; }

      internal PosClassRule(ushort[] inputGlyph, PosLookupRecord[] posLookupRecord)
      {
        this.InputGlyph = inputGlyph;
        this.PosLookupRecords = posLookupRecord;
      }

      internal static PosClassRule ParsePosClassRule(long posClassRuleOffset,
          BinaryReader br, ushort firstGlyph)
      {
        // Save the position. The finally block returns the stream to it whether parsing succeeds
        // or throws.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = posClassRuleOffset;

        try
        {
          int allGlyphCount = br.ReadUInt16();
          int posLookupCount = br.ReadUInt16();
          ushort[] glyphIds = new ushort[allGlyphCount];
          PosLookupRecord[] posLookupRecords = new PosLookupRecord[posLookupCount];

          // As in PosSubRule, the stored count includes the first entry, which comes from the
          // caller, so only count - 1 values are read from the data.
          glyphIds[0] = firstGlyph;
          for (int i = 1; i < allGlyphCount; i++)
          {
            glyphIds[i] = br.ReadUInt16();
          }
          for (int i = 0; i < posLookupCount; i++)
          {
            posLookupRecords[i] = PosLookupRecord.ParsePosLookupRecord(br);
          }

          return new PosClassRule(glyphIds, posLookupRecords);
        }
        finally
        {
          br.BaseStream.Position = forward;
        }
      }
    }

    private abstract class AbstractChainingContextPos : AbstractTable
    {
      internal AbstractChainingContextPos(int subFormat)
      {
        // Every chained contextual subtable reports the ChainingContextPos lookup type. Derived
        // classes supply only the format number.
        this.LookupType = LookupType.ChainingContextPos;
        this.SubFormat = subFormat;
      }
    }

    private class ChainContextPosFormat1_1 : AbstractChainingContextPos
    {
      internal ChainContextPosFormat1_1(Coverage coverage, ChainPosRule[][] chainPosRuleSets)
          : base(1)
      {
        this.Coverage = coverage;
        this.ChainPosRuleSets = chainPosRuleSets;
      }

      /// <summary>
      /// Defines the glyph targeted for the processing.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// ChainPosRule
      /// </summary>
      public ChainPosRule[][] ChainPosRuleSets { get; private set; }
    }

    private class ChainContextPosFormat2_2 : AbstractChainingContextPos
    {
      internal ChainContextPosFormat2_2(Coverage coverage, ChainPosClassRule[][] chainPosClassRuleSets,
          ClassDef classDef1, ClassDef classDef2, ClassDef classDef3)
          : base(2)
      {
        this.Coverage = coverage;
        this.ChainPosClassRuleSets = chainPosClassRuleSets;
        this.ClassDef1 = classDef1;
        this.ClassDef2 = classDef2;
        this.ClassDef3 = classDef3;
      }

      /// <summary>
      /// Defines the glyph targeted for the processing.
      /// </summary>
      public Coverage Coverage { get; private set; }
      /// <summary>
      /// ChainPosClassRule(s) associated with each class.
      /// </summary>
      public ChainPosClassRule[][] ChainPosClassRuleSets { get; private set; }
      /// <summary>
      /// Defines the class of glyphs preceding the Input Sequence.
      /// </summary>
      public ClassDef ClassDef1 { get; private set; }
      /// <summary>
      /// Defines the class of glyphs constituting the Input Sequence.
      /// </summary>
      public ClassDef ClassDef2 { get; private set; }
      /// <summary>
      /// Defines the class of glyphs following the Input Sequence.
      /// </summary>
      public ClassDef ClassDef3 { get; private set; }
    }

    private class ChainContextPosFormat3_3 : AbstractChainingContextPos
    {
      internal ChainContextPosFormat3_3(Coverage[] backtrackCoverages,
          Coverage[] inputCoverages, Coverage[] lookaheadCoverages,
          PosLookupRecord[] poslookupRecord)
          : base(3)
      {
        // The backtrack, input and lookahead coverages are kept as separate arrays, each in the
        // order they were supplied.
        this.BacktrackCoverages = backtrackCoverages;
        this.InputCoverages = inputCoverages;
        this.LookaheadCoverages = lookaheadCoverages;
        this.PosLookupRecords = poslookupRecord;
      }

      /// <summary>
      /// Defines the sequence of glyphs which not include glyphs that are moved.
      /// </summary>
      public Coverage[] BacktrackCoverages { get; private set; }
      /// <summary>
      /// Defines the sequence of continuous glyphs that can be moved.
      /// </summary>
      public Coverage[] InputCoverages { get; private set; }
      /// <summary>
      /// Defines the sequence of glyphs which not include glyphs that are moved.
      /// </summary>
      public Coverage[] LookaheadCoverages { get; private set; }
      /// <summary>
      /// PosLookupRecord
      /// </summary>
      public PosLookupRecord[] PosLookupRecords { get; private set; }
    }

    private class ChainPosRule
    {
      public ushort[] BacktrackGlyph { get; private set; }
      public ushort[] InputGlyph { get; private set; }
      public ushort[] LookaheadGlyph { get; private set; }
      public PosLookupRecord[] PosLookupRecords { get; private set; }

      internal ChainPosRule(ushort[] backtrackGlyph, ushort[] inputGlyph, ushort[] lookaheadGlyph,
          PosLookupRecord[] posLookupRecord)
      {
        this.BacktrackGlyph = backtrackGlyph;
        this.InputGlyph = inputGlyph;
        this.LookaheadGlyph = lookaheadGlyph;
        this.PosLookupRecords = posLookupRecord;
      }

      internal static ChainPosRule ParseChainPosRule(long chainPosRuleOffset,
          BinaryReader br, ushort firstGlyph)
      {
        // Save the position. The finally block returns the stream to it whether parsing succeeds
        // or throws.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = chainPosRuleOffset;

        try
        {
          // The four sections are read in the fixed order backtrack, input, lookahead, lookup
          // records. Each section starts with its own count, and each read depends on the stream
          // position left by the previous one.
          int count = br.ReadUInt16();
          ushort[] backtrack = new ushort[count];
          for (int i = 0; i < count; i++)
          {
            backtrack[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          ushort[] input = new ushort[count];
          // The input count includes the first glyph, which the caller supplies and the data
          // omits. A count of 4 therefore reads three IDs here.
          input[0] = firstGlyph;
          for (int i = 1; i < count; i++)
          {
            input[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          ushort[] lookahead = new ushort[count];
          for (int i = 0; i < count; i++)
          {
            lookahead[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          PosLookupRecord[] posLookupRecords = new PosLookupRecord[count];
          for (int i = 0; i < count; i++)
          {
            posLookupRecords[i] = PosLookupRecord.ParsePosLookupRecord(br);
          }

          return new ChainPosRule(backtrack, input, lookahead, posLookupRecords);
        }
        finally
        {
          br.BaseStream.Position = forward;
        }
      }
    }

    private class ChainPosClassRule
    {
      public ushort[] BacktrackClass { get; private set; }
      public ushort[] InputClass { get; private set; }
      public ushort[] LookaheadClass { get; private set; }
      public PosLookupRecord[] PosLookupRecords { get; private set; }

      internal ChainPosClassRule(ushort[] backtrackClass, ushort[] inputClass, ushort[] lookaheadClass,
          PosLookupRecord[] posLookupRecord)
      {
        this.BacktrackClass = backtrackClass;
        this.InputClass = inputClass;
        this.LookaheadClass = lookaheadClass;
        this.PosLookupRecords = posLookupRecord;
      }

      internal static ChainPosClassRule ParseChainPosClassRule(long chainPosClassRuleOffset,
          BinaryReader br, ushort firstClass)
      {
        // Save the position. The finally block returns the stream to it whether parsing succeeds
        // or throws.
        long forward = br.BaseStream.Position;
        br.BaseStream.Position = chainPosClassRuleOffset;

        try
        {
          // The same layout as ChainPosRule applies, but the entries are class values rather than
          // glyph IDs.
          int count = br.ReadUInt16();
          ushort[] backtrack = new ushort[count];
          for (int i = 0; i < count; i++)
          {
            backtrack[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          ushort[] input = new ushort[count];
          // The input count includes the first class, which the caller supplies. Only the
          // remaining count - 1 classes are read here.
          input[0] = firstClass;
          for (int i = 1; i < count; i++)
          {
            input[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          ushort[] lookahead = new ushort[count];
          for (int i = 0; i < count; i++)
          {
            lookahead[i] = br.ReadUInt16();
          }

          count = br.ReadUInt16();
          PosLookupRecord[] posLookupRecords = new PosLookupRecord[count];
          for (int i = 0; i < count; i++)
          {
            posLookupRecords[i] = PosLookupRecord.ParsePosLookupRecord(br);
          }

          return new ChainPosClassRule(backtrack, input, lookahead, posLookupRecords);
        }
        finally
        {
          br.BaseStream.Position = forward;
        }
      }
    }

#region[BigEndianBinaryReader クラス]

  /// <summary>
  /// Class to read binary files in Big Endian order (Based on MSDN Example).
  /// </summary>
  public partial class BigEndianBinaryReader : BinaryReader
  {
    /// <summary>
    /// Records the encoding actually in use. The four-argument constructor overwrites it with the
    /// caller's value.
    /// </summary>
    private Encoding encoding = Encoding.Default;

    /// <summary>
    /// Value indicating where to leave the stream open
    /// </summary>
    private bool leaveOpen;

    /// <summary>Initializes a new instance of the BigEndianBinaryReader class.</summary>
    public BigEndianBinaryReader(Stream stream)
        : base(stream)
    { }

    /// <summary>Initializes a new instance of the BigEndianBinaryReader class.</summary>
    public BigEndianBinaryReader(Stream stream, bool leaveOpen)
        : this(stream, Encoding.Default, leaveOpen)
    { }

    /// <summary>
    /// Initializes an instance of BigEndianBinaryReader with specified stream and encoding.
    /// </summary>
    /// <param name="ms">stream</param>
    /// <param name="encoding">encoding</param>
    internal BigEndianBinaryReader(Stream ms, Encoding encoding)
        : this(ms, encoding, false)
    {
    }

    /// <summary>
    /// Initializes an instance of BigEndianBinaryReader with specified stream and encoding, stream 
    /// is left open at the end of the operation if specified.
    /// </summary>
    /// <param name="ms">stream</param>
    /// <param name="encoding">encoding</param>
    /// <param name="leaveOpen">leave open</param>
    internal BigEndianBinaryReader(Stream ms, Encoding encoding, bool leaveOpen)
        : base(ms, encoding)
    {
      // The encoding is kept in this class as well as being passed to the base reader.
      this.encoding = encoding;
      // The flag is stored in this class only. The base constructor here receives just the stream
      // and the encoding.
      this.leaveOpen = leaveOpen;
    }
  }
#endregion
  }
}
