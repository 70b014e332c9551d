/*
 * Declares text alignment and transform order enums, plus FontMetric, a struct of font
 * measurements whose fields follow the order of the Win32 TEXTMETRIC structure.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal enum StringAlignment
    {
        /// <summary>
        /// The implicit values are Center 0, Far 1 and Near 2, so a numeric cast to
        /// System.Drawing.StringAlignment, where Near is 0, turns Center into Near.
        /// </summary>
        Center,
        Far,
        Near
    }

    internal enum TransformOrder
    {
        Append = 0,
        Prepend = 1
    }
}

namespace GrapeCity.Framework
{
    internal struct FontMetric
    {
        public int Height;
        public int Ascent;
        public int Descent;
        public int InternalLeading;
        public int ExternalLeading; 
        public int AveCharWidth;
        public int MaxCharWidth; 
        public int Weight;
        public int Overhang;
        public int DigitizedAspectX;
        public int DigitizedAspectY;
        public byte FirstChar;
        public byte LastChar;
        public byte DefaultChar;
        public byte BreakChar;
        public byte Italic;
        public byte Underlined;
        public byte StruckOut;
        public byte PitchAndFamily;
        public byte CharSet;
    }
}
