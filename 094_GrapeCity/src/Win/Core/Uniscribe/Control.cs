/*
 * Defines two bit-packed value types whose properties read and write single bits, or a small bit
 * field, of a 16-bit flags word through DatumHelper. Control has an explicit layout: a 16-bit
 * language value at byte 0 and the flags word at byte 2, four bytes in all. State holds one 16-bit
 * word whose low five bits are a level number and whose higher bits are separate flags. The masks
 * must stay distinct, apart from the level field, or properties would overwrite each other.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Core.Uniscribe;

[StructLayout(LayoutKind.Explicit)]
internal struct Control
{
	/// <summary>
	/// Fixed offsets pin the byte layout whatever the order of fields in source.
	/// </summary>
	[FieldOffset(0)]
	private ushort _defaultLanguage;
	[FieldOffset(2)]
	private ushort _flags;

	public ushort DefualtLanguage
	{
		get
		{
			return _defaultLanguage;
		}
		set
		{
			_defaultLanguage = value;
		}
	}

	public bool ContextDigits
	{
		get { return DatumHelper.GetFlag(_flags, ContextDigitsFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, ContextDigitsFlagMask, value); }
	}

	public bool InvertPreBoundDir
	{
		get { return DatumHelper.GetFlag(_flags, InvertPreBoundDirFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, InvertPreBoundDirFlagMask, value); }
	}

	public bool InvertPostBoundDir
	{
		get { return DatumHelper.GetFlag(_flags, InvertPostBoundDirFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, InvertPostBoundDirFlagMask, value); }
	}

	public bool LinkStringBefore
	{
		get { return DatumHelper.GetFlag(_flags, LinkStringBeforeFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, LinkStringBeforeFlagMask, value); }
	}

	public bool LinkStringAfter
	{
		get { return DatumHelper.GetFlag(_flags, LinkStringAfterFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, LinkStringAfterFlagMask, value); }
	}

	public bool NeutralOverride
	{
		get { return DatumHelper.GetFlag(_flags, NeutralOverrideFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, NeutralOverrideFlagMask, value); }
	}

	public bool NumericOverride
	{
		get { return DatumHelper.GetFlag(_flags, NumericOverrideFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, NumericOverrideFlagMask, value); }
	}

	public bool LegacyBidiClass
	{
		get { return DatumHelper.GetFlag(_flags, LegacyBidiClassFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, LegacyBidiClassFlagMask, value); }
	}

	/// <summary>
	/// Each flag takes one bit of the low byte, 0x1 through 0x80; no property here touches the high
	/// byte of _flags.
	/// </summary>
	private const ushort ContextDigitsFlagMask = 0x1;
	private const ushort InvertPreBoundDirFlagMask = 0x2;
	private const ushort InvertPostBoundDirFlagMask = 0x4;
	private const ushort LinkStringBeforeFlagMask = 0x8;
	private const ushort LinkStringAfterFlagMask = 0x10;
	private const ushort NeutralOverrideFlagMask = 0x20;
	private const ushort NumericOverrideFlagMask = 0x40;
	private const ushort LegacyBidiClassFlagMask = 0x80;
}

internal struct State
{
	public ushort BidiLevel
	{
		get
		{
			// Returns only the low five bits, 0 to 31; for _flags 0x25 that is 5, and the 0x20 bit
			// (OverrideDirection) is ignored.
			return (ushort)(_flags & BidiLevelFlagMask);
		}
		set
		{
			// Clears the level bits first, then ORs in the masked value, so the other flags are
			// kept and larger input wraps: setting 33 (0x21) stores 1.
			_flags &= unchecked((ushort)~BidiLevelFlagMask);
			_flags |= (ushort)(value & BidiLevelFlagMask);
		}
	}

	public bool OverrideDirection
	{
		get { return DatumHelper.GetFlag(_flags, OverrideDirectionFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, OverrideDirectionFlagMask, value); }
	}

	public bool InhibitSymSwap
	{
		get { return DatumHelper.GetFlag(_flags, InhibitSymSwapFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, InhibitSymSwapFlagMask, value); }
	}

	public bool CharShape
	{
		get { return DatumHelper.GetFlag(_flags, CharShapeFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, CharShapeFlagMask, value); }
	}

	public bool DigitSubstitute
	{
		get { return DatumHelper.GetFlag(_flags, DigitSubstituteFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, DigitSubstituteFlagMask, value); }
	}

	public bool InhibitLigate
	{
		get { return DatumHelper.GetFlag(_flags, InhibitLigateFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, InhibitLigateFlagMask, value); }
	}

	public bool DisplayZWG
	{
		get { return DatumHelper.GetFlag(_flags, DisplayZWGFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, DisplayZWGFlagMask, value); }
	}

	public bool ArabicNumContext
	{
		get { return DatumHelper.GetFlag(_flags, ArabicNumContextFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, ArabicNumContextFlagMask, value); }
	}

	public bool GcpClusters
	{
		get { return DatumHelper.GetFlag(_flags, GcpClustersFlagMask); }
		set { DatumHelper.SetFlag(ref _flags, GcpClustersFlagMask, value); }
	}

	/// <summary>
	/// The level takes bits 0 to 4; the single-bit flags start at 0x20 just above it and run to
	/// 0x1000, leaving the top three bits unused.
	/// </summary>
	private const ushort BidiLevelFlagMask = 0x1f;
	private const ushort OverrideDirectionFlagMask = 0x20;
	private const ushort InhibitSymSwapFlagMask = 0x40;
	private const ushort CharShapeFlagMask = 0x80;
	private const ushort DigitSubstituteFlagMask = 0x100;
	private const ushort InhibitLigateFlagMask = 0x200;
	private const ushort DisplayZWGFlagMask = 0x400;
	private const ushort ArabicNumContextFlagMask = 0x800;
	private const ushort GcpClustersFlagMask = 0x1000;

	/// <summary>
	/// The whole struct is this one word, so default(State) has level 0 and every flag false.
	/// </summary>
	private ushort _flags;
}
