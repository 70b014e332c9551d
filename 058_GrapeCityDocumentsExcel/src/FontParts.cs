/*
 * Bit flags that record which font properties are set; members combine with OR.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum FontParts
    {
        None = 0,
        Color = 1,
        Size = 2,
        Name = 4,
        Family = 8,
        CharSet = 0x10,
        Scheme = 0x20,
        Bold = 0x40,
        Italic = 0x80,
        Underline = 0x100,
        Strike = 0x200,
        VertAlign = 0x400,
        Shadow = 0x800,
        Outline = 0x1000,
        Condense = 0x2000,
        Extend = 0x4000,
        /// <summary>
        /// All is 0x7fff, the fifteen single bits Color through Extend.
        /// </summary>
        All = 0x7fff
    }
}
