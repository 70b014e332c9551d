/*
 * Reads an OpenType glyph-substitution layout table from unmanaged memory. The constructor follows
 * three header offsets to the script, feature and lookup lists. ReadLookups turns each lookup into
 * a class chosen by its 16-bit type, and each lookup class reads its subtables by format into
 * nested subtable and rule objects. Unknown lookup types become null entries, and unknown formats
 * become bare subtables carrying only Format. Type 7 extension lookups are rebuilt as the lookup
 * type they wrap, using absolute subtable addresses kept in nint arrays, so the source bytes must
 * stay valid throughout construction.
 */
namespace GrapeCity.Documents.OpenType
{
	internal class LayoutTable : TableBase
	{
		private readonly OpenTypeTags.ScriptRecord[] scripts;

		private readonly OpenTypeTags.FeatureRecord[] features;

		/// <summary>
		/// Not readonly because ReadLookups, called from the constructor, assigns it.
		/// </summary>
		private OpenTypeTags.LookupHeader[] lookups;

		internal unsafe LayoutTable(byte* table)
		{
			// The script, feature and lookup list offsets are 16-bit values at +4, +6 and +8, each
			// relative to the table start.
			scripts = OpenTypeTags.ReadScripts(table + BigEndian.ReadUInt16AsInt32(table + 4));
			features = OpenTypeTags.ReadFeatures(table + BigEndian.ReadUInt16AsInt32(table + 6));
			this.ReadLookups(table + BigEndian.ReadUInt16AsInt32(table + 8));
		}

		public OpenTypeTags.ScriptRecord[] Scripts
		{
			get
			{
				return scripts;
			}
		}

		public OpenTypeTags.FeatureRecord[] Features
		{
			get
			{
				return features;
			}
		}

		public OpenTypeTags.LookupHeader[] Lookups
		{
			get
			{
				return lookups;
			}
		}

		/// <summary>
		/// Reads the lookup list: a count followed by one 16-bit offset per lookup, each relative
		/// to the list start kept in start.
		/// </summary>
		private unsafe void ReadLookups(byte* data)
		{
			int count = BigEndian.ReadUInt16AsInt32(data);
			lookups = new OpenTypeTags.LookupHeader[count];
			byte* start = data;
			data += 2;
			for (int index = 0; index < count; index++)
			{
				// start stays fixed while data walks the offset array, so every offset resolves
				// against the list base rather than the current cursor.
				byte* lookupData = start + BigEndian.ReadUInt16AsInt32(data);
				OpenTypeTags.LookupHeader lookup = null;
				// The first field of each lookup is its type. Types outside 1 to 8 match no case
				// and leave a null entry, so callers of Lookups must allow nulls.
				switch (BigEndian.ReadUInt16AsInt32(lookupData))
				{
				case 1:
					lookup = new SingleSubstLookup(lookupData);
					break;
				case 2:
					lookup = new MultipleSubstLookup(lookupData);
					break;
				case 3:
					lookup = new AlternateSubstLookup(lookupData);
					break;
				case 4:
					lookup = new LigatureSubstLookup(lookupData);
					break;
				case 5:
					lookup = new ContextLookup(lookupData);
					break;
				case 6:
					lookup = new ChainingContextLookup(lookupData);
					break;
				case 7:
					// Type 7 is replaced by the lookup it wraps when that type is recognised.
					lookup = ReadExtensionLookup(lookupData);
					break;
				case 8:
					lookup = new ReverseChainingLookup(lookupData);
					break;
				}
				lookups[index] = lookup;
				data += 2;
			}
		}

		/// <summary>
		/// Reads the extension wrapper first, then rebuilds the wrapped lookup from the resolved
		/// subtable addresses, carrying over the wrapper's flags and mark filtering set.
		/// </summary>
		private static unsafe OpenTypeTags.LookupHeader ReadExtensionLookup(byte* data)
		{
			ExtensionLookup extension = new ExtensionLookup(data);
			int lookupType = extension.LookupType;
			OpenTypeTags.LookupHeader lookup = null;
			switch (lookupType)
			{
			case 1:
				lookup = new SingleSubstLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 2:
				lookup = new MultipleSubstLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 3:
				lookup = new AlternateSubstLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 4:
				lookup = new LigatureSubstLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 5:
				lookup = new ContextLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 6:
				lookup = new ChainingContextLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			case 8:
				lookup = new ReverseChainingLookup(extension.Offsets, extension.Flags, extension.MarkFilteringSet);
				break;
			}
			// When the wrapped type is not one listed here, including -1 for a wrapper with no
			// subtables or 7 itself, the ExtensionLookup object is returned instead.
			return lookup ?? extension;
		}

