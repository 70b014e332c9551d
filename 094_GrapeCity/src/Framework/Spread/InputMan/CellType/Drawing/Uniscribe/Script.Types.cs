using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    /// <summary>The A, B and C widths of a glyph (ABC).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ABC
    {
        public int A;
        public uint B;
        public int C;
    }

    /// <summary>The offset of a combining glyph (GOFFSET).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Goffset
    {
        public int Du;
        public int Dv;
    }

    /// <summary>Native digit substitution settings (SCRIPT_DIGITSUBSTITUTE).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DigitSubstitute
    {
        public ushort NationalDigitLanguage;
        public ushort TraditionalDigitLanguage;
        public byte DigitSubstitution;
        public uint Reserved;
    }

    /// <summary>ScriptIsComplex flags (SIC_*).</summary>
    [Flags]
    internal enum ComplexScriptOption
    {
        None = 0,
        Complex = 0x1,
        AsciiDigit = 0x2,
        Neutral = 0x4,
    }

    /// <summary>ScriptStringAnalyse flags (SSA_*).</summary>
    [Flags]
    internal enum TextAnalyseFlags
    {
        None = 0,
        Password = 0x1,
        Tab = 0x2,
        Clip = 0x4,
        Fit = 0x8,
        Dzwg = 0x10,
        Fallback = 0x20,
        Break = 0x40,
        Glyphs = 0x80,
        Rtl = 0x100,
        Gcp = 0x200,
        HotKey = 0x400,
        Metafile = 0x800,
        Link = 0x1000,
        HideHotKey = 0x2000,
        HotKeyOnly = 0x2400,
        FullMeasure = 0x4000000,
        LpkAnsiFallback = 0x8000000,
        Pidx = 0x10000000,
        LayoutRtl = 0x20000000,
        DontGlyph = 0x40000000,
        NoKashida = unchecked((int)0x80000000),
    }

    /// <summary>The justification class of a glyph (SCRIPT_JUSTIFY), kept in the low four bits of SCRIPT_VISATTR.</summary>
    internal enum Justification
    {
        None = 0,
        ArabicBlank = 1,
        Character = 2,
        Reserved1 = 3,
        Blank = 4,
        Reserved2 = 5,
        Reserved3 = 6,
        ArabicNormal = 7,
        ArabicKashida = 8,
        ArabicAlef = 9,
        ArabicHa = 10,
        ArabicRa = 11,
        ArabicBa = 12,
        ArabicBara = 13,
        ArabicSeen = 14,
        ArabicSeenM = 15,
    }
}
