/*
 * Models the data of OpenType-style glyph substitution and positioning lookups: lookup tables that
 * decode a flag word, substitution and positioning subtables in several formats, and coverage
 * tables and class lists that map glyph ids to indices. Almost all of these types only hold what
 * their constructors receive, while the coverage and class-list formats answer glyph lookups
 * themselves. Ligature.ReadFrom and PairPosSubtable.ReadPairSet read data from a BinaryReader at a
 * given offset and put the stream position back afterwards. That lets a caller read many records
 * through one reader while it walks an offset array.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Util
{
	internal partial class FontSubSet
	{
		private partial class GlyphClassRuleSetBase1
		{
			public GlyphClassRuleBase[] GlyphClassRules { get; set; }

			/// <summary>
			/// Builds a new array one longer than c, with index in slot 0 and the elements of c
			/// copied after it. For example, index 7 with c = {3, 4} gives {7, 3, 4}. An empty c
			/// gives just {index}.
			/// </summary>
			public ushort[] GetCoverage(ushort index)
			{
				ushort[] result = new ushort[this.c.Length + 1];
				result[0] = index;
				Array.Copy(this.c, 0, result, 1, this.c.Length);
				return result;
			}

			/// <summary>
			/// Plain read and write access to the cgw field, with no checks on the value.
			/// </summary>
			public CoverageTable Coverage
			{
				get { return cgw; }
				set { cgw = value; }
			}
		}
		class GlyphClassRuleSet1 : GlyphClassRuleSetBase1
		{ }

		private class GlyphCoverageRule
		{
			internal GlyphCoverageRule(GlyphClassRuleBase[] someRules, int aGlyphCount, CoverageTable[] someCoverages)
			{
				this.GlyphClassRules = someRules;
				this.GlyphCount = aGlyphCount;
				this.Coverages = someCoverages;
			}

			public GlyphClassRuleBase[] GlyphClassRules { get; private set; }
			public int GlyphCount { get; private set; }
			public CoverageTable[] Coverages { get; private set; }
		}

		/// <summary>
		/// Adds backtrack and lookahead glyph arrays to the base rule set so it can serve as an
		/// IChainRule. ChainGlyphClassRuleSet1 below does the same on top of GlyphClassRuleSet1.
		/// </summary>
		private class ChainGlyphRuleSet : GlyphClassRuleSetBase1, IChainRule
		{
			internal ChainGlyphRuleSet() { }

			public ushort[] BackTrack { get; set; }
			public ushort[] LookAhead { get; set; }
		}

		private class ChainGlyphClassRuleSet1 : GlyphClassRuleSet1, IChainRule
		{
			internal ChainGlyphClassRuleSet1() { }

			public ushort[] BackTrack { get; set; }
			public ushort[] LookAhead { get; set; }
		}

		/// <summary>
		/// Keeps the base rule's input coverages and adds settable backtrack and lookahead coverage
		/// arrays, which the constructor leaves null.
		/// </summary>
		private class ChainGlyphCoverageRule : GlyphCoverageRule
		{
			internal ChainGlyphCoverageRule(GlyphClassRuleBase[] someRules, int aGlyphCount, CoverageTable[] someCoverages)
				: base(someRules, aGlyphCount, someCoverages)
			{
			}

			public CoverageTable[] BackTrackCoverages { get; set; }
			public CoverageTable[] LookAheadCoverages { get; set; }
		}

		/// <summary>
		/// Wraps the array it is given without copying it. The setType argument does not change
		/// what Subtables returns.
		/// </summary>
		class GlyphClassRuleSet3
		{
			internal GlyphClassRuleSet3(GlyphClassRuleSetBase1[] subtables, bool setType = false)
			{
				this.Subtables = subtables;
				if (setType)
				{
					Type type = null;
					for (int i = 1; i < this.Subtables.Length; i++)
					{
						if (subtables[i] != null && type == null)
							type = subtables[i].GetType();

					}
				}
			}

			/// <summary>
			/// Rules of this set.
			/// </summary>
			public GlyphClassRuleSetBase1[] Subtables { get; private set; }
		}

		/// <summary>
		/// Used as an inclusive glyph range by the format 2 coverage tables and class lists.
		/// StartSize and EndSize are the first and last glyph ids, and DeltaFormat holds the index
		/// of the range's first glyph.
		/// </summary>
		struct DeviceTableRange
		{
			public ushort StartSize;
			public ushort EndSize;
			public ushort DeltaFormat;

			/// <summary>
			/// Inclusive count, so StartSize 10 and EndSize 14 give 5. AddRange in the format 2
			/// tables never stores a range whose end is below its start, so this stays positive
			/// there.
			/// </summary>
			public int Size
			{
				get { return (EndSize - StartSize + 1); }
			}
		}

		#region lookup tables

		/// <summary>
		/// Decodes the lookup flag word held in Format. Bits 0 to 4 are single-bit switches and the
		/// high byte is the mark attachment class.
		/// </summary>
		private abstract class LookupTable
		{
			#region flags
			ushort format;

			const int RightToLeftFlag = 1 << 0;
			const int IgnoreBaseGlyphsFlag = (1 << 1);
			const int IgnoreLigaturesFlag = (1 << 2);
			const int IgnoreMarksFlag = (1 << 3);
			const int UseMarkFilteringSetFlag = (1 << 4);
			#endregion flags
			#region pr
			protected ushort Format { get { return format; } set { format = value; } }

			/// <summary>
			/// Each flag property tests one bit of Format. For example, Format 0x0308 has bit 3
			/// set, so IgnoreMarks is true and RightToLeft, IgnoreBaseGlyphs, IgnoreLigatures and
			/// UseMarkFilteringSet are false.
			/// </summary>
			public bool RightToLeft { get { return (Format & RightToLeftFlag) != 0; } }
			public bool IgnoreBaseGlyphs { get { return (Format & LookupTable.IgnoreBaseGlyphsFlag) != 0; } }
			public bool IgnoreLigatures { get { return (Format & LookupTable.IgnoreLigaturesFlag) != 0; } }
			public bool IgnoreMarks { get { return (Format & LookupTable.IgnoreMarksFlag) != 0; } }
			public bool UseMarkFilteringSet { get { return (Format & LookupTable.UseMarkFilteringSetFlag) != 0; } }

			/// <summary>
			/// Shifting right by 8 keeps only the high byte, so Format 0x0308 gives 3.
			/// </summary>
			public int MarkAttachmentType { get { return Format >> 8; } }
			/// <summary>
			/// Stored separately from the flag word. It is not tied to the UseMarkFilteringSet bit
			/// here.
			/// </summary>
			public ushort MarkFilteringSet { get; set; }

			#endregion pr
		}

		private class SubstLookupTable : LookupTable
		{
			#region pr
			public SubstLookupType LookupType { get; private set; }
			public List<SubstSubtable> Subtables { get; private set; }
			#endregion pr
			/// <summary>
			/// The flag word vf goes straight into Format, and the subtable list starts empty for
			/// the reader to fill.
			/// </summary>
			public SubstLookupTable(SubstLookupType aLookupType, ushort vf)
			{
				this.LookupType = aLookupType;
				this.Format = vf;
				Subtables = new List<SubstSubtable>();
			}
		}

		#endregion lookup tables

		#region substitution subtables

		private abstract class SubstSubtable
		{
			public SubstLookupType LookupType { get; protected set; }
			public int Format { get; protected set; }
		}

		/// <summary>
		/// Sets LookupType to Single before any derived constructor body runs, so a subclass can
		/// still overwrite it afterwards.
		/// </summary>
		private abstract class SingleSubstSubtable : SubstSubtable
		{
			public SingleSubstSubtable(CoverageTable aCoverage)
			{
				base.LookupType = SubstLookupType.Single;
				this.Coverage = aCoverage;
			}

			public CoverageTable Coverage { get; protected set; }
		}

		private class SingleSubstFormat1 : SingleSubstSubtable
		{
			/// <summary>
			/// The delta is signed, so a substitute glyph id can be lower or higher than the
			/// covered glyph.
			/// </summary>
			public SingleSubstFormat1(CoverageTable aCoverage, short aDeltaGlyphId)
				: base(aCoverage)
			{
				this.DeltaGlyphId = aDeltaGlyphId;
				this.Format = 1;
			}

			public short DeltaGlyphId { get; private set; }
		}

		private class SingleSubstFormat2 : SingleSubstSubtable
		{
			public SingleSubstFormat2(CoverageTable aCoverage, ushort[] someSubstitutes)
				: base(aCoverage)
			{
				this.SubstituteGlyphs = someSubstitutes;
				this.Format = 2;
			}

			public ushort[] SubstituteGlyphs { get; private set; }
		}

		private class MultipleSubstSubtable : SubstSubtable
		{
			/// <summary>
			/// The sequence list is copied into a new List, so later adds or removes on the
			/// caller's list do not reach this subtable, though the ushort arrays inside are
			/// shared. A null list makes AddRange throw ArgumentNullException. The alternate and
			/// ligature subtables below handle their lists the same way.
			/// </summary>
			public MultipleSubstSubtable(CoverageTable aCoverage, List<ushort[]> someSequences)
			{
				base.LookupType = SubstLookupType.Multiple;
				this.Coverage = aCoverage;
				base.Format = 1;
				this.Sequences = new List<ushort[]>();
				this.Sequences.AddRange(someSequences);
			}

			public CoverageTable Coverage { get; private set; }
			public List<ushort[]> Sequences { get; private set; }
		}

		private class AlternateSubstSubtable : SubstSubtable
		{
			public AlternateSubstSubtable(CoverageTable aCoverage, List<ushort[]> someAlternateSets)
			{
				base.LookupType = SubstLookupType.Alternate;
				this.Coverage = aCoverage;
				base.Format = 1;
				this.AlternateSets = new List<ushort[]>();
				this.AlternateSets.AddRange(someAlternateSets);
			}

			public CoverageTable Coverage { get; private set; }
			public List<ushort[]> AlternateSets { get; private set; }
		}

		private class LigatureSubstSubtable : SubstSubtable
		{
			public LigatureSubstSubtable(CoverageTable aCoverage, List<Ligature[]> someLigatureSets)
			{
				base.LookupType = SubstLookupType.Ligature;
				this.Coverage = aCoverage;
				base.Format = 1;
				this.LigatureSets = new List<Ligature[]>();
				this.LigatureSets.AddRange(someLigatureSets);
			}

			public CoverageTable Coverage { get; protected set; }
			public List<Ligature[]> LigatureSets { get; protected set; }
		}

		/// <summary>
		///  Ligature Substitution Subtable
		/// </summary>
		public class Ligature
		{
			internal Ligature() { }

			/// <summary>
			/// Array of component glyph ids, in logical order;
			/// the first component is the glyph from the Coverage table
			/// </summary>
			public ushort[] Components { get; private set; }
			/// <summary>
			/// glyph ID of ligature to substitute
			/// </summary>
			public ushort LigGlyph { get; private set; }

			/// <summary>
			/// position stream at offset lookupOffset (position is restored afterwards)
			/// </summary>
			/// <param name="lookupOffset"></param>
			/// <param name="s"></param>
			/// <param name="firstByte">Glyph id of the first component</param>
			/// <returns></returns>
			internal static Ligature ReadFrom(long lookupOffset, BinaryReader s, ushort firstByte)
			{
				long initialPosition = s.BaseStream.Position;
				s.BaseStream.Position = lookupOffset;
				try
				{
					// Reads the ligature glyph first and then the component count, in record
					// order. The count includes the first component, which is not stored in the
					// record.
					ushort aLigGlpyh = s.ReadUInt16();
					int count = (int)s.ReadUInt16();
					ushort[] someComponents = new ushort[count];
					// The first component comes from the caller, so the loop reads only count - 1
					// ids. For example, a count of 3 fills slot 0 from firstByte and reads two
					// more values.
					someComponents[0] = firstByte;
					for (int i = 1; i < count; i++)
						someComponents[i] = s.ReadUInt16();

					return new Ligature() { Components = someComponents, LigGlyph = aLigGlpyh };
				}
				finally
				{
					// Runs even when a read throws, so the caller's reader is back at its own
					// position either way.
					s.BaseStream.Position = initialPosition;
				}
			}
		}

		private abstract class ContextSubstSubtable : SubstSubtable
		{
			public ContextSubstSubtable(CoverageTable aCoverage)
			{
				base.LookupType = SubstLookupType.Context;
				this.Coverage = aCoverage;
			}

			public CoverageTable Coverage { get; protected set; }
		}

		/// <summary>
		/// Uses the Context lookup type and the single coverage from ContextSubstSubtable, and
		/// keeps one GlyphClassRuleSet3 per entry in RuleSets.
		/// </summary>
		private class ContextSubstFormat1 : ContextSubstSubtable
		{
			public ContextSubstFormat1(CoverageTable aCoverage, GlyphClassRuleSet3[] someRuleSets)
				: base(aCoverage)
			{
				this.RuleSets = someRuleSets;
				this.Format = 1;
			}

			public GlyphClassRuleSet3[] RuleSets { get; private set; }
		}

		private class ContextSubstFormat2 : ContextSubstSubtable
		{
			public ContextSubstFormat2(CoverageTable aCoverage, GlyphClassRuleSet3[] someRuleSets, GlyphIndexClassList aClassList)
				: base(aCoverage)
			{
				this.RuleSets = someRuleSets;
				this.ClassList = aClassList;
				base.Format = 2;
			}

			public GlyphClassRuleSet3[] RuleSets { get; private set; }
			public GlyphIndexClassList ClassList { get; private set; }
		}

		private class ContextSubstFormat3 : SubstSubtable
		{
			public ContextSubstFormat3(CoverageTable[] someCoverages, GlyphClassRuleBase[] someRules)
			{
				base.LookupType = SubstLookupType.Context;
				this.Coverages = someCoverages;
				this.GlyphClassRules = someRules;
				base.Format = 3;
			}

			public CoverageTable[] Coverages { get; private set; }
			public GlyphClassRuleBase[] GlyphClassRules { get; private set; }
		}

		private class ChainContextSubstFormat1 : ContextSubstSubtable
		{
			public ChainContextSubstFormat1(CoverageTable aCoverage, GlyphClassRuleSet3[] someRuleSets)
				: base(aCoverage)
			{
				// Overwrites the Context type that the ContextSubstSubtable constructor has just
				// set. Base constructors run first, so this assignment is the one that lasts.
				this.LookupType = SubstLookupType.ChainingContext;
				this.RuleSets = someRuleSets;
				this.Format = 1;
			}

			public GlyphClassRuleSet3[] RuleSets { get; private set; }
		}

		private class ChainContextSubstFormat2 : ChainContextSubstFormat1
		{
			public ChainContextSubstFormat2(CoverageTable aCoverage, GlyphClassRuleSet3[] someRuleSets, GlyphIndexClassList aBackTrackClassList, GlyphIndexClassList anInputClassList, GlyphIndexClassList aLookAheadClassList)
				: base(aCoverage, someRuleSets)
			{
				this.BackTrackClassList = aBackTrackClassList;
				this.InputClassList = anInputClassList;
				this.LookAheadClassList = aLookAheadClassList;
				// Replaces the Format of 1 set by the ChainContextSubstFormat1 constructor, so a
				// format 2 object reports 2 while still exposing RuleSets through the base class.
				base.Format = 2;
			}

			public GlyphIndexClassList BackTrackClassList { get; private set; }
			public GlyphIndexClassList InputClassList { get; private set; }
			public GlyphIndexClassList LookAheadClassList { get; private set; }
		}

		/// <summary>
		/// Derives straight from SubstSubtable because it has no single coverage. It holds one
		/// coverage array per context part (backtrack, input, lookahead) and must set its
		/// LookupType itself.
		/// </summary>
		private class ChainContextSubstFormat3 : SubstSubtable
		{
			public ChainContextSubstFormat3(CoverageTable[] someBackTrackCoverages, CoverageTable[] someInputCoverages, CoverageTable[] someLookAheadCoverages, GlyphClassRuleBase[] someRules)
			{
				base.LookupType = SubstLookupType.ChainingContext;
				this.BackTrackCoverages = someBackTrackCoverages;
				this.InputCoverages = someInputCoverages;
				this.LookAheadCoverages = someLookAheadCoverages;
				this.GlyphClassRules = someRules;
				base.Format = 3;
			}

			public CoverageTable[] BackTrackCoverages { get; private set; }
			public CoverageTable[] InputCoverages { get; private set; }
			public CoverageTable[] LookAheadCoverages { get; private set; }
			public GlyphClassRuleBase[] GlyphClassRules { get; private set; }
		}

		/// <summary>
		/// Reuses SingleSubstFormat2 for the coverage and substitute list. Its constructor body
		/// then overwrites the base values: LookupType changes from Single to ReverseChainingSingle
		/// and Format changes from 2 to 1.
		/// </summary>
		private class ReverseChainSingleSubstSubtable : SingleSubstFormat2
		{
			public ReverseChainSingleSubstSubtable(CoverageTable aCoverage, ushort[] someSubstitutes, CoverageTable[] someBackTrackCoverages, CoverageTable[] someLookAheadCoverages)
				: base(aCoverage, someSubstitutes)
			{
				this.LookupType = SubstLookupType.ReverseChainingSingle;
				this.BackTrackCoverages = someBackTrackCoverages;
				this.LookAheadCoverages = someLookAheadCoverages;
				base.Format = 1;
			}

			public CoverageTable[] BackTrackCoverages { get; private set; }
			public CoverageTable[] LookAheadCoverages { get; private set; }
		}

		#endregion substitution subtables

		#region coverage and class lists

		/// <summary>
		/// Both formats answer the same three questions: how many glyphs are covered, which glyph
		/// sits at a flat index, and what index a glyph has. Contains is built only on IndexOf.
		/// </summary>
		private abstract class CoverageTable
		{
			public abstract int Count { get; }
			public abstract ushort GetGlyph(int index);
			public abstract int IndexOf(ushort glyph);

			public bool Contains(ushort glyph)
			{
				return this.IndexOf(glyph) >= 0;
			}
		}

		/// <summary>
		/// Stores glyphs in insertion order, and the flat index is the list position.
		/// </summary>
		private class CoverageFormat1 : CoverageTable
		{
			List<ushort> glyphs = new List<ushort>();

			public override int Count
			{
				get { return glyphs.Count; }
			}

			public void Add(ushort glyph)
			{
				glyphs.Add(glyph);
			}

			public override ushort GetGlyph(int index)
			{
				return glyphs[index];
			}

			/// <summary>
			/// Linear scan that returns the first match, so with duplicate glyphs the later copies
			/// are never found. Returns -1 when the glyph is absent.
			/// </summary>
			public override int IndexOf(ushort glyph)
			{
				for (int i = 0; i < glyphs.Count; i++)
				{
					if (glyphs[i] == glyph)
						return i;
				}
				return -1;
			}
		}

		/// <summary>
		/// Covers glyphs as a list of inclusive ranges held in DeviceTableRange values.
		/// </summary>
		private class CoverageFormat2 : CoverageTable
		{
			List<DeviceTableRange> ranges = new List<DeviceTableRange>();

			public override int Count
			{
				get
				{
					// Adds up the sizes of all ranges. For example, ranges 10..14 and 20..21 give
					// 5 + 2 = 7.
					int count = 0;
					for (int i = 0; i < ranges.Count; i++)
						count += ranges[i].Size;
					return count;
				}
			}

			public DeviceTableRange GetRange(int index)
			{
				return ranges[index];
			}

			/// <summary>
			/// A range with end below start is silently dropped. This is what keeps Size and the
			/// offset arithmetic in GetGlyph from going negative.
			/// </summary>
			public void AddRange(ushort start, ushort end, ushort startIndex)
			{
				if (end >= start)
					ranges.Add(new DeviceTableRange() { StartSize = start, EndSize = end, DeltaFormat = startIndex });
			}

			/// <summary>
			/// Walks the ranges in the order they were added and ignores their stored start index.
			/// With ranges 10..14 and 20..21, index 6 skips the first 5 glyphs and lands at offset
			/// 1 in the second range, giving 21.
			/// </summary>
			public override ushort GetGlyph(int index)
			{
				int offset = 0;
				for (int i = 0; i < ranges.Count; i++)
				{
					int size = ranges[i].EndSize - ranges[i].StartSize + 1;
					if (index >= offset && index < offset + size)
						return (ushort)(ranges[i].StartSize + index - offset);
					offset += size;
				}
				// An index beyond every range, or any negative index, returns glyph 0 rather than
				// throwing.
				return 0;
			}

			/// <summary>
			/// Finds the first range containing the glyph and adds the glyph's offset to that
			/// range's stored start index. For example, range 10..14 with start index 3 maps glyph
			/// 12 to 5. Returns -1 when no range contains the glyph.
			/// </summary>
			public override int IndexOf(ushort glyph)
			{
				for (int i = 0; i < ranges.Count; i++)
				{
					if (ranges[i].StartSize <= glyph && ranges[i].EndSize >= glyph)
						return ranges[i].DeltaFormat + (glyph - ranges[i].StartSize);
				}
				return -1;
			}
		}

		private abstract class GlyphIndexClassList
		{
			public abstract int Count { get; }
			public abstract ushort GetGlyph(int index);
			public abstract int IndexOf(ushort glyph);
		}

		/// <summary>
		/// Same list-backed storage and first-match linear IndexOf as CoverageFormat1. Here the
		/// index found is the glyph's position in this class list.
		/// </summary>
		private class GlyphIndexClassListFormat1 : GlyphIndexClassList
		{
			List<ushort> glyphs = new List<ushort>();

			public override int Count
			{
				get { return glyphs.Count; }
			}

			public void Add(ushort glyph)
			{
				glyphs.Add(glyph);
			}

			public override ushort GetGlyph(int index)
			{
				return glyphs[index];
			}

			public override int IndexOf(ushort glyph)
			{
				for (int i = 0; i < glyphs.Count; i++)
				{
					if (glyphs[i] == glyph)
						return i;
				}
				return -1;
			}
		}

		/// <summary>
		/// Range-based counterpart of GlyphIndexClassListFormat1 that behaves exactly like
		/// CoverageFormat2. It drops empty ranges, returns 0 for out-of-range indices and returns
		/// -1 for glyphs that are not found.
		/// </summary>
		private class GlyphIndexClassListFormat2 : GlyphIndexClassList
		{
			List<DeviceTableRange> ranges = new List<DeviceTableRange>();

			public override int Count
			{
				get
				{
					int count = 0;
					for (int i = 0; i < ranges.Count; i++)
						count += ranges[i].Size;
					return count;
				}
			}

			public DeviceTableRange GetRange(int index)
			{
				return ranges[index];
			}

			public void AddRange(ushort start, ushort end, ushort startIndex)
			{
				if (end >= start)
					ranges.Add(new DeviceTableRange() { StartSize = start, EndSize = end, DeltaFormat = startIndex });
			}

			public override ushort GetGlyph(int index)
			{
				int offset = 0;
				for (int i = 0; i < ranges.Count; i++)
				{
					int size = ranges[i].EndSize - ranges[i].StartSize + 1;
					// Same mapping as in CoverageFormat2.GetGlyph: the flat index walks the ranges
					// in order.
					if (index >= offset && index < offset + size)
						return (ushort)(ranges[i].StartSize + index - offset);
					offset += size;
				}
				return 0;
			}

			/// <summary>
			/// Returns the matching range's start index plus the glyph's offset within that range,
			/// checking ranges in insertion order.
			/// </summary>
			public override int IndexOf(ushort glyph)
			{
				for (int i = 0; i < ranges.Count; i++)
				{
					if (ranges[i].StartSize <= glyph && ranges[i].EndSize >= glyph)
						return ranges[i].DeltaFormat + (glyph - ranges[i].StartSize);
				}
				return -1;
			}
		}

		#endregion coverage and class lists

		#region positioning subtables

		/// <summary>
		/// The constructor takes x placement, x advance, y placement and y advance in that order.
		/// The values cannot change after construction.
		/// </summary>
		public class ValueRecord
		{
			internal ValueRecord(short x, short a, short y, short b)
			{
				this.XPlacement = x;
				this.XAdvance = a;
				this.YPlacement = y;
				this.YAdvance = b;
			}
			public short XPlacement { get; private set; }
			public short XAdvance { get; private set; }
			public short YPlacement { get; private set; }
			public short YAdvance { get; private set; }

		}

		/// <summary>
		/// Holds a start and an end size, both read from unsigned 16-bit values.
		/// </summary>
		private struct DeviceTableHeader
		{
			int _StartSize;
			int _EndSize;

			internal DeviceTableHeader(int startSize, int endSize)
			{
				this.StartSize = startSize;
				this.EndSize = endSize;
			}

			public int StartSize
			{
				readonly get { return _StartSize; }
				private set { _StartSize = value; }
			}
			public int EndSize
			{
				readonly get { return _EndSize; }
				private set { _EndSize = value; }
			}

			/// <summary>
			/// Reads two consecutive UInt16 values, start before end. Unlike ReadPairSet and
			/// Ligature.ReadFrom, it leaves the stream 4 bytes further on instead of restoring the
			/// position.
			/// </summary>
			internal static FontSubSet.DeviceTableHeader ReadFrom(BinaryReader s)
			{
				return new FontSubSet.DeviceTableHeader(
						s.ReadUInt16(),
						s.ReadUInt16()
					);
			}
		}

		private class PosLookupTable : LookupTable
		{
			#region pr
			public PosLookupType LookupType { get; private set; }
			public List<PositioningSubtable> Subtables { get; private set; }
			#endregion pr
			/// <summary>
			/// As with SubstLookupTable, the flag word sf becomes Format, and the list of
			/// positioning subtables starts empty.
			/// </summary>
			public PosLookupTable(PosLookupType aLookupType, ushort sf)
			{
				this.LookupType = aLookupType;
				this.Format = sf;
				Subtables = new List<PositioningSubtable>();
			}
		}

		private abstract class PositioningSubtable
		{
			public PosLookupType LookupType { get; protected set; }
			public int Format { get; protected set; }
		}

		private abstract class SinglePosSubtable : PositioningSubtable
		{
			internal SinglePosSubtable(int aFormat)
			{
				this.LookupType = PosLookupType.Single;
				this.Format = aFormat;
			}
		}

		private class SinglePosFormat1 : SinglePosSubtable
		{
			internal SinglePosFormat1(CoverageTable aCoverage, ValueRecord aValue)
				: base(1)
			{
				this.Coverage = aCoverage;
				this.Value = aValue;
			}

			public CoverageTable Coverage { get; private set; }
			public ValueRecord Value { get; private set; }
		}

		private class SinglePosFormat2 : SinglePosSubtable
		{
			internal SinglePosFormat2(CoverageTable aCoverage, ValueRecord[] someValues)
				: base(2)
			{
				this.Coverage = aCoverage;
				this.Values = someValues;
			}

			public CoverageTable Coverage { get; private set; }
			public ValueRecord[] Values { get; private set; }
		}

		private abstract class PairPosSubtable : PositioningSubtable
		{
			internal PairPosSubtable(int aFormat)
			{
				base.LookupType = PosLookupType.Pair;
				this.Format = aFormat;
			}

			/// <summary>
			/// reads a pair set at offset pairSetOffset; the stream position is restored afterwards
			/// </summary>
			public static GlyphValuePair[] ReadPairSet(long pairSetOffset, BinaryReader s, int valueFormat1, int valueFormat2)
			{
				// Saves the caller's position before jumping to the pair set, so the caller can go
				// on reading from where it was.
				long initialPosition = s.BaseStream.Position;
				s.BaseStream.Position = pairSetOffset;
				try
				{
					// A count of 0 gives an empty array without reading any further.
					int count = s.ReadUInt16();
					GlyphValuePair[] pairs = new GlyphValuePair[count];
					for (int i = 0; i < count; i++)
					{
						ushort secondGlyph = s.ReadUInt16();
						// Each pair record is read in order as the second glyph id, then the first
						// value record, then the second. The two value formats are passed to
						// ReadValueRecord unchanged.
						ValueRecord value1 = ReadValueRecord(s, valueFormat1);
						ValueRecord value2 = ReadValueRecord(s, valueFormat2);
						pairs[i] = new GlyphValuePair(value1, value2, secondGlyph);
					}
					return pairs;
				}
				finally
				{
					// Restores the saved position whether the read succeeded or threw.
					s.BaseStream.Position = initialPosition;
				}
			}
		}

		private partial class PairPosFormat1 : PairPosSubtable
		{
			CoverageTable coverage;
			GlyphValuePair[][] pairSets;

			/// <summary>
			/// The pair-set array is handed through without copying. Each inner array is expected
			/// to hold the pairs for one covered first glyph, as returned by ReadPairSet.
			/// </summary>
			internal PairPosFormat1(CoverageTable aCoverage, GlyphValuePair[][] somePairSets)
				: base(1)
			{
				this.Coverage = aCoverage;
				this.PairSets = somePairSets;
			}
		}

		#endregion positioning subtables
	}
}
