/*
 * Parses a glyph positioning table in the OpenType GPOS layout from a raw big-endian byte pointer
 * into a tree of managed objects. The constructor follows three header offsets to the script,
 * feature and lookup lists. ReadLookups dispatches each lookup by its type number to a nested
 * lookup class, and type 9 is unwrapped through ExtensionPosLookup into those same classes. Each
 * lookup class picks a subtable class by format word, and the subtables decode coverage, value
 * records, anchors, mark arrays and contextual rules through the shared helpers ReadValueRecord
 * and ReadAnchor. The nested classes read their data in their constructors, so the source bytes
 * must stay readable and unmoved while a table is built.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
/// <summary>
/// Holds the three parsed top-level lists; the public nested types let callers walk lookups and
/// subtables after construction.
/// </summary>
internal class PositioningTable : TableBase
{
	private readonly OpenTypeTags.ScriptRecord[] scripts;

	private readonly OpenTypeTags.FeatureRecord[] features;

	/// <summary>
	/// Indexed in lookup-list order, so the SequenceLookupRecord.LookupListIndex values in
	/// contextual rules point into this array; entries can be null or an ExtensionPosLookup, as
	/// ReadLookups and ReadExtensionLookup explain.
	/// </summary>
	private readonly OpenTypeTags.LookupHeader[] lookups;

	/// <summary>
	/// table must point at the first byte of the table. The 16-bit words at byte offsets 4, 6 and 8
	/// are offsets from that start to the script list, feature list and lookup list, and the first
	/// four bytes are not read here. Example: if the word at table+8 is 0x0120, the lookup list is
	/// parsed at table+288.
	/// </summary>
	internal unsafe PositioningTable(byte* table)
	{
		this.scripts = OpenTypeTags.ReadScripts(table + BigEndian.ReadUInt16AsInt32(table + 2 * sizeof(ushort)));
		this.features = OpenTypeTags.ReadFeatures(table + BigEndian.ReadUInt16AsInt32(table + 3 * sizeof(ushort)));
		this.lookups = PositioningTable.ReadLookups(table + BigEndian.ReadUInt16AsInt32(table + 4 * sizeof(ushort)));
	}

	public OpenTypeTags.ScriptRecord[] Scripts
	{
		get
		{
			return this.scripts;
		}
	}

	public OpenTypeTags.FeatureRecord[] Features
	{
		get
		{
			return this.features;
		}
	}

	public OpenTypeTags.LookupHeader[] Lookups
	{
		get
		{
			return this.lookups;
		}
	}

	/// <summary>
	/// list points at a lookup list: a 16-bit count followed by count 16-bit offsets. Each offset
	/// is measured from the list start, not from the offset's own position, so start stays fixed
	/// while list walks forward. Example: count 2 with offsets 6 and 40 gives lookups at list+6 and
	/// list+40. A count of 0 returns an empty array.
	/// </summary>
	internal static unsafe OpenTypeTags.LookupHeader[] ReadLookups(byte* list)
	{
		int count = BigEndian.ReadUInt16AsInt32(list);
		OpenTypeTags.LookupHeader[] result = new OpenTypeTags.LookupHeader[count];
		byte* start = list;
		list += sizeof(ushort);
		for (int index = 0; index < count; index++)
		{
			byte* lookupData = start + BigEndian.ReadUInt16AsInt32(list);
			OpenTypeTags.LookupHeader lookup = null;
			// The first word of each lookup is its type. Types 1 to 8 map straight to the matching
			// class, and 9 goes through the extension path. Any other value leaves null in that
			// slot, so consumers of Lookups must expect null entries.
			switch (BigEndian.ReadUInt16AsInt32(lookupData))
			{
			case 1:
				lookup = new SinglePosLookup(lookupData);
				break;
			case 2:
				lookup = new PairPosLookup(lookupData);
				break;
			case 3:
				lookup = new CursivePosLookup(lookupData);
				break;
			case 4:
				lookup = new MarkBasePosLookup(lookupData);
				break;
			case 5:
				lookup = new MarkLigaturePosLookup(lookupData);
				break;
			case 6:
				lookup = new MarkMarkPosLookup(lookupData);
				break;
			case 7:
				lookup = new ContextPosLookup(lookupData);
				break;
			case 8:
				lookup = new ChainContextPosLookup(lookupData);
				break;
			case 9:
				lookup = ReadExtensionLookup(lookupData);
				break;
			}
			result[index] = lookup;
			// Moves to the next 2-byte offset only after the lookup is stored, so the result index
			// and the offset position stay in step.
			list += sizeof(ushort);
		}
		return result;
	}

	/// <summary>
	/// Builds the extension wrapper, whose subtables hold the wrapped lookup type and absolute
	/// subtable addresses. A lookup of that wrapped type is then rebuilt from those addresses and
	/// keeps the wrapper's flags and mark filtering set.
	/// </summary>
	private static unsafe OpenTypeTags.LookupHeader ReadExtensionLookup(byte* lookupData)
	{
		ExtensionPosLookup extension = new ExtensionPosLookup(lookupData);
		int lookupType = extension.LookupType;
		OpenTypeTags.LookupHeader lookup = null;
		switch (lookupType)
		{
		case 1:
			lookup = new SinglePosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 2:
			lookup = new PairPosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 3:
			lookup = new CursivePosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 4:
			lookup = new MarkBasePosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 5:
			lookup = new MarkLigaturePosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 6:
			lookup = new MarkMarkPosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 7:
			lookup = new ContextPosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		case 8:
			lookup = new ChainContextPosLookup(extension.SubtableOffsets, extension.Flags, extension.MarkFilteringSet);
			break;
		}
		// The wrapped type can fall outside 1 to 8, including -1 when the extension lookup has no
		// subtables. In that case the wrapper object itself is returned, so an ExtensionPosLookup
		// can appear in Lookups.
		return lookup ?? extension;
	}

	/// <summary>
	/// Reads one value record whose layout comes from the valueFormat bit mask. It moves data past
	/// exactly the words the mask marks as present, so callers can read records back to back. Bits
	/// 1, 2, 4 and 8 select x placement, y placement, x advance and y advance in that order.
	/// Example: mask 0x15 (1+4+16) reads xPlacement and xAdvance, skips one word, and moves data
	/// forward 6 bytes.
	/// </summary>
	private static unsafe PositioningTable.ValueRecord ReadValueRecord(ref byte* data, byte* table, int valueFormat)
	{
		// A zero mask returns null and leaves data untouched. A pair or class record with an empty
		// side therefore stores null for that side, not a zeroed record.
		if (valueFormat == 0)
		{
			return null;
		}
		short xPlacement = 0;
		short yPlacement = 0;
		short xAdvance = 0;
		short yAdvance = 0;
		// Mask bits above 128 are not tested, so they neither read nor advance.
		if ((valueFormat & 1) != 0)
		{
			xPlacement = BigEndian.ReadInt16(data);
			data += sizeof(short);
		}
		if ((valueFormat & 2) != 0)
		{
			yPlacement = BigEndian.ReadInt16(data);
			data += sizeof(short);
		}
		if ((valueFormat & 4) != 0)
		{
			xAdvance = BigEndian.ReadInt16(data);
			data += sizeof(short);
		}
		if ((valueFormat & 8) != 0)
		{
			yAdvance = BigEndian.ReadInt16(data);
			data += sizeof(short);
		}
		// Bits 16 through 128 each mark one more 16-bit word in the record. Each word is skipped
		// unread, only so the pointer lands on the next record.
		if ((valueFormat & 16) != 0)
		{
			data += sizeof(short);
		}
		if ((valueFormat & 32) != 0)
		{
			data += sizeof(short);
		}
		if ((valueFormat & 64) != 0)
		{
			data += sizeof(short);
		}
		if ((valueFormat & 128) != 0)
		{
			data += sizeof(short);
		}
		PositioningTable.ValueRecord record = new PositioningTable.ValueRecord(xPlacement, xAdvance, yPlacement, yAdvance);
		return record;
	}

	/// <summary>
	/// Reads an anchor at data: a format word, then signed x and y. Format 2 adds a fourth word,
	/// the anchor point, and produces an AnchorWithPoint. Any other format yields a plain Anchor,
	/// and words after y are not read.
	/// </summary>
	private static unsafe PositioningTable.Anchor ReadAnchor(byte* data)
	{
		int format = BigEndian.ReadUInt16AsInt32(data);
		short x = BigEndian.ReadInt16(data + sizeof(ushort));
		short y = BigEndian.ReadInt16(data + sizeof(ushort) + sizeof(short));
		int anchorPoint = -1;
		if (format == 2)
		{
			anchorPoint = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort) + sizeof(short) + sizeof(short));
		}
		PositioningTable.Anchor anchor;
		// The anchor point is read as unsigned, so it is never negative once format 2 sets it. The
		// -1 default alone marks the absence of a point.
		if (anchorPoint >= 0)
		{
			anchor = new PositioningTable.AnchorWithPoint(x, y, anchorPoint);
		}
		else
		{
			anchor = new PositioningTable.Anchor(x, y);
		}
		return anchor;
	}

	/// <summary>
	/// Lookup type 1. The byte-pointer constructor passes data and the type number to the
	/// LookupHeader base. The nint[] constructor is used only by ReadExtensionLookup and receives
	/// subtable addresses that are already absolute, so no offset is added to them.
	/// </summary>
	public class SinglePosLookup : OpenTypeTags.LookupHeader
	{
		/// <summary>
		/// Set either by ReadSubtables or by the nint[] constructor, depending on which constructor
		/// built the lookup.
		/// </summary>
		private PositioningTable.SinglePosSubtable[] subtables;

		internal unsafe SinglePosLookup(byte* data) : base(data, 1)
		{
		}

		internal unsafe SinglePosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(1, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.SinglePosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.SinglePosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		/// <summary>
		/// Override of the base hook. offsets points at count 16-bit subtable offsets, each
		/// relative to data, the start of the lookup. The array is sized to count so that its
		/// indices match the offset order.
		/// </summary>
		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.SinglePosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.SinglePosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Formats 1 and 2 get decoded classes. Any other format yields a bare SinglePosSubtable
		/// that records only the format, so the lookup still keeps one entry per offset.
		/// </summary>
		private static unsafe PositioningTable.SinglePosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			switch (format)
			{
			case 1:
				return new PositioningTable.SinglePosFormat1(data);
			case 2:
				return new PositioningTable.SinglePosFormat2(data);
			default:
				return new PositioningTable.SinglePosSubtable(format);
			}
		}

		/// <summary>
		/// Returns the parsed subtables. The new modifier hides a base member named Flags, so code
		/// that holds this object as an OpenTypeTags.LookupHeader reaches the base member instead;
		/// cast to the concrete class to get the subtables. The same holds for the Flags property
		/// of every lookup class below.
		/// </summary>
		public new PositioningTable.SinglePosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 2, built the same way as SinglePosLookup. Subtable format 1 or 2 selects
	/// PairPosFormat1 or PairPosFormat2.
	/// </summary>
	public class PairPosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.PairPosSubtable[] subtables;

		internal unsafe PairPosLookup(byte* data) : base(data, 2)
		{
		}

		internal unsafe PairPosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(2, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.PairPosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.PairPosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.PairPosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.PairPosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Unknown formats become a bare PairPosSubtable that carries only its format number.
		/// </summary>
		private static unsafe PositioningTable.PairPosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			switch (format)
			{
			case 1:
				return new PositioningTable.PairPosFormat1(data);
			case 2:
				return new PositioningTable.PairPosFormat2(data);
			default:
				return new PositioningTable.PairPosSubtable(format);
			}
		}

		public new PositioningTable.PairPosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 3, built the same way as SinglePosLookup; only format 1 is decoded.
	/// </summary>
	public class CursivePosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.CursivePosSubtable[] subtables;

		internal unsafe CursivePosLookup(byte* data) : base(data, 3)
		{
		}

		internal unsafe CursivePosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(3, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.CursivePosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.CursivePosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.CursivePosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.CursivePosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Any format other than 1 keeps a bare CursivePosSubtable holding the format.
		/// </summary>
		private static unsafe PositioningTable.CursivePosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			if (format == 1)
			{
				return new PositioningTable.CursivePosFormat1(data);
			}
			return new PositioningTable.CursivePosSubtable(format);
		}

		public new PositioningTable.CursivePosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 4, built the same way as SinglePosLookup; only format 1 is decoded into
	/// MarkBasePosFormat1.
	/// </summary>
	public class MarkBasePosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.MarkBasePosSubtable[] subtables;

		internal unsafe MarkBasePosLookup(byte* data) : base(data, 4)
		{
		}

		internal unsafe MarkBasePosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(4, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.MarkBasePosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkBasePosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.MarkBasePosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkBasePosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Any format other than 1 keeps a bare MarkBasePosSubtable holding the format.
		/// </summary>
		private static unsafe PositioningTable.MarkBasePosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			if (format == 1)
			{
				return new PositioningTable.MarkBasePosFormat1(data);
			}
			return new PositioningTable.MarkBasePosSubtable(format);
		}

		public new PositioningTable.MarkBasePosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 5, built the same way as SinglePosLookup; only format 1 is decoded into
	/// MarkLigaturePosFormat1.
	/// </summary>
	public class MarkLigaturePosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.MarkLigaturePosSubtable[] subtables;

		internal unsafe MarkLigaturePosLookup(byte* data) : base(data, 5)
		{
		}

		internal unsafe MarkLigaturePosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(5, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.MarkLigaturePosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkLigaturePosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.MarkLigaturePosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkLigaturePosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Any format other than 1 keeps a bare MarkLigaturePosSubtable holding the format.
		/// </summary>
		private static unsafe PositioningTable.MarkLigaturePosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			if (format == 1)
			{
				return new PositioningTable.MarkLigaturePosFormat1(data);
			}
			return new PositioningTable.MarkLigaturePosSubtable(format);
		}

		public new PositioningTable.MarkLigaturePosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 6, built the same way as SinglePosLookup; only format 1 is decoded into
	/// MarkMarkPosFormat1.
	/// </summary>
	public class MarkMarkPosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.MarkMarkPosSubtable[] subtables;

		internal unsafe MarkMarkPosLookup(byte* data) : base(data, 6)
		{
		}

		internal unsafe MarkMarkPosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(6, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.MarkMarkPosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkMarkPosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.MarkMarkPosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.MarkMarkPosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Any format other than 1 keeps a bare MarkMarkPosSubtable holding the format.
		/// </summary>
		private static unsafe PositioningTable.MarkMarkPosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			if (format == 1)
			{
				return new PositioningTable.MarkMarkPosFormat1(data);
			}
			return new PositioningTable.MarkMarkPosSubtable(format);
		}

		public new PositioningTable.MarkMarkPosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 7, built the same way as SinglePosLookup. Formats 1, 2 and 3 select glyph-based,
	/// class-based and coverage-based rule subtables.
	/// </summary>
	public class ContextPosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.ContextPosSubtable[] subtables;

		internal unsafe ContextPosLookup(byte* data) : base(data, 7)
		{
		}

		internal unsafe ContextPosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(7, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.ContextPosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.ContextPosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.ContextPosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.ContextPosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Unknown formats become a bare ContextPosSubtable that carries only its format number.
		/// </summary>
		private static unsafe PositioningTable.ContextPosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			switch (format)
			{
			case 1:
				return new PositioningTable.ContextPosFormat1(data);
			case 2:
				return new PositioningTable.ContextPosFormat2(data);
			case 3:
				return new PositioningTable.ContextPosFormat3(data);
			default:
				return new PositioningTable.ContextPosSubtable(format);
			}
		}

		public new PositioningTable.ContextPosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Lookup type 8, built the same way as SinglePosLookup. Formats 1, 2 and 3 select the glyph,
	/// class and coverage variants of chained rules.
	/// </summary>
	public class ChainContextPosLookup : OpenTypeTags.LookupHeader
	{
		private PositioningTable.ChainContextPosSubtable[] subtables;

		internal unsafe ChainContextPosLookup(byte* data) : base(data, 8)
		{
		}

		internal unsafe ChainContextPosLookup(nint[] subtableOffsets, int flags, ushort markFilteringSet) : base(8, flags, markFilteringSet)
		{
			int count = subtableOffsets.Length;
			this.subtables = new PositioningTable.ChainContextPosSubtable[count];
			int index = 0;
			for (; index < count; index++)
			{
				this.subtables[index] = PositioningTable.ChainContextPosLookup.ReadSubtable((byte*)subtableOffsets[index]);
			}
		}

		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtables = new PositioningTable.ChainContextPosSubtable[count];
			for (int index = 0; index < count; index++)
			{
				this.subtables[index] = PositioningTable.ChainContextPosLookup.ReadSubtable(data + BigEndian.ReadUInt16AsInt32(offsets));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Unknown formats become a bare ChainContextPosSubtable that carries only its format
		/// number.
		/// </summary>
		private static unsafe PositioningTable.ChainContextPosSubtable ReadSubtable(byte* data)
		{
			int format = BigEndian.ReadUInt16AsInt32(data);
			switch (format)
			{
			case 1:
				return new PositioningTable.ChainContextPosFormat1(data);
			case 2:
				return new PositioningTable.ChainContextPosFormat2(data);
			case 3:
				return new PositioningTable.ChainContextPosFormat3(data);
			default:
				return new PositioningTable.ChainContextPosSubtable(format);
			}
		}

		public new PositioningTable.ChainContextPosSubtable[] Flags
		{
			get
			{
				return this.subtables;
			}
		}
	}

	/// <summary>
	/// Type 9 wrapper. It does not decode subtables itself. It records where the wrapped subtables
	/// live and which lookup type they share, so that ReadExtensionLookup can rebuild a real lookup
	/// from them.
	/// </summary>
	private class ExtensionPosLookup : OpenTypeTags.LookupHeader
	{
		/// <summary>
		/// Absolute addresses, not offsets: the nint[] constructors of the lookup classes cast them
		/// straight back to byte pointers.
		/// </summary>
		private nint[] subtableOffsets;

		/// <summary>
		/// Stays -1 until the first subtable is read, and stays -1 for a lookup with no subtables.
		/// </summary>
		private int extensionLookupType = -1;

		internal unsafe ExtensionPosLookup(byte* data) : base(data, 9)
		{
		}

		/// <summary>
		/// Each extension subtable holds a format word, the wrapped lookup type, and a 32-bit
		/// offset measured from the extension subtable itself. Example: an extension subtable at
		/// data+8 whose offset field is 0x00000100 points to a wrapped subtable at data+264.
		/// </summary>
		protected override unsafe void ReadSubtables(byte* data, byte* offsets, int count)
		{
			this.subtableOffsets = new nint[count];
			int index = 0;
			for (; index < count; index++)
			{
				byte* subtable = data + BigEndian.ReadUInt16AsInt32(offsets);
				int format = BigEndian.ReadUInt16AsInt32(subtable);
				// Hands formats other than 1 to ErrorThrower.
				if (format != 1)
				{
					ErrorThrower.ThrowErrorInt06(format);
				}
				int lookupType = BigEndian.ReadUInt16AsInt32(subtable + sizeof(ushort));
				// The first subtable fixes the type. Any later subtable with a different type goes
				// to ErrorThrower, because ReadExtensionLookup builds a single lookup class for
				// all of them.
				if (this.extensionLookupType < 0)
				{
					this.extensionLookupType = lookupType;
				}
				else if (this.extensionLookupType != lookupType)
				{
					ErrorThrower.ThrowErrorInt05(lookupType);
				}
				// Stores a pointer value, so the entry is meaningful only while the font bytes
				// stay at the same address.
				this.subtableOffsets[index] = (nint)(subtable + BigEndian.ReadInt32(subtable + 2 * sizeof(ushort)));
				offsets += sizeof(ushort);
			}
		}

		/// <summary>
		/// Hides the base LookupType with the wrapped type read from the subtables;
		/// ReadExtensionLookup relies on reading it through this class.
		/// </summary>
		internal new int LookupType
		{
			get
			{
				return this.extensionLookupType;
			}
		}

		internal nint[] SubtableOffsets
		{
			get
			{
				return this.subtableOffsets;
			}
		}
	}

	/// <summary>
	/// Base for type 1 subtables. It is created directly only for unrecognised formats, and then
	/// Format is its only data. The base classes of the other lookup types follow the same pattern.
	/// </summary>
	public class SinglePosSubtable
	{
		private readonly int format;

		internal SinglePosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// One value record applied to every covered glyph. The layout is a format word, a coverage
	/// offset, a value format mask, then the record inline from byte 6.
	/// </summary>
	public class SinglePosFormat1 : PositioningTable.SinglePosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.ValueRecord value;

		internal unsafe SinglePosFormat1(byte* data) : base(1)
		{
			// Coverage offsets throughout these subtables are relative to the subtable's own first
			// byte.
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int valueFormat = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			byte* start = data;
			// Skips the three header words so that data sits on the inline value record.
			data += 3 * sizeof(ushort);
			this.value = PositioningTable.ReadValueRecord(ref data, start, valueFormat);
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.ValueRecord Value
		{
			get
			{
				return this.value;
			}
		}
	}

	/// <summary>
	/// One value record per covered glyph, in coverage order, read back to back from byte 8.
	/// Values[i] belongs to the i-th glyph of Coverage.
	/// </summary>
	public class SinglePosFormat2 : PositioningTable.SinglePosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.ValueRecord[] values;

		internal unsafe SinglePosFormat2(byte* data) : base(2)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int valueFormat = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			int valueCount = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			// The record count must equal the coverage size; a mismatch passes both numbers to
			// ErrorThrower.
			if (valueCount != this.coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, valueCount);
			}
			byte* start = data;
			data += 4 * sizeof(ushort);
			this.values = new PositioningTable.ValueRecord[valueCount];
			// Example: mask 4 with three glyphs reads three 2-byte records from bytes 8 to 13.
			// With mask 0 every entry is null.
			for (int index = 0; index < valueCount; index++)
			{
				this.values[index] = PositioningTable.ReadValueRecord(ref data, start, valueFormat);
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.ValueRecord[] Values
		{
			get
			{
				return this.values;
			}
		}
	}

	public class PairPosSubtable
	{
		private readonly int format;

		internal PairPosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// Pair sets indexed by first glyph: PairSets[i] belongs to the i-th covered glyph and lists
	/// second glyphs with their two value records.
	/// </summary>
	public class PairPosFormat1 : PositioningTable.PairPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.GlyphPairValueRecord[][] pairSets;

		internal unsafe PairPosFormat1(byte* data) : base(1)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int valueFormat1 = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			int valueFormat2 = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			int pairSetCount = BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort));
			// There must be one pair set per covered glyph; otherwise both counts go to
			// ErrorThrower.
			if (pairSetCount != this.coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, pairSetCount);
			}
			byte* start = data;
			data += 5 * sizeof(ushort);
			this.pairSets = new PositioningTable.GlyphPairValueRecord[pairSetCount][];
			for (int index = 0; index < pairSetCount; index++)
			{
				// Pair set offsets are relative to the subtable start, which is why start is kept
				// while data walks the offset array.
				this.pairSets[index] = PositioningTable.PairPosFormat1.ReadPairSet(start + BigEndian.ReadUInt16AsInt32(data), start, valueFormat1, valueFormat2);
				data += sizeof(ushort);
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.GlyphPairValueRecord[][] PairSets
		{
			get
			{
				return this.pairSets;
			}
		}

		/// <summary>
		/// Each record holds a second glyph id, then value record 1, then value record 2. Their
		/// sizes depend on the two masks, so records must be read in sequence, not indexed.
		/// Example: masks 4 and 0 make each record 4 bytes, a glyph id plus an x advance, with
		/// Value2 null.
		/// </summary>
		private static unsafe PositioningTable.GlyphPairValueRecord[] ReadPairSet(byte* data, byte* table, int valueFormat1, int valueFormat2)
		{
			int count = BigEndian.ReadUInt16AsInt32(data);
			PositioningTable.GlyphPairValueRecord[] records = new PositioningTable.GlyphPairValueRecord[count];
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				ushort secondGlyph = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
				PositioningTable.ValueRecord value1 = PositioningTable.ReadValueRecord(ref data, table, valueFormat1);
				PositioningTable.ValueRecord value2 = PositioningTable.ReadValueRecord(ref data, table, valueFormat2);
				records[index] = new PositioningTable.GlyphPairValueRecord(value1, value2, secondGlyph);
			}
			return records;
		}
	}

	/// <summary>
	/// Class-based pairs: the first glyph's class under ClassDef1 and the second glyph's class
	/// under ClassDef2 select ClassRecords[class1][class2].
	/// </summary>
	public class PairPosFormat2 : PositioningTable.PairPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly OpenTypeTags.ClassDefTable classDef1;

		private readonly OpenTypeTags.ClassDefTable classDef2;

		private readonly int class1Count;

		private readonly int class2Count;

		private readonly PositioningTable.GlyphPairValues[][] classRecords;

		internal unsafe PairPosFormat2(byte* data) : base(2)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int valueFormat1 = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			int valueFormat2 = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			byte* start = data;
			// Both class definition offsets are relative to the subtable start.
			this.classDef1 = new OpenTypeTags.ClassDefTable(start + BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort)), false);
			this.classDef2 = new OpenTypeTags.ClassDefTable(start + BigEndian.ReadUInt16AsInt32(data + 5 * sizeof(ushort)), false);
			this.class1Count = BigEndian.ReadUInt16AsInt32(data + 6 * sizeof(ushort));
			this.class2Count = BigEndian.ReadUInt16AsInt32(data + 7 * sizeof(ushort));
			this.classRecords = new PositioningTable.GlyphPairValues[this.class1Count][];
			data += 8 * sizeof(ushort);
			// Records are stored row-major, with class2 varying fastest. Example: with class1Count
			// 2 and class2Count 3, six records are read, and ClassRecords[1][2] is the sixth.
			for (int class1 = 0; class1 < this.class1Count; class1++)
			{
				PositioningTable.GlyphPairValues[] row = new PositioningTable.GlyphPairValues[this.class2Count];
				this.classRecords[class1] = row;
				for (int class2 = 0; class2 < this.class2Count; class2++)
				{
					PositioningTable.ValueRecord value1 = PositioningTable.ReadValueRecord(ref data, start, valueFormat1);
					PositioningTable.ValueRecord value2 = PositioningTable.ReadValueRecord(ref data, start, valueFormat2);
					row[class2] = new PositioningTable.GlyphPairValues(value1, value2);
				}
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public OpenTypeTags.ClassDefTable ClassDef1
		{
			get
			{
				return this.classDef1;
			}
		}

		public OpenTypeTags.ClassDefTable ClassDef2
		{
			get
			{
				return this.classDef2;
			}
		}

		public int Class1Count
		{
			get
			{
				return this.class1Count;
			}
		}

		public int Class2Count
		{
			get
			{
				return this.class2Count;
			}
		}

		public PositioningTable.GlyphPairValues[][] ClassRecords
		{
			get
			{
				return this.classRecords;
			}
		}
	}

	/// <summary>
	/// The two value records of a glyph pair, for the first glyph and the second. Either one is
	/// null when its value format is zero.
	/// </summary>
	public class GlyphPairValues
	{
		private readonly PositioningTable.ValueRecord value1;

		private readonly PositioningTable.ValueRecord value2;

		internal GlyphPairValues(PositioningTable.ValueRecord value1, PositioningTable.ValueRecord value2)
		{
			this.value1 = value1;
			this.value2 = value2;
		}

		public PositioningTable.ValueRecord Value1
		{
			get
			{
				return this.value1;
			}
		}

		public PositioningTable.ValueRecord Value2
		{
			get
			{
				return this.value2;
			}
		}
	}

	/// <summary>
	/// Pair set entry that also keeps the second glyph id, read in ReadPairSet before the two
	/// records.
	/// </summary>
	public class GlyphPairValueRecord : PositioningTable.GlyphPairValues
	{
		private readonly ushort secondGlyph;

		internal GlyphPairValueRecord(PositioningTable.ValueRecord value1, PositioningTable.ValueRecord value2, ushort secondGlyph) : base(value1, value2)
		{
			this.secondGlyph = secondGlyph;
		}

		public ushort SecondGlyph
		{
			get
			{
				return this.secondGlyph;
			}
		}
	}

	public class CursivePosSubtable
	{
		private readonly int format;

		internal CursivePosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// Cursive attachment data per covered glyph. EntryAnchors[i] and ExitAnchors[i] both belong to
	/// the i-th glyph of Coverage.
	/// </summary>
	public class CursivePosFormat1 : PositioningTable.CursivePosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.Anchor[] entryAnchors;

		private readonly PositioningTable.Anchor[] exitAnchors;

		internal unsafe CursivePosFormat1(byte* data) : base(1)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int count = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			// One entry/exit record per covered glyph is required; otherwise both counts go to
			// ErrorThrower.
			if (count != this.coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, count);
			}
			this.entryAnchors = new PositioningTable.Anchor[count];
			this.exitAnchors = new PositioningTable.Anchor[count];
			byte* start = data;
			data += 3 * sizeof(ushort);
			// Each record is two offsets from the subtable start, entry first. A zero offset
			// leaves a null anchor, meaning that glyph has no such point.
			for (int index = 0; index < count; index++)
			{
				int offset = BigEndian.ReadUInt16AsInt32(data);
				if (offset != 0)
				{
					this.entryAnchors[index] = PositioningTable.ReadAnchor(start + offset);
				}
				offset = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort));
				if (offset != 0)
				{
					this.exitAnchors[index] = PositioningTable.ReadAnchor(start + offset);
				}
				data += 2 * sizeof(ushort);
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.Anchor[] EntryAnchors
		{
			get
			{
				return this.entryAnchors;
			}
		}

		public PositioningTable.Anchor[] ExitAnchors
		{
			get
			{
				return this.exitAnchors;
			}
		}
	}

	public class MarkBasePosSubtable
	{
		private readonly int format;

		internal MarkBasePosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// The layout is a format word, the coverage read into baseCoverage, the coverage read into
	/// markCoverage, the class count, then the offsets of the mark array and of the anchor row
	/// array. BaseArray[i][c] is the anchor in row i for mark class c.
	/// </summary>
	public class MarkBasePosFormat1 : PositioningTable.MarkBasePosSubtable
	{
		private readonly OpenTypeTags.CoverageTable baseCoverage;

		private readonly OpenTypeTags.CoverageTable markCoverage;

		private readonly int classCount;

		private readonly PositioningTable.MarkArray markArray;

		private readonly PositioningTable.Anchor[][] baseArray;

		internal unsafe MarkBasePosFormat1(byte* data) : base(1)
		{
			this.baseCoverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			this.markCoverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort)));
			this.classCount = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			this.markArray = new PositioningTable.MarkArray(data + BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort)));
			// The mark array must have one record per glyph of the coverage stored in
			// baseCoverage; otherwise both counts go to ErrorThrower.
			if (this.markArray.MarkClasses.Length != this.baseCoverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.baseCoverage.Count, this.markArray.MarkClasses.Length);
			}
			// Moves data to the anchor row array. Its anchor offsets are relative to that array's
			// start, held in start.
			data += BigEndian.ReadUInt16AsInt32(data + 5 * sizeof(ushort));
			int count = BigEndian.ReadUInt16AsInt32(data);
			if (count != this.markCoverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.markCoverage.Count, count);
			}
			// The row count must match the glyph count of the coverage stored in markCoverage.
			this.baseArray = new PositioningTable.Anchor[count][];
			byte* start = data;
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				PositioningTable.Anchor[] anchors = new PositioningTable.Anchor[this.classCount];
				this.baseArray[index] = anchors;
				// Each row holds classCount offsets, one per mark class, and a zero offset leaves
				// a null anchor. Example: classCount 2 with 3 rows reads 6 offsets after the count
				// word.
				for (int markClass = 0; markClass < this.classCount; markClass++)
				{
					int offset = BigEndian.ReadUInt16AsInt32(data);
					if (offset != 0)
					{
						anchors[markClass] = PositioningTable.ReadAnchor(start + offset);
					}
					data += sizeof(ushort);
				}
			}
		}

		public OpenTypeTags.CoverageTable BaseCoverage
		{
			get
			{
				return this.baseCoverage;
			}
		}

		public OpenTypeTags.CoverageTable MarkCoverage
		{
			get
			{
				return this.markCoverage;
			}
		}

		public int ClassCount
		{
			get
			{
				return this.classCount;
			}
		}

		public PositioningTable.MarkArray MarkArray
		{
			get
			{
				return this.markArray;
			}
		}

		public PositioningTable.Anchor[][] BaseArray
		{
			get
			{
				return this.baseArray;
			}
		}
	}

	public class MarkLigaturePosSubtable
	{
		private readonly int format;

		internal MarkLigaturePosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// Same header layout as MarkBasePosFormat1, but each entry of the second array is a
	/// LigatureAttach with per-component anchor rows, not a single row of anchors.
	/// </summary>
	public class MarkLigaturePosFormat1 : PositioningTable.MarkLigaturePosSubtable
	{
		private readonly OpenTypeTags.CoverageTable ligatureCoverage;

		private readonly OpenTypeTags.CoverageTable markCoverage;

		private readonly int classCount;

		private readonly PositioningTable.MarkArray markArray;

		private readonly PositioningTable.LigatureAttach[] ligatureArray;

		internal unsafe MarkLigaturePosFormat1(byte* data) : base(1)
		{
			this.ligatureCoverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			this.markCoverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort)));
			this.classCount = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			this.markArray = new PositioningTable.MarkArray(data + BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort)));
			// The mark array length is checked against the coverage stored in ligatureCoverage,
			// and a mismatch goes to ErrorThrower.
			if (this.markArray.MarkClasses.Length != this.ligatureCoverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.ligatureCoverage.Count, this.markArray.MarkClasses.Length);
			}
			// Moves data to the array of attach offsets. Each of its offsets is relative to that
			// array's start.
			data += BigEndian.ReadUInt16AsInt32(data + 5 * sizeof(ushort));
			int count = BigEndian.ReadUInt16AsInt32(data);
			if (count != this.markCoverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.markCoverage.Count, count);
			}
			this.ligatureArray = new PositioningTable.LigatureAttach[count];
			byte* start = data;
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				// Passes classCount so each LigatureAttach knows how many offsets each of its
				// component rows holds.
				this.ligatureArray[index] = new PositioningTable.LigatureAttach(start + BigEndian.ReadUInt16AsInt32(data), this.classCount);
				data += sizeof(ushort);
			}
		}

		public OpenTypeTags.CoverageTable LigatureCoverage
		{
			get
			{
				return this.ligatureCoverage;
			}
		}

		public OpenTypeTags.CoverageTable MarkCoverage
		{
			get
			{
				return this.markCoverage;
			}
		}

		public int ClassCount
		{
			get
			{
				return this.classCount;
			}
		}

		public PositioningTable.MarkArray MarkArray
		{
			get
			{
				return this.markArray;
			}
		}

		public PositioningTable.LigatureAttach[] LigatureArray
		{
			get
			{
				return this.ligatureArray;
			}
		}
	}

	/// <summary>
	/// ComponentAnchors[k][c] is the anchor for component k and mark class c. The anchor offsets
	/// are relative to the start of this attach table.
	/// </summary>
	public class LigatureAttach
	{
		private readonly PositioningTable.Anchor[][] componentAnchors;

		private readonly int componentCount;

		internal unsafe LigatureAttach(byte* data, int classCount)
		{
			this.componentCount = BigEndian.ReadUInt16AsInt32(data);
			this.componentAnchors = new PositioningTable.Anchor[this.componentCount][];
			byte* start = data;
			data += sizeof(ushort);
			// Example: 2 components with classCount 3 read 6 offsets after the count word, and a
			// zero offset leaves a null anchor.
			for (int component = 0; component < this.componentCount; component++)
			{
				PositioningTable.Anchor[] anchors = new PositioningTable.Anchor[classCount];
				this.componentAnchors[component] = anchors;
				for (int markClass = 0; markClass < classCount; markClass++)
				{
					int offset = BigEndian.ReadUInt16AsInt32(data);
					if (offset != 0)
					{
						anchors[markClass] = PositioningTable.ReadAnchor(start + offset);
					}
					data += sizeof(ushort);
				}
			}
		}

		public int ComponentCount
		{
			get
			{
				return this.componentCount;
			}
		}

		public PositioningTable.Anchor[][] ComponentAnchors
		{
			get
			{
				return this.componentAnchors;
			}
		}
	}

	public class MarkMarkPosSubtable
	{
		private readonly int format;

		internal MarkMarkPosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// The layout matches MarkBasePosFormat1. The first coverage pairs with Mark1Array, and the
	/// second pairs with the Mark2Array anchor rows, each row holding one anchor per mark class.
	/// </summary>
	public class MarkMarkPosFormat1 : PositioningTable.MarkMarkPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable mark1Coverage;

		private readonly OpenTypeTags.CoverageTable mark2Coverage;

		private readonly int classCount;

		private readonly PositioningTable.MarkArray mark1Array;

		private readonly PositioningTable.Anchor[][] mark2Array;

		internal unsafe MarkMarkPosFormat1(byte* data) : base(1)
		{
			this.mark1Coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			this.mark2Coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort)));
			this.classCount = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			this.mark1Array = new PositioningTable.MarkArray(data + BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort)));
			// Mark1Array must have one record per glyph of Mark1Coverage; otherwise both counts go
			// to ErrorThrower.
			if (this.mark1Array.MarkClasses.Length != this.mark1Coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.mark1Coverage.Count, this.mark1Array.MarkClasses.Length);
			}
			data += BigEndian.ReadUInt16AsInt32(data + 5 * sizeof(ushort));
			int count = BigEndian.ReadUInt16AsInt32(data);
			if (count != this.mark2Coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.mark2Coverage.Count, count);
			}
			this.mark2Array = new PositioningTable.Anchor[count][];
			byte* start = data;
			data += sizeof(ushort);
			// Offsets in the rows are relative to the anchor row array's start, and a zero offset
			// leaves a null anchor.
			for (int index = 0; index < count; index++)
			{
				PositioningTable.Anchor[] anchors = new PositioningTable.Anchor[this.classCount];
				this.mark2Array[index] = anchors;
				for (int markClass = 0; markClass < this.classCount; markClass++)
				{
					int offset = BigEndian.ReadUInt16AsInt32(data);
					if (offset != 0)
					{
						anchors[markClass] = PositioningTable.ReadAnchor(start + offset);
					}
					data += sizeof(ushort);
				}
			}
		}

		public OpenTypeTags.CoverageTable Mark1Coverage
		{
			get
			{
				return this.mark1Coverage;
			}
		}

		public OpenTypeTags.CoverageTable Mark2Coverage
		{
			get
			{
				return this.mark2Coverage;
			}
		}

		public int ClassCount
		{
			get
			{
				return this.classCount;
			}
		}

		public PositioningTable.MarkArray Mark1Array
		{
			get
			{
				return this.mark1Array;
			}
		}

		public PositioningTable.Anchor[][] Mark2Array
		{
			get
			{
				return this.mark2Array;
			}
		}
	}

	public class ContextPosSubtable
	{
		private readonly int format;

		internal ContextPosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// Glyph-sequence rules grouped by covered glyph: RuleSets[i] holds the rules whose first glyph
	/// is Coverage.Glyphs[i].
	/// </summary>
	public class ContextPosFormat1 : PositioningTable.ContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.SequenceContextRule[][] ruleSets;

		internal unsafe ContextPosFormat1(byte* data) : base(1)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int ruleSetCount = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			// There must be one rule set per covered glyph; otherwise both counts go to
			// ErrorThrower.
			if (ruleSetCount != this.coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, ruleSetCount);
			}
			this.ruleSets = new PositioningTable.SequenceContextRule[ruleSetCount][];
			byte* start = data;
			data += 3 * sizeof(ushort);
			for (int index = 0; index < ruleSetCount; index++)
			{
				byte* ruleSet = start + BigEndian.ReadUInt16AsInt32(data);
				data += sizeof(ushort);
				int ruleCount = BigEndian.ReadUInt16AsInt32(ruleSet);
				PositioningTable.SequenceContextRule[] rules = new PositioningTable.SequenceContextRule[ruleCount];
				this.ruleSets[index] = rules;
				for (int rule = 0; rule < ruleCount; rule++)
				{
					// Rule offsets follow the set's count word, so the offset of rule r is read at
					// byte 2 + 2r of the set and is relative to the set. Example: rule 1 reads its
					// offset at byte 4.
					byte* ruleData = ruleSet + BigEndian.ReadUInt16AsInt32(ruleSet, (rule << 1) + sizeof(ushort));
					// The rule data leaves out its first glyph, so the covered glyph is passed in
					// and becomes InputSequence[0].
					rules[rule] = new PositioningTable.SequenceContextRule(ruleData, this.coverage.Glyphs[index]);
				}
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.SequenceContextRule[][] RuleSets
		{
			get
			{
				return this.ruleSets;
			}
		}
	}

	/// <summary>
	/// Class-based rules: ClassSets[c] holds the rules whose first glyph falls in class c of
	/// ClassDef. Here the set count is not checked against the coverage size.
	/// </summary>
	public class ContextPosFormat2 : PositioningTable.ContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.ClassContextRule[][] classSets;

		private readonly OpenTypeTags.ClassDefTable classDef;

		internal unsafe ContextPosFormat2(byte* data) : base(2)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			this.classDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort)), false);
			int classSetCount = BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort));
			this.classSets = new PositioningTable.ClassContextRule[classSetCount][];
			byte* start = data;
			data += 4 * sizeof(ushort);
			for (int classIndex = 0; classIndex < classSetCount; classIndex++)
			{
				int offset = BigEndian.ReadUInt16AsInt32(data);
				data += sizeof(ushort);
				// A zero offset leaves ClassSets[c] null, so callers must check for null before
				// iterating a class set.
				if (offset != 0)
				{
					byte* classSet = start + offset;
					int ruleCount = BigEndian.ReadUInt16AsInt32(classSet);
					PositioningTable.ClassContextRule[] rules = new PositioningTable.ClassContextRule[ruleCount];
					this.classSets[classIndex] = rules;
					for (int rule = 0; rule < ruleCount; rule++)
					{
						byte* ruleData = classSet + BigEndian.ReadUInt16AsInt32(classSet, (rule << 1) + sizeof(ushort));
						// The class set's index is passed in as the rule's first class, because
						// the rule data leaves it out.
						rules[rule] = new PositioningTable.ClassContextRule(ruleData, (ushort)classIndex);
					}
				}
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.ClassContextRule[][] ClassSets
		{
			get
			{
				return this.classSets;
			}
		}

		public OpenTypeTags.ClassDefTable ClassDef
		{
			get
			{
				return this.classDef;
			}
		}
	}

	/// <summary>
	/// A single rule given as one coverage per input position, followed by its lookup records.
	/// </summary>
	public class ContextPosFormat3 : PositioningTable.ContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable[] coverages;

		private readonly PositioningTable.SequenceLookupRecord[] lookupRecords;

		internal unsafe ContextPosFormat3(byte* data) : base(3)
		{
			int glyphCount = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort));
			int recordCount = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			this.coverages = new OpenTypeTags.CoverageTable[glyphCount];
			this.lookupRecords = new PositioningTable.SequenceLookupRecord[recordCount];
			byte* start = data;
			data += 3 * sizeof(ushort);
			// The glyphCount coverage offsets come first and are relative to the subtable start.
			// The lookup records follow them directly.
			for (int index = 0; index < glyphCount; index++)
			{
				this.coverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
				data += sizeof(ushort);
			}
			for (int record = 0; record < recordCount; record++)
			{
				this.lookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public OpenTypeTags.CoverageTable[] Coverages
		{
			get
			{
				return this.coverages;
			}
		}

		/// <summary>
		/// Returns the lookup records. The new modifier hides the base int Format, so reading
		/// Format through a ContextPosSubtable reference gives 3 instead.
		/// </summary>
		public new PositioningTable.SequenceLookupRecord[] Format
		{
			get
			{
				return this.lookupRecords;
			}
		}
	}

	/// <summary>
	/// The layout is a glyph count, a record count, then glyphCount - 1 glyph ids, then the
	/// records. Example: glyph count 3 reads two ids after the counts, so the records start at byte
	/// 8.
	/// </summary>
	public class SequenceContextRule
	{
		private readonly ushort[] inputSequence;

		private readonly PositioningTable.SequenceLookupRecord[] lookupRecords;

		internal unsafe SequenceContextRule(byte* data, ushort firstGlyph)
		{
			int glyphCount = BigEndian.ReadUInt16AsInt32(data);
			int recordCount = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort));
			this.inputSequence = new ushort[glyphCount];
			this.lookupRecords = new PositioningTable.SequenceLookupRecord[recordCount];
			data += 2 * sizeof(ushort);
			// The supplied first glyph fills slot 0, because the data holds only the glyphs after
			// it.
			this.inputSequence[0] = firstGlyph;
			for (int index = 1; index < glyphCount; index++)
			{
				this.inputSequence[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			for (int record = 0; record < recordCount; record++)
			{
				this.lookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public ushort[] InputSequence
		{
			get
			{
				return this.inputSequence;
			}
		}

		public PositioningTable.SequenceLookupRecord[] LookupRecords
		{
			get
			{
				return this.lookupRecords;
			}
		}
	}

	/// <summary>
	/// Same layout as SequenceContextRule, but the sequence holds class numbers, not glyph ids.
	/// </summary>
	public class ClassContextRule
	{
		private readonly ushort[] classes;

		private readonly PositioningTable.SequenceLookupRecord[] lookupRecords;

		internal unsafe ClassContextRule(byte* data, ushort firstClass)
		{
			int glyphCount = BigEndian.ReadUInt16AsInt32(data);
			int recordCount = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort));
			this.classes = new ushort[glyphCount];
			this.lookupRecords = new PositioningTable.SequenceLookupRecord[recordCount];
			data += 2 * sizeof(ushort);
			// Slot 0 takes the class set index, because the data starts at the second class.
			this.classes[0] = firstClass;
			for (int index = 1; index < glyphCount; index++)
			{
				this.classes[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			for (int record = 0; record < recordCount; record++)
			{
				this.lookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public ushort[] Classes
		{
			get
			{
				return this.classes;
			}
		}

		public PositioningTable.SequenceLookupRecord[] LookupRecords
		{
			get
			{
				return this.lookupRecords;
			}
		}
	}

	public class ChainContextPosSubtable
	{
		private readonly int format;

		internal ChainContextPosSubtable(int format)
		{
			this.format = format;
		}

		public int Format
		{
			get
			{
				return this.format;
			}
		}
	}

	/// <summary>
	/// Like ContextPosFormat1 but with chained rules. RuleSets[i] belongs to Coverage.Glyphs[i],
	/// and the rule set count must equal the coverage size.
	/// </summary>
	public class ChainContextPosFormat1 : PositioningTable.ChainContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.ChainPosRule[][] ruleSets;

		internal unsafe ChainContextPosFormat1(byte* data) : base(1)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			int ruleSetCount = BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort));
			if (ruleSetCount != this.coverage.Count)
			{
				ErrorThrower.ThrowErrorIntPair03(this.coverage.Count, ruleSetCount);
			}
			this.ruleSets = new PositioningTable.ChainPosRule[ruleSetCount][];
			byte* start = data;
			data += 3 * sizeof(ushort);
			for (int index = 0; index < ruleSetCount; index++)
			{
				byte* ruleSet = start + BigEndian.ReadUInt16AsInt32(data);
				data += sizeof(ushort);
				int ruleCount = BigEndian.ReadUInt16AsInt32(ruleSet);
				PositioningTable.ChainPosRule[] rules = new PositioningTable.ChainPosRule[ruleCount];
				this.ruleSets[index] = rules;
				for (int rule = 0; rule < ruleCount; rule++)
				{
					// Rule r's offset sits at byte 2 + 2r of its rule set and is relative to that
					// set.
					byte* ruleData = ruleSet + BigEndian.ReadUInt16AsInt32(ruleSet, (rule << 1) + sizeof(ushort));
					rules[rule] = new PositioningTable.ChainPosRule(ruleData, this.coverage.Glyphs[index]);
				}
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.ChainPosRule[][] RuleSets
		{
			get
			{
				return this.ruleSets;
			}
		}
	}

	/// <summary>
	/// Class-based chained rules. Backtrack, input and lookahead glyphs are classified by three
	/// separate class definitions, and ClassSets is indexed by the class of the first input glyph.
	/// </summary>
	public class ChainContextPosFormat2 : PositioningTable.ChainContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable coverage;

		private readonly PositioningTable.ChainClassRule[][] classSets;

		private readonly OpenTypeTags.ClassDefTable backtrackClassDef;

		private readonly OpenTypeTags.ClassDefTable inputClassDef;

		private readonly OpenTypeTags.ClassDefTable lookaheadClassDef;

		internal unsafe ChainContextPosFormat2(byte* data) : base(2)
		{
			this.coverage = new OpenTypeTags.CoverageTable(data + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
			// The three class definition offsets are in the header order backtrack, input,
			// lookahead, all relative to the subtable start.
			this.backtrackClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 2 * sizeof(ushort)), false);
			this.inputClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 3 * sizeof(ushort)), false);
			this.lookaheadClassDef = new OpenTypeTags.ClassDefTable(data + BigEndian.ReadUInt16AsInt32(data + 4 * sizeof(ushort)), false);
			int classSetCount = BigEndian.ReadUInt16AsInt32(data + 5 * sizeof(ushort));
			this.classSets = new PositioningTable.ChainClassRule[classSetCount][];
			byte* start = data;
			data += 6 * sizeof(ushort);
			for (int classIndex = 0; classIndex < classSetCount; classIndex++)
			{
				int offset = BigEndian.ReadUInt16AsInt32(data);
				data += sizeof(ushort);
				// A zero offset leaves that class set null. A non-null set's rules get the set
				// index as their first input class.
				if (offset != 0)
				{
					byte* classSet = start + offset;
					int ruleCount = BigEndian.ReadUInt16AsInt32(classSet);
					PositioningTable.ChainClassRule[] rules = new PositioningTable.ChainClassRule[ruleCount];
					this.classSets[classIndex] = rules;
					for (int rule = 0; rule < ruleCount; rule++)
					{
						byte* ruleData = classSet + BigEndian.ReadUInt16AsInt32(classSet, (rule << 1) + sizeof(ushort));
						rules[rule] = new PositioningTable.ChainClassRule(ruleData, (ushort)classIndex);
					}
				}
			}
		}

		public OpenTypeTags.CoverageTable Coverage
		{
			get
			{
				return this.coverage;
			}
		}

		public PositioningTable.ChainClassRule[][] ClassSets
		{
			get
			{
				return this.classSets;
			}
		}

		public OpenTypeTags.ClassDefTable BacktrackClassDef
		{
			get
			{
				return this.backtrackClassDef;
			}
		}

		public OpenTypeTags.ClassDefTable InputClassDef
		{
			get
			{
				return this.inputClassDef;
			}
		}

		public OpenTypeTags.ClassDefTable LookaheadClassDef
		{
			get
			{
				return this.lookaheadClassDef;
			}
		}
	}

	/// <summary>
	/// The three coverage lists are each preceded by their own count, so they must be read in the
	/// order backtrack, input, lookahead, then the records. All coverage offsets are relative to
	/// the subtable start. Example: counts 1, 2, 0 put the record count at byte 14 and the first
	/// record at byte 16.
	/// </summary>
	public class ChainContextPosFormat3 : PositioningTable.ChainContextPosSubtable
	{
		private readonly OpenTypeTags.CoverageTable[] backtrackCoverages;

		private readonly OpenTypeTags.CoverageTable[] inputCoverages;

		private readonly OpenTypeTags.CoverageTable[] lookaheadCoverages;

		private readonly PositioningTable.SequenceLookupRecord[] sequenceLookupRecords;

		internal unsafe ChainContextPosFormat3(byte* data) : base(3)
		{
			int count = BigEndian.ReadUInt16AsInt32(data + sizeof(ushort));
			byte* start = data;
			data += 2 * sizeof(ushort);
			OpenTypeTags.CoverageTable[] coverages = new OpenTypeTags.CoverageTable[count];
			this.backtrackCoverages = coverages;
			for (int index = 0; index < count; index++)
			{
				coverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
				data += sizeof(ushort);
			}
			// The input count sits right after the last backtrack offset, so it can only be found
			// after the backtrack loop has advanced data.
			count = BigEndian.ReadUInt16AsInt32(data);
			coverages = new OpenTypeTags.CoverageTable[count];
			this.inputCoverages = coverages;
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				coverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			coverages = new OpenTypeTags.CoverageTable[count];
			this.lookaheadCoverages = coverages;
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				coverages[index] = new OpenTypeTags.CoverageTable(start + BigEndian.ReadUInt16AsInt32(data));
				data += sizeof(ushort);
			}
			int recordCount = BigEndian.ReadUInt16AsInt32(data);
			this.sequenceLookupRecords = new PositioningTable.SequenceLookupRecord[recordCount];
			data += sizeof(ushort);
			for (int record = 0; record < recordCount; record++)
			{
				this.sequenceLookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public OpenTypeTags.CoverageTable[] BacktrackCoverages
		{
			get
			{
				return this.backtrackCoverages;
			}
		}

		/// <summary>
		/// Returns the input coverages. The new modifier hides the base int Format, so reading
		/// Format through a ChainContextPosSubtable reference gives 3.
		/// </summary>
		public new OpenTypeTags.CoverageTable[] Format
		{
			get
			{
				return this.inputCoverages;
			}
		}

		public OpenTypeTags.CoverageTable[] LookaheadCoverages
		{
			get
			{
				return this.lookaheadCoverages;
			}
		}

		public PositioningTable.SequenceLookupRecord[] SequenceLookupRecords
		{
			get
			{
				return this.sequenceLookupRecords;
			}
		}
	}

	/// <summary>
	/// Four length-prefixed lists read in order: backtrack glyphs, input glyphs, lookahead glyphs,
	/// lookup records. Each count is found only after the previous list has been consumed.
	/// </summary>
	public class ChainPosRule
	{
		private readonly ushort[] backtrackSequence;

		private readonly ushort[] inputSequence;

		private readonly ushort[] lookaheadSequence;

		private readonly PositioningTable.SequenceLookupRecord[] lookupRecords;

		internal unsafe ChainPosRule(byte* data, ushort firstGlyph)
		{
			int count = BigEndian.ReadUInt16AsInt32(data);
			this.backtrackSequence = new ushort[count];
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				this.backtrackSequence[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.inputSequence = new ushort[count];
			data += sizeof(ushort);
			// The input count includes the supplied first glyph, so only count - 1 ids follow.
			// Example: an input count of 2 reads one id before the lookahead count.
			this.inputSequence[0] = firstGlyph;
			for (int index = 1; index < count; index++)
			{
				this.inputSequence[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.lookaheadSequence = new ushort[count];
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				this.lookaheadSequence[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.lookupRecords = new PositioningTable.SequenceLookupRecord[count];
			data += sizeof(ushort);
			for (int record = 0; record < count; record++)
			{
				this.lookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public ushort[] BacktrackSequence
		{
			get
			{
				return this.backtrackSequence;
			}
		}

		public ushort[] InputSequence
		{
			get
			{
				return this.inputSequence;
			}
		}

		public ushort[] LookaheadSequence
		{
			get
			{
				return this.lookaheadSequence;
			}
		}

		public PositioningTable.SequenceLookupRecord[] LookupRecords
		{
			get
			{
				return this.lookupRecords;
			}
		}
	}

	/// <summary>
	/// Same layout as ChainPosRule, but all three sequences hold class numbers from the matching
	/// class definitions of ChainContextPosFormat2.
	/// </summary>
	public class ChainClassRule
	{
		private readonly ushort[] backtrackClasses;

		private readonly ushort[] inputClasses;

		private readonly ushort[] lookaheadClasses;

		private readonly PositioningTable.SequenceLookupRecord[] lookupRecords;

		internal unsafe ChainClassRule(byte* data, ushort firstClass)
		{
			int count = BigEndian.ReadUInt16AsInt32(data);
			this.backtrackClasses = new ushort[count];
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				this.backtrackClasses[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.inputClasses = new ushort[count];
			data += sizeof(ushort);
			// Slot 0 takes the class set index from the caller, and the data supplies only the
			// remaining input classes.
			this.inputClasses[0] = firstClass;
			for (int index = 1; index < count; index++)
			{
				this.inputClasses[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.lookaheadClasses = new ushort[count];
			data += sizeof(ushort);
			for (int index = 0; index < count; index++)
			{
				this.lookaheadClasses[index] = BigEndian.ReadUInt16BigEndian(data);
				data += sizeof(ushort);
			}
			count = BigEndian.ReadUInt16AsInt32(data);
			this.lookupRecords = new PositioningTable.SequenceLookupRecord[count];
			data += sizeof(ushort);
			for (int record = 0; record < count; record++)
			{
				this.lookupRecords[record] = new PositioningTable.SequenceLookupRecord(ref data);
			}
		}

		public ushort[] BacktrackClasses
		{
			get
			{
				return this.backtrackClasses;
			}
		}

		public ushort[] InputClasses
		{
			get
			{
				return this.inputClasses;
			}
		}

		public ushort[] LookaheadClasses
		{
			get
			{
				return this.lookaheadClasses;
			}
		}

		public PositioningTable.SequenceLookupRecord[] LookupRecords
		{
			get
			{
				return this.lookupRecords;
			}
		}
	}

	/// <summary>
	/// A 4-byte record: a position in the matched input sequence and an index into the lookup list.
	/// </summary>
	public struct SequenceLookupRecord
	{
		private readonly ushort sequenceIndex;

		private readonly ushort lookupListIndex;

		internal unsafe SequenceLookupRecord(ref byte* data)
		{
			this.sequenceIndex = BigEndian.ReadUInt16BigEndian(data);
			this.lookupListIndex = BigEndian.ReadUInt16BigEndian(data + sizeof(ushort));
			// Advances the caller's pointer by 4 through the ref parameter, so consecutive records
			// can be read in a loop without computing offsets.
			data = data + 2 * sizeof(ushort);
		}

		/// <summary>
		/// Both values are widened from ushort to int, so they never come out negative.
		/// </summary>
		public int SequenceIndex
		{
			get
			{
				return this.sequenceIndex;
			}
		}

		public int LookupListIndex
		{
			get
			{
				return this.lookupListIndex;
			}
		}
	}

	/// <summary>
	/// Public mutable offsets in font design units. A component left out of the value format stays
	/// 0.
	/// </summary>
	public class ValueRecord
	{
		public short XPlacement;

		public short YPlacement;

		public short XAdvance;

		public short YAdvance;

		internal ValueRecord(short xPlacement, short yPlacement, short xAdvance, short yAdvance)
		{
			this.XPlacement = xPlacement;
			this.YPlacement = yPlacement;
			this.XAdvance = xAdvance;
			this.YAdvance = yAdvance;
		}
	}

	/// <summary>
	/// Coordinates are stored as the signed 16-bit values read from the font and exposed widened to
	/// int.
	/// </summary>
	public class Anchor
	{
		private readonly short x;

		private readonly short y;

		internal Anchor(short x, short y)
		{
			this.x = x;
			this.y = y;
		}

		public int X
		{
			get
			{
				return this.x;
			}
		}

		public int Y
		{
			get
			{
				return this.y;
			}
		}

		/// <summary>
		/// -1 means the anchor carries no point index. ReadAnchor uses AnchorWithPoint whenever a
		/// point was read.
		/// </summary>
		public virtual int AnchorPoint
		{
			get
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// Produced only by ReadAnchor for format 2 anchors; the anchor point is a non-negative 16-bit
	/// value.
	/// </summary>
	public class AnchorWithPoint : PositioningTable.Anchor
	{
		private readonly int anchorPoint;

		internal AnchorWithPoint(short x, short y, int anchorPoint) : base(x, y)
		{
			this.anchorPoint = anchorPoint;
		}

		public override int AnchorPoint
		{
			get
			{
				return this.anchorPoint;
			}
		}
	}

	/// <summary>
	/// An array of count records, each a class word and an anchor offset relative to the mark array
	/// start. Record i sits at bytes 2 + 4i to 5 + 4i. The owning subtable compares count with the
	/// glyph count of one of its coverage tables.
	/// </summary>
	public class MarkArray
	{
		private readonly ushort[] markClasses;

		private readonly PositioningTable.Anchor[] markAnchors;

		internal unsafe MarkArray(byte* data)
		{
			int count = BigEndian.ReadUInt16AsInt32(data);
			this.markClasses = new ushort[count];
			this.markAnchors = new PositioningTable.Anchor[count];
			byte* start = data;
			data += sizeof(ushort);
			// MarkClasses[i] and MarkAnchors[i] are filled from the same record, so the two arrays
			// always share an index and a length.
			for (int index = 0; index < count; index++)
			{
				this.markClasses[index] = BigEndian.ReadUInt16BigEndian(data);
				this.markAnchors[index] = PositioningTable.ReadAnchor(start + BigEndian.ReadUInt16AsInt32(data + sizeof(ushort)));
				data += 2 * sizeof(ushort);
			}
		}

		public ushort[] MarkClasses
		{
			get
			{
				return this.markClasses;
			}
		}

		public PositioningTable.Anchor[] MarkAnchors
		{
			get
			{
				return this.markAnchors;
			}
		}
	}
}
}
