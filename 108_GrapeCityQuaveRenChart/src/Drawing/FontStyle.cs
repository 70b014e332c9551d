/*
 * Flag set of font styles, in which Bold, Italic, Underline and Strikeout each take a bit and
 * combine on top of Regular (zero).
 */
namespace GrapeCity.QuaveRen.Chart.Drawing
{
    using System;
    using System.Drawing;

    [Flags]
    public enum FontStyle : int
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

}