		/// <summary>
		/// Type 1 lookup. It can be built from raw lookup bytes or, for extension lookups, from
		/// subtable addresses already resolved.
		/// </summary>
		public class SingleSubstLookup : OpenTypeTags.LookupHeader
		{
			private SingleSubtable[] subtables;

			/// <summary>
			/// Has no body of its own; subtables is filled only through the ReadSubtables override,
			/// which receives the lookup start, its offset array and the count.
			/// </summary>
			internal unsafe SingleSubstLookup(byte* data)
				: base(data, 1)
			{
			}

			/// <summary>
			/// Each entry of offsets is an absolute subtable address produced by ExtensionLookup,
			/// so no base-relative arithmetic is done here.
			/// </summary>
			internal unsafe SingleSubstLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(1, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new SingleSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = SingleSubstLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			/// <summary>
			/// Offsets are 16-bit and relative to data, the start of this lookup; the offset cursor
			/// moves two bytes per subtable.
			/// </summary>
			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new SingleSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = SingleSubstLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			/// <summary>
			/// Formats 1 and 2 get parsed classes.
			/// </summary>
			private static unsafe SingleSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new SingleSubtableFormat1(data);
				}
				if (format == 2)
				{
					return new SingleSubtableFormat2(data);
				}
				// Any other format yields a plain SingleSubtable recording only the format number,
				// so callers must check the runtime type before casting.
				return new SingleSubtable(format);
			}

			public SingleSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Type 2 lookup, read with the same pattern as SingleSubstLookup; only format 1 is
		/// recognised.
		/// </summary>
		public class MultipleSubstLookup : OpenTypeTags.LookupHeader
		{
			private MultipleSubtable[] subtables;

			internal unsafe MultipleSubstLookup(byte* data)
				: base(data, 2)
			{
			}

			internal unsafe MultipleSubstLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(2, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new MultipleSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = MultipleSubstLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new MultipleSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = MultipleSubstLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe MultipleSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new MultipleSubtableFormat1(data);
				}
				return new MultipleSubtable(format);
			}

			public MultipleSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Type 3 lookup, read with the same pattern; only format 1 is recognised.
		/// </summary>
		public class AlternateSubstLookup : OpenTypeTags.LookupHeader
		{
			private AlternateSubtable[] subtables;

			internal unsafe AlternateSubstLookup(byte* data)
				: base(data, 3)
			{
			}

			internal unsafe AlternateSubstLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(3, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new AlternateSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = AlternateSubstLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new AlternateSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = AlternateSubstLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe AlternateSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new AlternateSubtableFormat1(data);
				}
				return new AlternateSubtable(format);
			}

			public AlternateSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Type 4 lookup, read with the same pattern; only format 1 is recognised.
		/// </summary>
		public class LigatureSubstLookup : OpenTypeTags.LookupHeader
		{
			private LigatureSubtable[] subtables;

			internal unsafe LigatureSubstLookup(byte* data)
				: base(data, 4)
			{
			}

			internal unsafe LigatureSubstLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(4, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new LigatureSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = LigatureSubstLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new LigatureSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = LigatureSubstLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe LigatureSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new LigatureSubtableFormat1(data);
				}
				return new LigatureSubtable(format);
			}

			public LigatureSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Type 5 lookup, read with the same pattern; formats 1, 2 and 3 are recognised.
		/// </summary>
		public class ContextLookup : OpenTypeTags.LookupHeader
		{
			private ContextSubtable[] subtables;

			internal unsafe ContextLookup(byte* data)
				: base(data, 5)
			{
			}

			internal unsafe ContextLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(5, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new ContextSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = ContextLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new ContextSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = ContextLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe ContextSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new ContextSubtableFormat1(data);
				}
				if (format == 2)
				{
					return new ContextSubtableFormat2(data);
				}
				if (format == 3)
				{
					return new ContextSubtableFormat3(data);
				}
				return new ContextSubtable(format);
			}

			public ContextSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Type 6 lookup, read with the same pattern; formats 1, 2 and 3 are recognised.
		/// </summary>
		public class ChainingContextLookup : OpenTypeTags.LookupHeader
		{
			private ChainingSubtable[] subtables;

