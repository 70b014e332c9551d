using System;
using System.Runtime.InteropServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    /// <summary>
    /// Represents an internationalized deliminted text analysis of
    /// an input stream of Unicode characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Properties
    {
        /// <summary>
        /// Bits 0 to 15 hold the language id and bits 20 to 27 the character set; every other mask
        /// is a single flag bit, so no two masks may overlap.
        /// </summary>
        private const ulong MASK_LanguageId                 = 0x0000FFFFUL;     // BitMask[0..15]
        private const ulong MASK_Numeric                    = 0x00010000UL;     // BitMask[16]
        private const ulong MASK_Complex                    = 0x00020000UL;     // BitMask[17]
        private const ulong MASK_NeedsWordBreaking          = 0x00040000UL;     // BitMask[18]
        private const ulong MASK_NeedsCaretInfo             = 0x00080000UL;     // BitMask[19]
        /// <summary>
        /// Eight bits starting at bit 20; for example a CharSet of 0x80 is stored as 0x08000000.
        /// </summary>
        private const ulong MASK_CharSet                    = 0x0FF00000UL;     // BitMask[20..27]
        private const ulong MASK_Control                    = 0x10000000UL;     // BitMask[28]
        private const ulong MASK_PrivateUseArea             = 0x20000000UL;     // BitMask[29]
        private const ulong MASK_NeedsCharacterJustify      = 0x40000000UL;     // BitMask[30]
        private const ulong MASK_InvalidGlyph               = 0x80000000UL;     // BitMask[31]
        private const ulong MASK_InvalidLogicalAttribute    = 0x100000000UL;    // BitMask[32]
        private const ulong MASK_CDM                        = 0x200000000UL;    // BitMask[33]
        private const ulong MASK_AmbiguousCharSet           = 0x400000000UL;    // BitMask[34]
        private const ulong MASK_ClusterSizeVaries          = 0x800000000UL;    // BitMask[35]
        private const ulong MASK_RejectInvalid              = 0x1000000000UL;   // BitMask[36]
        private const int OFFSET_CharSet                    = 20;
        /// <summary>
        /// All properties live in this one 64-bit field, so the struct is exactly eight bytes when
        /// laid out sequentially.
        /// </summary>
        private ulong _data;

        /// <summary>
        /// Gets or sets a 16-Bit standard primary language identifier.
        /// </summary>
        public ushort LanguageId
        {
            get
            {
                return (ushort)(_data & MASK_LanguageId);
            }

            set
            {
                // Clears only bits 0 to 15 before OR-ing the new id in, so the flags and the
                // character set above them are kept.
                _data &= 0xFFFFFFFFFFFF0000UL;
                _data |= value;
            }
        }

        /// <summary>
        /// Gets or sets an 8-Bit standard Windows character set identifier.
        /// </summary>
        /// <remarks>
        /// For more information about standard Windows character set identifiers,
        /// see the lfCharSet member of the LOGFONT structure.
        /// </remarks>
        public byte CharSet
        {
            // Masks first and then shifts down by 20, so neighbouring flag bits never leak into
            // the returned byte.
            get
            {
                return (byte)((_data & MASK_CharSet) >> OFFSET_CharSet);
            }

            set
            {
                // Clears bits 20 to 27 only; without this the OR below would merge the old and new
                // character sets.
                _data &= 0xFFFFFFFFF00FFFFFUL;
                // The byte is widened to ulong before the shift so that it lands on bits 20 to 27
                // of the 64-bit field.
                _data |= (ulong)value << OFFSET_CharSet;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item has numeral digits.
        /// </summary>
        public bool Numeric
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_Numeric);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_Numeric, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item has contextual-forms glyphs,
        /// such as Arabic (Kashida + Vowels) or diacritical marks (CDM).
        /// </summary>
        public bool Complex
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_Complex);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_Complex, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code requires word breaking analysis.
        /// </summary>
        public bool NeedsWordBreaking
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_NeedsWordBreaking);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_NeedsWordBreaking, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code can benefit from hit/caret colaboration.
        /// </summary>
        public bool NeedsCaretInfo
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_NeedsCaretInfo);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_NeedsCaretInfo, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has control characters.
        /// </summary>
        public bool Control
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_Control);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_Control, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has characters from the
        /// Unicode private use area (0xE000 - 0xF8FF).
        /// </summary>
        public bool PrivateUseArea
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_PrivateUseArea);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_PrivateUseArea, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code requires flexibility
        /// for performing justification of text.
        /// </summary>
        public bool NeedsCharacterJustify
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_NeedsCharacterJustify);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_NeedsCharacterJustify, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code requires an invalid glyph.
        /// </summary>
        public bool InvalidGlyph
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_InvalidGlyph);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_InvalidGlyph, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code requires an invalid logical attribute.
        /// </summary>
        public bool InvalidLogicalAttribute
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_InvalidLogicalAttribute);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_InvalidLogicalAttribute, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has contextual diacritical marks.
        /// </summary>
        public bool CDM
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_CDM);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_CDM, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has an ambiguous character set.
        /// </summary>
        public bool AmbiguousCharSet
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_AmbiguousCharSet);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_AmbiguousCharSet, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has a varying cluster size.
        /// </summary>
        public bool ClusterSizeVaries
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_ClusterSizeVaries);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_ClusterSizeVaries, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the analyzed code has invalid data used by the usp10.dll.
        /// <para>
        /// This is similar to the <see cref="Text.Validate"/> function.
        /// </para>
        /// </summary>
        public bool RejectInvalid
        {
            get
            {
                return DatumHelper.GetFlag(_data, MASK_RejectInvalid);
            }

            set
            {
                DatumHelper.SetFlag(ref _data, MASK_RejectInvalid, value);
            }
        }
    }

    /// <summary>
    /// Represents the font properties structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FontProperties
    {
        /// <summary>
        /// The native side reads this size field, so it must be filled in by Initialize before the
        /// struct is passed.
        /// </summary>
        private int _bytes;

        /// <summary>
        /// The glyph to be used for space characters.
        /// </summary>
        public ushort Blank;

        /// <summary>
        /// The glyph to be used for unsupported characters.
        /// </summary>
        public ushort Default;

        /// <summary>
        /// The glyph to be used for invalid character codes.
        /// </summary>
        public ushort Invalid;

        /// <summary>
        /// The glyph to be used to simulate Arabic Kashida and Vowels.
        /// </summary>
        public ushort Kashida;

        /// <summary>
        /// The ideal width, in logical units, of Kashida.
        /// </summary>
        public int KashidaWidth;

        /// <summary>
        /// Call this before handing the struct to native code; it stores the marshalled size, which
        /// is 16 bytes for one int, four ushorts and one int.
        /// </summary>
        internal static void Initialize(ref FontProperties value)
        {
            value._bytes = Marshal.SizeOf(typeof(FontProperties));
        }
    }

    /// <summary>
    /// Represents a collection of tabstops for <see cref="Script"/> (SCRIPT_TABDEF). The stops live
    /// in an unmanaged buffer so the struct can be handed to native code as it is; Dispose frees
    /// the buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Tab : IDisposable
    {
        private int _tabStops;

        /// <summary>
        /// Gets or sets the data type multiplier that affects the tabstops elements of this collection.
        /// </summary>
        public int Scale;

        private IntPtr _tabStopDef;

        /// <summary>
        /// Gets or sets the x-origin of the tab position in pixels, relative to the leftmost end of
        /// the clipping rectangle.
        /// </summary>
        public int TabOrigin;

        /// <summary>Gets or sets the tabstops; null when there are none.</summary>
        public int[] TabStops
        {
            get
            {
                if (_tabStopDef == IntPtr.Zero)
                    return null;
                var result = new int[_tabStops];
                for (var i = 0; i < _tabStops; i++)
                    result[i] = Marshal.ReadInt32(_tabStopDef, i * sizeof(int));
                return result;
            }
            set
            {
                FreeStops();
                if (value == null || value.Length == 0)
                    return;
                _tabStops = value.Length;
                _tabStopDef = Marshal.AllocHGlobal(sizeof(int) * value.Length);
                for (var i = 0; i < value.Length; i++)
                    Marshal.WriteInt32(_tabStopDef, i * sizeof(int), value[i]);
            }
        }

        /// <summary>The count is kept in step by the TabStops setter; nothing is left to do before marshalling.</summary>
        internal void SafeNative()
        {
            if (_tabStopDef == IntPtr.Zero)
                _tabStops = 0;
        }

        private void FreeStops()
        {
            if (_tabStopDef != IntPtr.Zero)
                Marshal.FreeHGlobal(_tabStopDef);
            _tabStopDef = IntPtr.Zero;
            _tabStops = 0;
        }

        /// <summary>Frees the unmanaged stops. Copies of the struct share the buffer, so only one copy is disposed.</summary>
        public void Dispose()
        {
            FreeStops();
        }
    }
}
