using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the IBM font-family-class of a font.
    /// </summary>
    /// <remarks>
    /// See https://docs.microsoft.com/en-us/typography/opentype/spec/ibmfc for information
    /// on the individual classes and when they're appropriate.
    /// </remarks>
    [Flags]
    public enum FontFamilyClass : short
    {
        /// <summary>
        /// The font-family-class contains no information.
        /// </summary>
        NoClassification = 0,
        /// <summary>
        /// Bitmask for the classification.
        /// </summary>
        ClassMask = 0x7F00,
        /// <summary>
        /// Oldstyle serifs.
        /// </summary>
        OldstyleSerifs = 1 << 8,
        /// <summary>
        /// IBM Rounded Legibility subclass.
        /// </summary>
        Oldstyle_IBMRoundedLegibility = OldstyleSerifs | 1,
        /// <summary>
        /// Garalde subclass.
        /// </summary>
        Oldstyle_Garalde = OldstyleSerifs | 2,
        /// <summary>
        /// Venetian subclass.
        /// </summary>
        Oldstyle_Venetian = OldstyleSerifs | 3,
        /// <summary>
        /// Modified Venetian subclass.
        /// </summary>
        Oldstyle_ModifiedVenetian = OldstyleSerifs | 4,
        /// <summary>
        /// Dutch Modern subclass.
        /// </summary>
        Oldstyle_DutchModern = OldstyleSerifs | 5,
        /// <summary>
        /// Dutch Traditional subclass.
        /// </summary>
        Oldstyle_DutchTraditional = OldstyleSerifs | 6,
        /// <summary>
        /// Contemporary subclass.
        /// </summary>
        Oldstyle_Contemporary = OldstyleSerifs | 7,
        /// <summary>
        /// Calligraphic subclass.
        /// </summary>
        Oldstyle_Calligraphic = OldstyleSerifs | 8,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Oldstyle_Miscellaneous = OldstyleSerifs | 0xF,
        /// <summary>
        /// Transitional serifs.
        /// </summary>
        TransitionalSerifs = 2 << 8,
        /// <summary>
        /// Direct Line subclass.
        /// </summary>
        Transitional_DirectLine = TransitionalSerifs | 1,
        /// <summary>
        /// Script subclass.
        /// </summary>
        Transitional_Script = TransitionalSerifs | 2,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Transitional_Miscellaneous = TransitionalSerifs | 0xF,
        /// <summary>
        /// Modern serifs.
        /// </summary>
        ModernSerifs = 3 << 8,
        /// <summary>
        /// Italian subclass.
        /// </summary>
        Modern_Italian = ModernSerifs | 1,
        /// <summary>
        /// Script subclass.
        /// </summary>
        Modern_Script = ModernSerifs | 2,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Modern_Miscellaneous = ModernSerifs | 0xF,
        /// <summary>
        /// Clarendon serifs.
        /// </summary>
        ClarendonSerifs = 4 << 8,
        /// <summary>
        /// Clarendon subclass.
        /// </summary>
        Clarendon_Clarendon = ClarendonSerifs | 1,
        /// <summary>
        /// Modern subclass.
        /// </summary>
        Clarendon_Modern = ClarendonSerifs | 2,
        /// <summary>
        /// Traditional subclass.
        /// </summary>
        Clarendon_Traditional = ClarendonSerifs | 3,
        /// <summary>
        /// Newspaper subclass.
        /// </summary>
        Clarendon_Newspaper = ClarendonSerifs | 4,
        /// <summary>
        /// Stub Serif subclass.
        /// </summary>
        Clarendon_StubSerif = ClarendonSerifs | 5,
        /// <summary>
        /// Monotone subclass.
        /// </summary>
        Clarendon_Monotone = ClarendonSerifs | 6,
        /// <summary>
        /// Typewriter subclass.
        /// </summary>
        Clarendon_Typewriter = ClarendonSerifs | 7,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Clarendon_Miscellaneous = ClarendonSerifs | 0xF,
        /// <summary>
        /// Slab serifs.
        /// </summary>
        SlabSerifs = 5 << 8,
        /// <summary>
        /// Monotone subclass.
        /// </summary>
        Slab_Monotone = SlabSerifs | 1,
        /// <summary>
        /// Humanist subclass.
        /// </summary>
        Slab_Humanist = SlabSerifs | 2,
        /// <summary>
        /// Geometric subclass.
        /// </summary>
        Slab_Geometric = SlabSerifs | 3,
        /// <summary>
        /// Swiss subclass.
        /// </summary>
        Slab_Swiss = SlabSerifs | 4,
        /// <summary>
        /// Typewriter subclass.
        /// </summary>
        Slab_Typewriter = SlabSerifs | 5,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Slab_Miscellaneous = SlabSerifs | 0xF,
        /// <summary>
        /// Freeform serifs.
        /// </summary>
        FreeformSerifs = 7 << 8,
        /// <summary>
        /// Modern subclass.
        /// </summary>
        Freeform_Modern = FreeformSerifs | 1,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Freeform_Miscellaneous = FreeformSerifs | 0xF,
        /// <summary>
        /// Sans serifs.
        /// </summary>
        SansSerif = 8 << 8,
        /// <summary>
        /// IBM Neo-Grotesque Gothic subclass.
        /// </summary>
        Sans_IBMNeoGrotesqueGothic = SansSerif | 1,
        /// <summary>
        /// Humanist subclass.
        /// </summary>
        Sans_Humanist = SansSerif | 2,
        /// <summary>
        /// Low-X Round Geometric subclass.
        /// </summary>
        Sans_LowXRoundGeometric = SansSerif | 3,
        /// <summary>
        /// High-X Round Geometric subclass.
        /// </summary>
        Sans_HighXRoundGeometric = SansSerif | 4,
        /// <summary>
        /// Neo-Grotesque Gothic subclass.
        /// </summary>
        Sans_NeoGrotesqueGothic = SansSerif | 5,
        /// <summary>
        /// Modified Neo-Grotesque Gothic subclass.
        /// </summary>
        Sans_ModifiedNeoGrotesqueGothic = SansSerif | 6,
        /// <summary>
        /// Typewriter Gothic subclass.
        /// </summary>
        Sans_TypewriterGothic = SansSerif | 9,
        /// <summary>
        /// Matrix subclass.
        /// </summary>
        Sans_Matrix = SansSerif | 0xA,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Sans_Miscellaneous = SansSerif | 0xF,
        /// <summary>
        /// Ornamentals.
        /// </summary>
        Ornamentals = 9 << 8,
        /// <summary>
        /// Engraver subclass.
        /// </summary>
        Ornamentals_Engraver = Ornamentals | 1,
        /// <summary>
        /// Black Letter subclass.
        /// </summary>
        Ornamentals_BlackLetter = Ornamentals | 2,
        /// <summary>
        /// Decorative subclass.
        /// </summary>
        Ornamentals_Decorative = Ornamentals | 3,
        /// <summary>
        /// Three Dimensional subclass.
        /// </summary>
        Ornamentals_ThreeDimensional = Ornamentals | 4,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Ornamentals_Miscellaneous = Ornamentals | 0xF,
        /// <summary>
        /// Scripts.
        /// </summary>
        Scripts = 10 << 8,
        /// <summary>
        /// Uncial subclass.
        /// </summary>
        Scripts_Uncial = Scripts | 1,
        /// <summary>
        /// Brush Joined subclass.
        /// </summary>
        Scripts_BrushJoined = Scripts | 2,
        /// <summary>
        /// Formal Joined subclass.
        /// </summary>
        Scripts_FormalJoined = Scripts | 3,
        /// <summary>
        /// Monotone Joined subclass.
        /// </summary>
        Scripts_MonotoneJoined = Scripts | 4,
        /// <summary>
        /// Calligraphic subclass.
        /// </summary>
        Scripts_Calligraphic = Scripts | 5,
        /// <summary>
        /// Brush Unjoined subclass.
        /// </summary>
        Scripts_BrushUnjoined = Scripts | 6,
        /// <summary>
        /// Formal Unjoined subclass.
        /// </summary>
        Scripts_FormalUnjoined = Scripts | 7,
        /// <summary>
        /// Monotone Unjoined subclass.
        /// </summary>
        Scripts_MonotoneUnjoined = Scripts | 8,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Scripts_Miscellaneous = Scripts | 0xF,
        /// <summary>
        /// Symbolic.
        /// </summary>
        Symbolic = 12 << 8,
        /// <summary>
        /// Mixed Serif subclass.
        /// </summary>
        Symbolic_MixedSerif = Symbolic | 3,
        /// <summary>
        /// Oldstyle Serif subclass.
        /// </summary>
        Symbolic_OldstyleSerif = Symbolic | 6,
        /// <summary>
        /// Neo-Grotesque Sans Serif subclass.
        /// </summary>
        Symbolic_NeoGrotesqueSansSerif = Symbolic | 7,
        /// <summary>
        /// Miscellaneous subclass.
        /// </summary>
        Symbolic_Miscellaneous = Symbolic | 0xF,
    }
}