			internal unsafe ChainingContextLookup(byte* data)
				: base(data, 6)
			{
			}

			internal unsafe ChainingContextLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(6, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new ChainingSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = ChainingContextLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new ChainingSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = ChainingContextLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe ChainingSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new ChainingSubtableFormat1(data);
				}
				if (format == 2)
				{
					return new ChainingSubtableFormat2(data);
				}
				if (format == 3)
				{
					return new ChainingSubtableFormat3(data);
				}
				return new ChainingSubtable(format);
			}

			public ChainingSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Wraps a type 7 lookup. Instead of subtable objects, it collects the absolute address of
		/// each real subtable and the wrapped lookup type they share, which ReadExtensionLookup
		/// then passes to a type-specific constructor.
		/// </summary>
		private class ExtensionLookup : OpenTypeTags.LookupHeader
		{
			private nint[] offsets;

			/// <summary>
			/// -1 means no subtable has been read yet. It stays -1 when the lookup has zero
			/// subtables, and ReadExtensionLookup then returns this object.
			/// </summary>
			private int extensionType = -1;

			internal unsafe ExtensionLookup(byte* data)
				: base(data, 7)
			{
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsetArray, int count)
			{
				this.offsets = new nint[count];
				int index = 0;
				for (; index < count; index++)
				{
					// Each extension subtable sits at a 16-bit offset from the lookup start. Its
					// header holds the format at +0, the wrapped lookup type at +2 and a 32-bit
					// offset at +4.
					byte* subtable = (byte*)((nint)data + BigEndian.ReadUInt16AsInt32(offsetArray));
					int format = BigEndian.ReadUInt16AsInt32(subtable);
					// Any format other than 1 is handed to ErrorThrower with the value read.
					if (format != 1)
					{
						ErrorThrower.ThrowErrorInt06(format);
					}
					int type = BigEndian.ReadUInt16AsInt32((byte*)((nint)subtable + 2));
					// The first subtable fixes the wrapped type, and later ones must match it. For
					// example, types 4, 4, 6 accept the first two and pass 6 to ErrorThrower on
					// the third.
					if (this.extensionType < 0)
					{
						this.extensionType = type;
					}
					else if (this.extensionType != type)
					{
						ErrorThrower.ThrowErrorInt05(type);
					}
					// The 32-bit offset is relative to this extension subtable, not to the lookup,
					// and the result is stored as a raw address.
					this.offsets[index] = (nint)((void*)((nint)subtable + BigEndian.ReadInt32((byte*)((nint)subtable + 4))));
					offsetArray = (byte*)((nint)offsetArray + 2);
				}
			}

			internal int LookupType => this.extensionType;

			internal nint[] Offsets => this.offsets;
		}

		public class ReverseChainingLookup : OpenTypeTags.LookupHeader
		{
			private ReverseChainingSubtable[] subtables;

			internal unsafe ReverseChainingLookup(byte* data)
				: base(data, 8)
			{
			}

			internal unsafe ReverseChainingLookup(nint[] offsets, int flags, ushort markFilteringSet)
				: base(8, flags, markFilteringSet)
			{
				int count = offsets.Length;
				subtables = new ReverseChainingSubtable[count];
				int index = 0;
				for (; index < count; index++)
				{
					subtables[index] = ReverseChainingLookup.ReadSubtable((byte*)(void*)offsets[index]);
				}
			}

			protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
			{
				subtables = new ReverseChainingSubtable[count];
				for (int index = 0; index < count; index++)
				{
					subtables[index] = ReverseChainingLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
					offsets += 2;
				}
			}

			private static unsafe ReverseChainingSubtable ReadSubtable(byte* data)
			{
				int format = BigEndian.ReadUInt16AsInt32(data);
				if (format == 1)
				{
					return new ReverseChainingSubtableFormat1(data);
				}
				return new ReverseChainingSubtable(format);
			}

			public ReverseChainingSubtable[] Flags => subtables;
		}

		/// <summary>
		/// Base for type 1 subtables; an instance of exactly this class comes only from an
		/// unrecognised format.
		/// </summary>
		public class SingleSubtable
		{
			private readonly int format;

			internal SingleSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class SingleSubtableFormat1 : SingleSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly int delta;

