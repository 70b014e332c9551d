/*
 * Defines small fixed-size value types that pack several values into 16-bit or 8-bit words, so
 * that each struct occupies a known number of bytes in a fixed order. Each boolean property passes
 * its own mask constant, together with the private flags word, to DatumHelper.GetFlag or
 * DatumHelper.SetFlag. Multi-bit values (a bidi level, a script number, a justification code) are
 * read and replaced with mask arithmetic instead. Item embeds Analysis, which embeds State, so one
 * Item carries a position, analysis flags and state flags in eight bytes.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
#pragma warning disable 675
    /// <summary>
    /// Four bytes: a 16-bit language value at offset 0, then the flags word at offset 2. The
    /// explicit offsets fix this order whatever the runtime would otherwise choose.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct Control
    {
        /// <summary>
        /// The eight masks are distinct single bits from 1 to 128, so all of them sit in the low
        /// byte of _flags and can be combined freely. No property here reads or writes bits 8 to
        /// 15.
        /// </summary>
        private const ushort ContextDigitsFlagMask = 1;
        private const ushort InvertPreBoundDirFlagMask = 2;
        private const ushort InvertPostBoundDirFlagMask = 4;
        private const ushort LinkStringBeforeFlagMask = 8;
        private const ushort LinkStringAfterFlagMask = 16;
        private const ushort NeutralOverrideFlagMask = 32;
        private const ushort NumericOverrideFlagMask = 64;
        private const ushort LegacyBidiClassFlagMask = 128;

        [FieldOffset(0)]
        private ushort _defaultLanguage;
        [FieldOffset(2)]
        private ushort _flags;

        /// <summary>
        /// Stores and returns the full 16-bit value with no masking or range check.
        /// </summary>
        public ushort DefualtLanguage
        {
            get { return _defaultLanguage; }
            set { _defaultLanguage = value; }
        }

        /// <summary>
        /// Every flag property below works the same way: the getter tests its mask against _flags,
        /// and the setter passes _flags by ref so the change lands in this struct rather than in a
        /// copy.
        /// </summary>
        public bool ContextDigits
        {
            get { return DatumHelper.GetFlag(_flags, Control.ContextDigitsFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.ContextDigitsFlagMask, value); }
        }

        public bool InvertPreBoundDir
        {
            get { return DatumHelper.GetFlag(_flags, Control.InvertPreBoundDirFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.InvertPreBoundDirFlagMask, value); }
        }

        public bool InvertPostBoundDir
        {
            get { return DatumHelper.GetFlag(_flags, Control.InvertPostBoundDirFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.InvertPostBoundDirFlagMask, value); }
        }

        public bool LinkStringBefore
        {
            get { return DatumHelper.GetFlag(_flags, Control.LinkStringBeforeFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.LinkStringBeforeFlagMask, value); }
        }

        public bool LinkStringAfter
        {
            get { return DatumHelper.GetFlag(_flags, Control.LinkStringAfterFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.LinkStringAfterFlagMask, value); }
        }

        public bool NeutralOverride
        {
            get { return DatumHelper.GetFlag(_flags, Control.NeutralOverrideFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.NeutralOverrideFlagMask, value); }
        }

        public bool NumericOverride
        {
            get { return DatumHelper.GetFlag(_flags, Control.NumericOverrideFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.NumericOverrideFlagMask, value); }
        }

        public bool LegacyBidiClass
        {
            get { return DatumHelper.GetFlag(_flags, Control.LegacyBidiClassFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Control.LegacyBidiClassFlagMask, value); }
        }
    }

    /// <summary>
    /// A single 16-bit word with no explicit layout, so it takes two bytes. The low five bits hold
    /// BidiLevel and bits 5 to 12 hold the eight flags, leaving bits 13 to 15 untouched by these
    /// properties.
    /// </summary>
    internal struct State
    {
        /// <summary>
        /// This has the same value as the 0x001F literal written into BidiLevel's accessors, so
        /// changing the level width means changing both.
        /// </summary>
        private const ushort BidiLevelFlagMask = 31; //0x001F
        private const ushort OverrideDirectionFlagMask = 32; //0x0020
        private const ushort InhibitSymSwapFlagMask = 64; //0x0040
        private const ushort CharShapeFlagMask = 128; //0x0080
        private const ushort DigitSubstituteFlagMask = 256; //0x0100
        private const ushort InhibitLigateFlagMask = 512; //0x0200
        private const ushort DisplayZWGFlagMask = 1024; //0x0400
        private const ushort ArabicNumContextFlagMask = 2048; //0x0800
        private const ushort GcpClustersFlagMask = 4096; //0x1000

        private ushort _flags;

        public ushort BidiLevel
        {
            get { return unchecked((ushort)(_flags & 0x001F)); }
            // The setter clears the five level bits and then ORs in the new value masked to five
            // bits, so the flag bits survive and an out-of-range level wraps instead of spilling
            // into them: 33 is stored as 33 & 31 = 1, and 32 is stored as 0. The unchecked cast is
            // required because ~0x001F is the int -32, which becomes 0xFFE0 only when truncated to
            // ushort.
            set { _flags &= unchecked((ushort)~0x001F); _flags |= unchecked((ushort)(value & 0x001F)); }
        }

        public bool OverrideDirection
        {
            get { return DatumHelper.GetFlag(_flags, State.OverrideDirectionFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.OverrideDirectionFlagMask, value); }
        }

        public bool InhibitSymSwap
        {
            get { return DatumHelper.GetFlag(_flags, State.InhibitSymSwapFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.InhibitSymSwapFlagMask, value); }
        }

        public bool CharShape
        {
            get { return DatumHelper.GetFlag(_flags, State.CharShapeFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.CharShapeFlagMask, value); }
        }

        public bool DigitSubstitute
        {
            get { return DatumHelper.GetFlag(_flags, State.DigitSubstituteFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.DigitSubstituteFlagMask, value); }
        }

        public bool InhibitLigate
        {
            get { return DatumHelper.GetFlag(_flags, State.InhibitLigateFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.InhibitLigateFlagMask, value); }
        }

        public bool DisplayZWG
        {
            get { return DatumHelper.GetFlag(_flags, State.DisplayZWGFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.DisplayZWGFlagMask, value); }
        }

        public bool ArabicNumContext
        {
            get { return DatumHelper.GetFlag(_flags, State.ArabicNumContextFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.ArabicNumContextFlagMask, value); }
        }

        public bool GcpClusters
        {
            get { return DatumHelper.GetFlag(_flags, State.GcpClustersFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, State.GcpClustersFlagMask, value); }
        }
    }

    /// <summary>
    /// Eight bytes: a 32-bit character position at offset 0, followed by the four-byte Analysis at
    /// offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct Item
    {
        [FieldOffset(0)]
        private int _charPos;
        [FieldOffset(4)]
        private Analysis _analysis;

        public int CharacterPosition
        {
            get { return _charPos; }
            set { _charPos = value; }
        }
        /// <summary>
        /// Analysis is a struct, so this getter returns a copy; setting a flag on that copy leaves
        /// this Item unchanged until the copy is assigned back.
        /// </summary>
        public Analysis Analysis
        {
            get { return _analysis; }
            set { _analysis = value; }
        }
    }

    /// <summary>
    /// Four bytes: the packed flags word at offset 0 and the two-byte State at offset 2. The low
    /// ten bits of _flags hold the script number and bits 10 to 15 hold six flags.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct Analysis
    {
        public const ushort UndefinedScript = 0; // = SCRIPT_UNDEFINED

        /// <summary>
        /// ScriptFlagMask covers bits 0 to 9, giving values 0 to 1023. The flag masks continue
        /// upward without gaps and end at 32768, the top bit of the word.
        /// </summary>
        private const ushort ScriptFlagMask = 1023;
        private const ushort RTLFlagMask = 1024;
        private const ushort LayoutRTLFlagMask = 2048;
        private const ushort LinkBeforeFlagMask = 4096;
        private const ushort LinkAfterFlagMask = 8192;
        private const ushort LogicalOrderFlagMask = 16384;
        private const ushort NoGlyphIndexFlagMask = 32768;

        [FieldOffset(0)]
        private ushort _flags;
        [FieldOffset(2)]
        private State _state;

        public ushort Script
        {
            get { return unchecked((ushort)(_flags & Analysis.ScriptFlagMask)); }
            // Clearing with ~ScriptFlagMask keeps the six flag bits, and the new script is masked
            // to ten bits, so 1030 is stored as 1030 & 1023 = 6. Because ~ on a ushort yields the
            // int -1024, unchecked truncation to 0xFC00 is needed.
            set { _flags &= unchecked((ushort)~Analysis.ScriptFlagMask); _flags |= unchecked((ushort)(value & Analysis.ScriptFlagMask)); }
        }

        public bool RTL
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.RTLFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.RTLFlagMask, value); }
        }

        public bool LayoutRTL
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.LayoutRTLFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.LayoutRTLFlagMask, value); }
        }

        public bool LinkBefore
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.LinkBeforeFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.LinkBeforeFlagMask, value); }
        }

        public bool LinkAfter
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.LinkAfterFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.LinkAfterFlagMask, value); }
        }

        public bool LogicalOrder
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.LogicalOrderFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.LogicalOrderFlagMask, value); }
        }

        public bool NoGlyphIndex
        {
            get { return DatumHelper.GetFlag(_flags, Analysis.NoGlyphIndexFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, Analysis.NoGlyphIndexFlagMask, value); }
        }

        /// <summary>
        /// This also returns a copy. Changing a State flag inside an Item therefore takes two
        /// assignments back: State into Analysis, then Analysis into Item.
        /// </summary>
        public State State
        {
            get { return _state; }
            set { _state = value; }
        }
    }

    /// <summary>
    /// One 16-bit word: the justification code in bits 0 to 3 and three flags in bits 4 to 6. These
    /// properties leave bits 7 to 15 alone.
    /// </summary>
    internal struct VisualAttribute
    {
        private const ushort JustificationFlagMask = 15; //0x000F
        private const ushort ClusterStartFlagMask = 16; //0x0010
        private const ushort DiacriticFlagMask = 32; //0x0020
        private const ushort ZeroWidthFlagMask = 64; //0x0040

        private ushort _flags;

        public Justification Justification
        {
            // The low four bits are cast to Justification without checking that the number is a
            // defined member, so any value from 0 to 15 can come back.
            get { return unchecked((Justification)(_flags & 15)); }
            // The old code is cleared first, then the enum is cast to ushort and masked to four
            // bits, so an enum value of 17 is stored as 1 and the three flag bits stay as they
            // were.
            set { _flags &= unchecked((ushort)~15); _flags |= unchecked((ushort)((ushort)value & 15)); }
        }

        public bool ClusterStart
        {
            get { return DatumHelper.GetFlag(_flags, VisualAttribute.ClusterStartFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, VisualAttribute.ClusterStartFlagMask, value); }
        }

        public bool Diacritic
        {
            get { return DatumHelper.GetFlag(_flags, VisualAttribute.DiacriticFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, VisualAttribute.DiacriticFlagMask, value); }
        }

        public bool ZeroWidth
        {
            get { return DatumHelper.GetFlag(_flags, VisualAttribute.ZeroWidthFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, VisualAttribute.ZeroWidthFlagMask, value); }
        }
    }

    /// <summary>
    /// Packs five flags into one byte, using bits 0 to 4 (masks 1 to 16). The DatumHelper calls
    /// here therefore work on a byte rather than a ushort, and bits 5 to 7 are not touched.
    /// </summary>
    internal struct LogicalAttribute
    {
        private const byte SoftBreakFlagMask = 1;
        private const byte WhiteSpaceFlagMask = 2;
        private const byte CharStopFlagMask = 4;
        private const byte WordStopFlagMask = 8;
        private const byte InvalidFlagMask = 16;

        private byte _flags;

        public bool SoftBreak
        {
            get { return DatumHelper.GetFlag(_flags, LogicalAttribute.SoftBreakFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, LogicalAttribute.SoftBreakFlagMask, value); }
        }

        public bool WhiteSpace
        {
            get { return DatumHelper.GetFlag(_flags, LogicalAttribute.WhiteSpaceFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, LogicalAttribute.WhiteSpaceFlagMask, value); }
        }

        public bool CharStop
        {
            get { return DatumHelper.GetFlag(_flags, LogicalAttribute.CharStopFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, LogicalAttribute.CharStopFlagMask, value); }
        }

        public bool WordStop
        {
            get { return DatumHelper.GetFlag(_flags, LogicalAttribute.WordStopFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, LogicalAttribute.WordStopFlagMask, value); }
        }

        public bool Invalid
        {
            get { return DatumHelper.GetFlag(_flags, LogicalAttribute.InvalidFlagMask); }
            set { DatumHelper.SetFlag(ref _flags, LogicalAttribute.InvalidFlagMask, value); }
        }
    }

#pragma warning restore 675
}
