/*
 * Managed mirrors of the native Uniscribe records for itemized runs, script analysis, visual and
 * logical character attributes, script properties, font properties and tab definitions, laid out
 * so they can be marshalled to and from the Usp calls. Most of them are packed bit sets: each
 * struct keeps one integer, and its properties read or write a single bit or a bit field through
 * DatumHelper, masking so that each setter touches only its own bits. Tab differs because it owns
 * unmanaged memory, an array of tab stops from AllocHGlobal, which its owner must release through
 * Dispose or by assigning null.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Core.Uniscribe
{
    // SCRIPT_ITEM
    [StructLayout(LayoutKind.Explicit)]
    internal struct Item
    {
        /// <summary>
        /// Explicit offsets fix the layout: a 4-byte character position, then the analysis record
        /// at offset 4, so the struct can be read straight out of the buffer that Script.Itemize
        /// fills.
        /// </summary>
        [FieldOffset(0)]
        int _charPos;
        [FieldOffset(4)]
        Analysis _analysis;

        public int CharacterPosition
        {
            get { return this._charPos; }
            set { this._charPos = value; }
        }

        public Analysis Analysis
        {
            get { return this._analysis; }
            set { this._analysis = value; }
        }
    }

    // SCRIPT_ANALYSIS
    [StructLayout(LayoutKind.Explicit)]
    internal struct Analysis
    {
        public const ushort UndefinedScript = 0;

        const ushort ScriptFlagMask = 1023;
        const ushort RTLFlagMask = 1024;
        const ushort LayoutRTLFlagMask = 2048;
        const ushort LinkBeforeFlagMask = 4096;
        const ushort LinkAfterFlagMask = 8192;
        const ushort LogicalOrderFlagMask = 16384;
        const ushort NoGlyphIndexFlagMask = 32768;

        /// <summary>
        /// The low 10 bits of _flags hold the script number (mask 1023), and bits 10 through 15
        /// each hold one flag, from RTL at 1024 up to NoGlyphIndex at 32768; State follows at byte
        /// offset 2.
        /// </summary>
        [FieldOffset(0)] ushort _flags;
        [FieldOffset(2)]State _state;

        public ushort Script
        {
            get { return (ushort)(this._flags & ScriptFlagMask); }
            set
            {
                // Clearing the script bits before OR-ing keeps the six flag bits intact, and
                // masking the value drops anything above 10 bits: assigning 1025 stores 1 and
                // leaves RTL as it was.
                this._flags &= unchecked((ushort)~ScriptFlagMask);
                this._flags |= unchecked((ushort)(value & ScriptFlagMask));
            }
        }

        public bool RTL
        {
            get { return DatumHelper.GetFlag(this._flags, RTLFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, RTLFlagMask, value); }
        }

        public bool LayoutRTL
        {
            get { return DatumHelper.GetFlag(this._flags, LayoutRTLFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, LayoutRTLFlagMask, value); }
        }

        public bool LinkBefore
        {
            get { return DatumHelper.GetFlag(this._flags, LinkBeforeFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, LinkBeforeFlagMask, value); }
        }

        public bool LinkAfter
        {
            get { return DatumHelper.GetFlag(this._flags, LinkAfterFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, LinkAfterFlagMask, value); }
        }

        public bool LogicalOrder
        {
            get { return DatumHelper.GetFlag(this._flags, LogicalOrderFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, LogicalOrderFlagMask, value); }
        }

        public bool NoGlyphIndex
        {
            get { return DatumHelper.GetFlag(this._flags, NoGlyphIndexFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, NoGlyphIndexFlagMask, value); }
        }

        public State State
        {
            get { return this._state; }
            set { this._state = value; }
        }
    }

    // SCRIPT_VISATTR
    [StructLayout(LayoutKind.Sequential)]
    internal struct VisualAttribute
    {
        const ushort JustificationFlagMask = 15;
        const ushort ClusterStartFlagMask = 16;
        const ushort DiacriticFlagMask = ClusterStartFlagMask << 1;
        const ushort ZeroWidthFlagMask = DiacriticFlagMask << 1;

        /// <summary>
        /// Bits 0 to 3 hold the justification class, bit 4 ClusterStart, bit 5 Diacritic and bit 6
        /// ZeroWidth; the masks are built by shifting, so they are 16, 32 and 64. Bits 7 to 15 are
        /// never read here, but every setter keeps them.
        /// </summary>
        ushort _flags;

        public Justification Justification
        {
            get { return (Justification)(this._flags & JustificationFlagMask); }
            set
            {
                this._flags &= unchecked((ushort)~JustificationFlagMask);
                // The value is cast to byte and cut to 4 bits, so only its low 4 bits survive; by
                // this arithmetic 17 would be stored as 1.
                this._flags |= unchecked((ushort)((byte)value & JustificationFlagMask));
            }
        }

        public bool ClusterStart
        {
            get { return DatumHelper.GetFlag(this._flags, ClusterStartFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, ClusterStartFlagMask, value); }
        }

        public bool Diacritic
        {
            get { return DatumHelper.GetFlag(this._flags, DiacriticFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, DiacriticFlagMask, value); }
        }

        public bool ZeroWidth
        {
            get { return DatumHelper.GetFlag(this._flags, ZeroWidthFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, ZeroWidthFlagMask, value); }
        }
    }

    // SCRIPT_LOGATTR
    [StructLayout(LayoutKind.Sequential)]
    internal struct LogicalAttribute
    {
        const byte SoftBreakFlagMask = 1;
        const byte WhiteSpaceFlagMask = SoftBreakFlagMask << 1;
        const byte CharStopFlagMask = WhiteSpaceFlagMask << 1;
        const byte WordStopFlagMask = CharStopFlagMask << 1;
        const byte InvalidFlagMask = WordStopFlagMask << 1;

        /// <summary>
        /// Five single-bit flags in one byte: SoftBreak 1, WhiteSpace 2, CharStop 4, WordStop 8 and
        /// Invalid 16; bits 5 to 7 are left untouched.
        /// </summary>
        byte _flags;

        public bool SoftBreak
        {
            get { return DatumHelper.GetFlag(this._flags, SoftBreakFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, SoftBreakFlagMask, value); }
        }

        public bool WhiteSpace
        {
            get { return DatumHelper.GetFlag(this._flags, WhiteSpaceFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, WhiteSpaceFlagMask, value); }
        }

        public bool CharStop
        {
            get { return DatumHelper.GetFlag(this._flags, CharStopFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, CharStopFlagMask, value); }
        }

        public bool WordStop
        {
            get { return DatumHelper.GetFlag(this._flags, WordStopFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, WordStopFlagMask, value); }
        }

        public bool Invalid
        {
            get { return DatumHelper.GetFlag(this._flags, InvalidFlagMask); }
            set { DatumHelper.SetFlag(ref this._flags, InvalidFlagMask, value); }
        }
    }

    // SCRIPT_PROPERTIES
    [StructLayout(LayoutKind.Sequential)]
    internal struct Properties
    {
        const ulong MASK_LanguageId = 0xffff;
        const ulong MASK_Numeric = (ulong)0x0000000000010000;
        const ulong MASK_Complex = (ulong)0x0000000000020000;
        const ulong MASK_NeedsWordBreaking = (ulong)0x0000000000040000;
        const ulong MASK_NeedsCaretInfo = (ulong)0x0000000000080000;
        const ulong MASK_CharSet = (ulong)0x000000000ff00000;
        const ulong MASK_Control = (ulong)0x0000000010000000;
        const ulong MASK_PrivateUseArea = (ulong)0x0000000020000000;
        const ulong MASK_NeedsCharacterJustify = (ulong)0x0000000040000000;
        const ulong MASK_InvalidGlyph = (ulong)0x0000000080000000;
        const ulong MASK_InvalidLogicalAttribute = (ulong)0x0000000100000000;
        const ulong MASK_CDM = (ulong)0x0000000200000000;
        const ulong MASK_AmbiguousCharSet = (ulong)0x0000000400000000;
        const ulong MASK_ClusterSizeVaries = (ulong)0x0000000800000000;
        const ulong MASK_RejectInvalid = (ulong)0x0000001000000000;

        const int OFFSET_CharSet = 20;

        /// <summary>
        /// One 64-bit field: bits 0 to 15 hold the language id, bits 20 to 27 the character set,
        /// and bits 16 to 19 and 28 to 36 single flags.
        /// </summary>
        ulong _data;

        public ushort LanguageId
        {
            get { return (ushort)(this._data & MASK_LanguageId); }
            set
            {
                this._data &= unchecked((ulong)~MASK_LanguageId);
                // The old id is cleared first; the ushort value widens to ulong and cannot spill
                // past bit 15, so no further mask is needed.
                this._data |= unchecked(value);
            }
        }

        public byte CharSet
        {
            get { return (byte)((this._data & MASK_CharSet) >> OFFSET_CharSet); }
            set
            {
                this._data &= unchecked((ulong)~MASK_CharSet);
                // The byte is shifted into bits 20 to 27; for example, character set 128 becomes
                // 128 << 20 = 0x08000000, and the getter masks and shifts it back down.
                this._data |= unchecked((ulong)value << OFFSET_CharSet);
            }
        }

        public bool Numeric
        {
            get { return DatumHelper.GetFlag(this._data, MASK_Numeric); }
            set { DatumHelper.SetFlag(ref this._data, MASK_Numeric, value); }
        }

        public bool Complex
        {
            get { return DatumHelper.GetFlag(this._data, MASK_Complex); }
            set { DatumHelper.SetFlag(ref this._data, MASK_Complex, value); }
        }

        public bool NeedsWordBreaking
        {
            get { return DatumHelper.GetFlag(this._data, MASK_NeedsWordBreaking); }
            set { DatumHelper.SetFlag(ref this._data, MASK_NeedsWordBreaking, value); }
        }

        public bool NeedsCaretInfo
        {
            get { return DatumHelper.GetFlag(this._data, MASK_NeedsCaretInfo); }
            set { DatumHelper.SetFlag(ref this._data, MASK_NeedsCaretInfo, value); }
        }

        public bool Control
        {
            get { return DatumHelper.GetFlag(this._data, MASK_Control); }
            set { DatumHelper.SetFlag(ref this._data, MASK_Control, value); }
        }

        public bool PrivateUseArea
        {
            get { return DatumHelper.GetFlag(this._data, MASK_PrivateUseArea); }
            set { DatumHelper.SetFlag(ref this._data, MASK_PrivateUseArea, value); }
        }

        public bool NeedsCharacterJustify
        {
            get { return DatumHelper.GetFlag(this._data, MASK_NeedsCharacterJustify); }
            set { DatumHelper.SetFlag(ref this._data, MASK_NeedsCharacterJustify, value); }
        }

        public bool InvalidGlyph
        {
            get { return DatumHelper.GetFlag(this._data, MASK_InvalidGlyph); }
            set { DatumHelper.SetFlag(ref this._data, MASK_InvalidGlyph, value); }
        }

        public bool InvalidLogicalAttribute
        {
            get { return DatumHelper.GetFlag(this._data, MASK_InvalidLogicalAttribute); }
            set { DatumHelper.SetFlag(ref this._data, MASK_InvalidLogicalAttribute, value); }
        }

        public bool CDM
        {
            get { return DatumHelper.GetFlag(this._data, MASK_CDM); }
            set { DatumHelper.SetFlag(ref this._data, MASK_CDM, value); }
        }

        public bool AmbiguousCharSet
        {
            get { return DatumHelper.GetFlag(this._data, MASK_AmbiguousCharSet); }
            set { DatumHelper.SetFlag(ref this._data, MASK_AmbiguousCharSet, value); }
        }

        public bool ClusterSizeVaries
        {
            get { return DatumHelper.GetFlag(this._data, MASK_ClusterSizeVaries); }
            set { DatumHelper.SetFlag(ref this._data, MASK_ClusterSizeVaries, value); }
        }

        public bool RejectInvalid
        {
            get { return DatumHelper.GetFlag(this._data, MASK_RejectInvalid); }
            set { DatumHelper.SetFlag(ref this._data, MASK_RejectInvalid, value); }
        }
    }

    // SCRIPT_FONTPROPERTIES
    [StructLayout(LayoutKind.Sequential)]
    internal struct FontProperties
    {
        /// <summary>
        /// Byte size of this struct, read by the native side; it stays 0 until Initialize sets it,
        /// so call Initialize on a fresh value before passing it out.
        /// </summary>
        int _bytes;
        public ushort Blank;
        public ushort Default;
        public ushort Invalid;
        public ushort Kashida;
        public int KashidaWidth;

        internal static void Initialize(ref FontProperties value)
        {
            // With sequential layout this is 16: the int, four ushorts and the trailing int, with
            // no padding needed. Because the parameter is ref, the write lands in the caller's
            // variable and not in a copy.
            value._bytes = Marshal.SizeOf(typeof(FontProperties));
        }
    }

    // SCRIPT_TABDEF
    [StructLayout(LayoutKind.Sequential)]
    internal struct Tab : IDisposable
    {
        /// <summary>
        /// Number of int entries at _tabStopDef, kept in step with the buffer by the TabStops
        /// setter; it is 0 when null or an empty array was assigned.
        /// </summary>
        int _tabStops;
        public int Scale;
        /// <summary>
        /// Unmanaged array of _tabStops ints from AllocHGlobal, or IntPtr.Zero; a default Tab holds
        /// no buffer and needs no Dispose.
        /// </summary>
        IntPtr _tabStopDef;
        public int TabOrigin;

        /// <summary>
        /// Dispose frees the buffer and resets the pointer on this instance, but a copy of this
        /// struct still holds the same address after the free.
        /// </summary>
        public void Dispose()
        {
            if (this._tabStopDef != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this._tabStopDef);
                this._tabStopDef = IntPtr.Zero;
            }
        }

        public int[] TabStops
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
            get
            {
                // Without a buffer the result is null, so assigning an empty array and reading it
                // back gives null, not an empty array.
                if (this._tabStopDef == IntPtr.Zero)
                {
                    return null;
                }
                var result = new int[this._tabStops];
                var size = Marshal.SizeOf(typeof(int));
                for (var i = 0; i < this._tabStops; i++)
                {
                    // Each stop is read at i times 4 bytes from the start of the buffer.
                    result[i] = Marshal.ReadInt32(this._tabStopDef, i * size);
                }
                return result;
            }
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
            set
            {
                // Any earlier buffer is freed before the new value is stored, so reassigning does
                // not leak; because Tab is a struct, the assignment must go through the variable
                // that owns the buffer.
                if (this._tabStopDef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this._tabStopDef);
                    this._tabStopDef = IntPtr.Zero;
                }
                if (value == null)
                {
                    this._tabStops = 0;
                    return;
                }
                this._tabStops = value.Length;
                if (this._tabStops == 0)
                {
                    return;
                }
                var size = Marshal.SizeOf(typeof(int));
                // For example, {8, 16} allocates 8 bytes and writes 8 at offset 0 and 16 at offset
                // 4.
                this._tabStopDef = Marshal.AllocHGlobal(size * this._tabStops);
                for (var i = 0; i < this._tabStops; i++)
                {
                    Marshal.WriteInt32(this._tabStopDef, i * size, value[i]);
                }
            }
        }
    }
}