			/// <summary>
			/// Format 1 layout: the format, a 16-bit coverage offset at +2 relative to the
			/// subtable, and a 16-bit delta at +4.
			/// </summary>
			internal unsafe SingleSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				// Read as signed because the standard adds the delta to the covered glyph id
				// modulo 65536. For example, glyph 40 with delta -3 maps to 37.
				this.delta = BigEndian.ReadInt16AsInt32(data + 4);
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public int Delta => this.delta;
		}

		public class SingleSubtableFormat2 : SingleSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ushort[] substitutes;

			/// <summary>
			/// Format 2 layout: coverage offset at +2, substitute count at +4, then that many
			/// 16-bit glyph ids starting at +6.
			/// </summary>
			internal unsafe SingleSubtableFormat2(byte* data)
				: base(2)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				// substitutes[i] pairs with the i-th covered glyph, so the counts must agree. A
				// coverage of 5 glyphs with 4 substitutes passes (5, 4) to ErrorThrower.
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				data += 6;
				this.substitutes = new ushort[count];
				for (int index = 0; index < count; index++)
				{
					this.substitutes[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ushort[] Substitutes => this.substitutes;
		}

		/// <summary>
		/// Base for type 2 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class MultipleSubtable
		{
			private readonly int format;

			internal MultipleSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class MultipleSubtableFormat1 : MultipleSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ushort[][] sequences;

			/// <summary>
			/// Format 1: coverage at +2, a sequence count at +4 checked against the coverage, then
			/// one 16-bit sequence offset per covered glyph, each relative to the subtable start.
			/// </summary>
			internal unsafe MultipleSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				// start keeps the subtable base because data is advanced while the offset array is
				// walked.
				byte* start = data;
				data += 6;
				this.sequences = new ushort[count][];
				for (int index = 0; index < count; index++)
				{
					byte* sequenceData = start + BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					// Each sequence is a count followed by that many glyph ids; a count of zero
					// gives an empty array rather than null.
					int glyphCount = BigEndian.ReadUInt16AsInt32(sequenceData);
					ushort[] glyphs = new ushort[glyphCount];
					this.sequences[index] = glyphs;
					sequenceData += 2;
					for (int glyphIndex = 0; glyphIndex < glyphCount; glyphIndex++)
					{
						glyphs[glyphIndex] = BigEndian.ReadUInt16BigEndian(sequenceData);
						sequenceData += 2;
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ushort[][] Sequences => this.sequences;
		}

		/// <summary>
		/// Base for type 3 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class AlternateSubtable
		{
			private readonly int format;

			internal AlternateSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class AlternateSubtableFormat1 : AlternateSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ushort[][] sequences;

			/// <summary>
			/// Same layout as multiple-substitution format 1, but each offset leads to an alternate
			/// set. The sets are stored in Sequences, indexed by coverage index.
			/// </summary>
			internal unsafe AlternateSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				byte* start = data;
				data += 6;
				this.sequences = new ushort[count][];
				for (int index = 0; index < count; index++)
				{
					byte* setData = start + BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					int glyphCount = BigEndian.ReadUInt16AsInt32(setData);
					ushort[] glyphs = new ushort[glyphCount];
					this.sequences[index] = glyphs;
					setData += 2;
					for (int glyphIndex = 0; glyphIndex < glyphCount; glyphIndex++)
					{
						glyphs[glyphIndex] = BigEndian.ReadUInt16BigEndian(setData);
						setData += 2;
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ushort[][] Sequences => this.sequences;
		}

		/// <summary>
		/// Base for type 4 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class LigatureSubtable
		{
			private readonly int format;

			internal LigatureSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class LigatureSubtableFormat1 : LigatureSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly SequenceRule[][] ruleSets;

			/// <summary>
			/// Format 1: coverage, a set count checked against the coverage, then set offsets
			/// relative to the subtable. Each set holds a count followed by rule offsets relative
			/// to that set.
			/// </summary>
			internal unsafe LigatureSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				this.ruleSets = new SequenceRule[count][];
				byte* start = data;
				data += 6;
				for (int index = 0; index < count; index++)
				{
					byte* setData = start + BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					int ruleCount = BigEndian.ReadUInt16AsInt32(setData);
					SequenceRule[] rules = new SequenceRule[ruleCount];
					this.ruleSets[index] = rules;
					for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
					{
						// The offset for ruleIndex sits after the 2-byte count, at byte 2 +
						// 2*ruleIndex of the set. For example, ruleIndex 3 reads bytes 8 and 9.
						byte* ruleData = setData + BigEndian.ReadUInt16AsInt32(setData, (ruleIndex << 1) + 2);
						// The covered glyph at this set's index is passed in because the record
						// lists its components without that first glyph.
						rules[ruleIndex] = new SequenceRule(ruleData, this.coverage.Glyphs[index]);
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public SequenceRule[][] RuleSets => this.ruleSets;
		}

		public class SequenceRule
		{
			private readonly ushort[] glyphs;

			private readonly ushort startGlyph;

			/// <summary>
			/// Reads a first 16-bit value, then a component count that includes the supplied first
			/// glyph, then count - 1 further glyph ids.
			/// </summary>
			internal unsafe SequenceRule(byte* data, ushort firstGlyph)
			{
				this.startGlyph = BigEndian.ReadUInt16BigEndian(data);
				int count = BigEndian.ReadUInt16AsInt32(data + 2);
				this.glyphs = new ushort[count];
				data += 4;
				// With count 3, glyphs becomes {firstGlyph, id1, id2}, and only four bytes of ids
				// are read.
				this.glyphs[0] = firstGlyph;
				for (int index = 1; index < count; index++)
				{
					this.glyphs[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
			}

			public ushort[] Glyphs => this.glyphs;

			public ushort StartGlyph => this.startGlyph;
		}

		/// <summary>
		/// Base for type 5 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class ContextSubtable
		{
			private readonly int format;

			internal ContextSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class ContextSubtableFormat1 : ContextSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ContextRuleSet[][] ruleSets;

			/// <summary>
			/// Same offset structure as ligature format 1: one rule set per covered glyph, each
			/// rule at an offset from its set, each rule given the covered glyph as its first
			/// input.
			/// </summary>
			internal unsafe ContextSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				this.ruleSets = new ContextRuleSet[count][];
				byte* start = data;
				data += 6;
				for (int index = 0; index < count; index++)
				{
					byte* setData = start + BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					int ruleCount = BigEndian.ReadUInt16AsInt32(setData);
					ContextRuleSet[] rules = new ContextRuleSet[ruleCount];
					this.ruleSets[index] = rules;
					for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
					{
						byte* ruleData = setData + BigEndian.ReadUInt16AsInt32(setData, (ruleIndex << 1) + 2);
						rules[ruleIndex] = new ContextRuleSet(ruleData, this.coverage.Glyphs[index]);
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ContextRuleSet[][] RuleSets => this.ruleSets;
		}

		public class ContextSubtableFormat2 : ContextSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ContextClassRuleSet[][] ruleSets;

			private readonly OpenTypeTags.ClassDefTable classDef;

			internal unsafe ContextSubtableFormat2(byte* data)
				: base(2)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				// Format 2 adds a class definition at +4. The set count at +6 is not compared with
				// the coverage because sets are indexed by class.
				this.classDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 4), false);
				int count = BigEndian.ReadUInt16AsInt32(data + 6);
				this.ruleSets = new ContextClassRuleSet[count][];
				byte* start = data;
				data += 8;
				for (int index = 0; index < count; index++)
				{
					int offset = BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					// A zero offset means the class has no rules and leaves ruleSets[index] null,
					// so callers must handle null rows.
					if (offset != 0)
					{
						byte* setData = start + offset;
						int ruleCount = BigEndian.ReadUInt16AsInt32(setData);
						ContextClassRuleSet[] rules = new ContextClassRuleSet[ruleCount];
						this.ruleSets[index] = rules;
						for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
						{
							byte* ruleData = setData + BigEndian.ReadUInt16AsInt32(setData, (ruleIndex << 1) + 2);
							// The set's index is its class value and becomes the first input entry
							// of each rule in it.
							rules[ruleIndex] = new ContextClassRuleSet(ruleData, (ushort)index);
						}
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ContextClassRuleSet[][] RuleSets => this.ruleSets;

			public OpenTypeTags.ClassDefTable ClassDef => this.classDef;
		}

		public class ContextSubtableFormat3 : ContextSubtable
		{
			private readonly OpenTypeTags.CoverageTable[] coverages;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Format 3 holds one coverage per input position (count at +2) and lookup records
			/// (count at +4). The coverage offsets start at +6, relative to the subtable, and the
			/// lookup records follow directly after them.
			/// </summary>
			internal unsafe ContextSubtableFormat3(byte* data)
				: base(3)
			{
				int glyphCount = BigEndian.ReadUInt16AsInt32(data + 2);
				int lookupCount = BigEndian.ReadUInt16AsInt32(data + 4);
				this.coverages = new OpenTypeTags.CoverageTable[glyphCount];
				this.lookupRecords = new LookupRecord[lookupCount];
				byte* start = data;
				data += 6;
				for (int index = 0; index < glyphCount; index++)
				{
					this.coverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				for (int index = 0; index < lookupCount; index++)
				{
					// LookupRecord moves data forward four bytes through ref, so this loop walks
					// the record array.
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public OpenTypeTags.CoverageTable[] Coverages => this.coverages;

			public LookupRecord[] Format => this.lookupRecords;
		}

		public class ContextRuleSet
		{
			private readonly ushort[] glyphs;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Reads one rule: an input count that includes the supplied first glyph, a lookup
			/// count, count - 1 glyph ids, then the lookup records.
			/// </summary>
			internal unsafe ContextRuleSet(byte* data, ushort firstGlyph)
			{
				int glyphCount = BigEndian.ReadUInt16AsInt32(data);
				int lookupCount = BigEndian.ReadUInt16AsInt32(data + 2);
				this.glyphs = new ushort[glyphCount];
				this.lookupRecords = new LookupRecord[lookupCount];
				data += 4;
				this.glyphs[0] = firstGlyph;
				for (int index = 1; index < glyphCount; index++)
				{
					this.glyphs[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				// The lookup records follow directly after the last glyph id, so this loop must
				// run after the glyph loop.
				for (int index = 0; index < lookupCount; index++)
				{
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public ushort[] Glyphs => this.glyphs;

			public LookupRecord[] Lookups => this.lookupRecords;
		}

		public class ContextClassRuleSet
		{
			private readonly ushort[] glyphs;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Same layout as ContextRuleSet, but the stored values are class numbers; the first
			/// one is the owning set's index.
			/// </summary>
			internal unsafe ContextClassRuleSet(byte* data, ushort firstClass)
			{
				int glyphCount = BigEndian.ReadUInt16AsInt32(data);
				int lookupCount = BigEndian.ReadUInt16AsInt32(data + 2);
				this.glyphs = new ushort[glyphCount];
				this.lookupRecords = new LookupRecord[lookupCount];
				data += 4;
				this.glyphs[0] = firstClass;
				for (int index = 1; index < glyphCount; index++)
				{
					this.glyphs[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				for (int index = 0; index < lookupCount; index++)
				{
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public ushort[] Glyphs => this.glyphs;

			public LookupRecord[] Lookups => this.lookupRecords;
		}

		/// <summary>
		/// Base for type 6 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class ChainingSubtable
		{
			private readonly int format;

			internal ChainingSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class ChainingSubtableFormat1 : ChainingSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ChainingRule[][] ruleSets;

			/// <summary>
			/// Mirrors context format 1, building ChainingRule objects whose input starts with
			/// their set's covered glyph.
			/// </summary>
			internal unsafe ChainingSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				this.ruleSets = new ChainingRule[count][];
				byte* start = data;
				data += 6;
				for (int index = 0; index < count; index++)
				{
					byte* setData = start + BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					int ruleCount = BigEndian.ReadUInt16AsInt32(setData);
					ChainingRule[] rules = new ChainingRule[ruleCount];
					this.ruleSets[index] = rules;
					for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
					{
						byte* ruleData = setData + BigEndian.ReadUInt16AsInt32(setData, (ruleIndex << 1) + 2);
						rules[ruleIndex] = new ChainingRule(ruleData, this.coverage.Glyphs[index]);
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ChainingRule[][] RuleSets => this.ruleSets;
		}

		public class ChainingSubtableFormat2 : ChainingSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly ChainingClassRule[][] ruleSets;

			private readonly OpenTypeTags.ClassDefTable backtrackClassDef;

			private readonly OpenTypeTags.ClassDefTable inputClassDef;

			private readonly OpenTypeTags.ClassDefTable lookaheadClassDef;

			internal unsafe ChainingSubtableFormat2(byte* data)
				: base(2)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				// Three class definitions at +4, +6 and +8 cover the backtrack, input and
				// lookahead positions. The set count follows at +10, and set offsets start at +12.
				this.backtrackClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 4), false);
				this.inputClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 6), false);
				this.lookaheadClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 8), false);
				int count = BigEndian.ReadUInt16AsInt32(data + 10);
				this.ruleSets = new ChainingClassRule[count][];
				byte* start = data;
				data += 12;
				for (int index = 0; index < count; index++)
				{
					int offset = BigEndian.ReadUInt16AsInt32(data);
					data += 2;
					// A zero offset leaves a null row, as in context format 2.
					if (offset != 0)
					{
						byte* setData = start + offset;
						int ruleCount = BigEndian.ReadUInt16AsInt32(setData);
						ChainingClassRule[] rules = new ChainingClassRule[ruleCount];
						this.ruleSets[index] = rules;
						for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
						{
							byte* ruleData = setData + BigEndian.ReadUInt16AsInt32(setData, (ruleIndex << 1) + 2);
							// index is the input class this set applies to, and becomes the first
							// input entry of each rule.
							rules[ruleIndex] = new ChainingClassRule(ruleData, (ushort)index);
						}
					}
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public ChainingClassRule[][] RuleSets => this.ruleSets;

			public OpenTypeTags.ClassDefTable BacktrackClassDef => this.backtrackClassDef;

			public OpenTypeTags.ClassDefTable InputClassDef => this.inputClassDef;

			public OpenTypeTags.ClassDefTable LookaheadClassDef => this.lookaheadClassDef;
		}

		public class ChainingSubtableFormat3 : ChainingSubtable
		{
			private readonly OpenTypeTags.CoverageTable[] backtrackCoverages;

			private readonly OpenTypeTags.CoverageTable[] inputCoverages;

			private readonly OpenTypeTags.CoverageTable[] lookaheadCoverages;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Format 3 stores three counted arrays of coverage offsets back to back (backtrack
			/// count at +2, then input, then lookahead), followed by a counted lookup record array.
			/// Each count sits right after the previous array, so data must be advanced in exactly
			/// this order.
			/// </summary>
			internal unsafe ChainingSubtableFormat3(byte* data)
				: base(3)
			{
				int count = BigEndian.ReadUInt16AsInt32(data + 2);
				byte* start = data;
				data += 4;
				this.backtrackCoverages = new OpenTypeTags.CoverageTable[count];
				int lookupCount;
				for (int index = 0; index < count; index++)
				{
					this.backtrackCoverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				// count is reused for each array; every coverage offset, in all three arrays, is
				// relative to start.
				count = BigEndian.ReadUInt16AsInt32(data);
				this.inputCoverages = new OpenTypeTags.CoverageTable[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.inputCoverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookaheadCoverages = new OpenTypeTags.CoverageTable[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookaheadCoverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				lookupCount = BigEndian.ReadUInt16AsInt32(data);
				this.lookupRecords = new LookupRecord[lookupCount];
				data += 2;
				for (int index = 0; index < lookupCount; index++)
				{
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public OpenTypeTags.CoverageTable[] BacktrackCoverages => this.backtrackCoverages;

			public OpenTypeTags.CoverageTable[] Format => this.inputCoverages;

			public OpenTypeTags.CoverageTable[] LookaheadCoverages => this.lookaheadCoverages;

			public LookupRecord[] Lookups => this.lookupRecords;
		}

		public class ChainingRule
		{
			private readonly ushort[] backtrack;

			private readonly ushort[] input;

			private readonly ushort[] lookahead;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Reads four consecutive counted arrays: backtrack ids, input ids whose count includes
			/// the supplied first glyph, lookahead ids, then lookup records.
			/// </summary>
			internal unsafe ChainingRule(byte* data, ushort firstGlyph)
			{
				int count = BigEndian.ReadUInt16AsInt32(data);
				this.backtrack = new ushort[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.backtrack[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.input = new ushort[count];
				data += 2;
				// Only count - 1 input ids are stored. For example, an input count of 2 reads one
				// id after placing firstGlyph.
				this.input[0] = firstGlyph;
				for (int index = 1; index < count; index++)
				{
					this.input[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookahead = new ushort[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookahead[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				// The lookup record count comes right after the last lookahead id; the records are
				// then read through the advancing cursor.
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookupRecords = new LookupRecord[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public ushort[] Backtrack => this.backtrack;

			public ushort[] Input => this.input;

			public ushort[] Lookahead => this.lookahead;

			public LookupRecord[] Lookups => this.lookupRecords;
		}

		public class ChainingClassRule
		{
			private readonly ushort[] backtrack;

			private readonly ushort[] input;

			private readonly ushort[] lookahead;

			private readonly LookupRecord[] lookupRecords;

			/// <summary>
			/// Same layout as ChainingRule, but the values are class numbers, and the first input
			/// entry is the owning set's class index.
			/// </summary>
			internal unsafe ChainingClassRule(byte* data, ushort firstClass)
			{
				int count = BigEndian.ReadUInt16AsInt32(data);
				this.backtrack = new ushort[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.backtrack[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.input = new ushort[count];
				data += 2;
				this.input[0] = firstClass;
				for (int index = 1; index < count; index++)
				{
					this.input[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookahead = new ushort[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookahead[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookupRecords = new LookupRecord[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookupRecords[index] = new LookupRecord(ref data);
				}
			}

			public ushort[] Backtrack => this.backtrack;

			public ushort[] Input => this.input;

			public ushort[] Lookahead => this.lookahead;

			public LookupRecord[] Lookups => this.lookupRecords;
		}

		/// <summary>
		/// Base for type 8 subtables; a bare instance marks an unrecognised format.
		/// </summary>
		public class ReverseChainingSubtable
		{
			private readonly int format;

			internal ReverseChainingSubtable(int format)
			{
				this.format = format;
			}

			public int Format => this.format;
		}

		public class ReverseChainingSubtableFormat1 : ReverseChainingSubtable
		{
			private readonly OpenTypeTags.CoverageTable coverage;

			private readonly OpenTypeTags.CoverageTable[] backtrackCoverages;

			private readonly OpenTypeTags.CoverageTable[] lookaheadCoverages;

			private readonly ushort[] substitutes;

			/// <summary>
			/// Format 1: coverage at +2, then back to back a counted backtrack coverage array from
			/// +4, a counted lookahead array, and a counted substitute glyph array. All coverage
			/// offsets are relative to start.
			/// </summary>
			internal unsafe ReverseChainingSubtableFormat1(byte* data)
				: base(1)
			{
				this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2));
				int count = BigEndian.ReadUInt16AsInt32(data + 4);
				byte* start = data;
				data += 6;
				this.backtrackCoverages = new OpenTypeTags.CoverageTable[count];
				for (int index = 0; index < count; index++)
				{
					this.backtrackCoverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				// count now holds the lookahead count, which follows the last backtrack offset.
				count = BigEndian.ReadUInt16AsInt32(data);
				this.lookaheadCoverages = new OpenTypeTags.CoverageTable[count];
				data += 2;
				for (int index = 0; index < count; index++)
				{
					this.lookaheadCoverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
					data += 2;
				}
				// substitutes[i] pairs with the i-th covered glyph, so this count must equal the
				// coverage size; a mismatch is passed to ErrorThrower with both counts.
				count = BigEndian.ReadUInt16AsInt32(data);
				if (count != this.coverage.Count)
				{
					ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
				}
				data += 2;
				this.substitutes = new ushort[count];
				for (int index = 0; index < count; index++)
				{
					this.substitutes[index] = BigEndian.ReadUInt16BigEndian(data);
					data += 2;
				}
			}

			public OpenTypeTags.CoverageTable Coverage => this.coverage;

			public OpenTypeTags.CoverageTable[] BacktrackCoverages => this.backtrackCoverages;

			public OpenTypeTags.CoverageTable[] LookaheadCoverages => this.lookaheadCoverages;

			public ushort[] Substitutes => this.substitutes;
		}

		/// <summary>
		/// Pairs a sequenceIndex with a lookupIndex, as stored in context and chaining rules.
		/// </summary>
		public struct LookupRecord
		{
			private readonly ushort sequenceIndex;

			private readonly ushort lookupIndex;

			/// <summary>
			/// Takes the cursor by ref and moves it past its four bytes, so successive
			/// constructions read consecutive records without the caller advancing data.
			/// </summary>
			internal unsafe LookupRecord(ref byte* data)
			{
				this.sequenceIndex = BigEndian.ReadUInt16BigEndian(data);
				this.lookupIndex = BigEndian.ReadUInt16BigEndian(data + 2);
				data += 4;
			}

			public int SequenceIndex => this.sequenceIndex;

			public int LookupIndex => this.lookupIndex;
		}
	}
}
