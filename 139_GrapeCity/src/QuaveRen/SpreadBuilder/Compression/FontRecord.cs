using System.Runtime.InteropServices;
using GrapeCity.SpreadBuilder.Style;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FontRecord
    {
        /// <summary>
        /// The height of the char. measured in twips=1/20 of a point (i.e. 240 twips = 12 points)
        /// </summary>
        public ushort dyHeight;

        /// <summary>
        /// 
        /// Bit   Mask    Name            Contents
        /// 0     0x0001  fIsItalic       1 = Font is itallic
        /// 1     0x0002  reserved        Reserved
        /// 2     0x0004  fStruckOut      True if character is struck out
        /// 3     0x0008  fOutline        Outline mode - Macintosh only.
        /// 4     0x0010  fShadow         Shadow mode - Macintosh only.
        /// 5-7   0x00E0  reserved        Reserved
        /// 8     0x0100  fCondense       Character spacing has been condensed.
        /// 9     0x0200  fExtend         Character spacing has been expanded.
        /// 10-15 0xFC00  reserved        Reserved
        /// </summary>
        public ushort grbit;

        /// <summary>
        /// color index.
        /// </summary>
        public ushort ColorIndex;

        /// <summary>
        /// the bold weight.
        /// </summary>
        public ushort Weight;

        /// <summary>
        /// the subscript/superscript. 0=off. 1=sub; 2=super
        /// </summary>
        public BiffFont_ScriptStyles ScriptStyle;

        /// <summary>
        /// the underline type
        /// </summary>
        public BiffFont_UnderlineStyles UnderlineStyle;

        /// <summary>
        /// the font family
        /// </summary>
        public byte bFamily;

        /// <summary>
        /// the font character set
        /// </summary>
        public byte bCharSet;

        /// <summary>
        /// pad
        /// </summary>
        public byte reserved;

        /// <summary>
        /// the length of the fontname. since 8bit.
        /// </summary>
        public byte NameLength;

        /// <summary>
        /// fontname.
        /// </summary>
        public string rgch_FontName; // var.length. NameLength defines length
    }
}
