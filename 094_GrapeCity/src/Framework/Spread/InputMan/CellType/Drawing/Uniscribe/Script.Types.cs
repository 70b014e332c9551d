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
    }

    /// <summary>ScriptStringAnalyse flags (SSA_*).</summary>
    [Flags]
    internal enum TextAnalyseFlags
    {
    }

    /// <summary>The justification class of a glyph (SCRIPT_JUSTIFY), kept in the low four bits of SCRIPT_VISATTR.</summary>
    internal enum Justification
    {
    }
}
