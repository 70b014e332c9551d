namespace DataDynamics.JaldaFen.Ttf
{
    /// <summary>
    /// TrueType table tags as GetFontData takes them: the four tag characters in file order read as
    /// a little-endian number ('cmap' is 0x70616D63). <see cref="All"/> (0) reads from the start of the
    /// font file; <see cref="Ttcf"/> from the start of a font collection. The upper-case names are
    /// the same tags under the names the 131 font adapters use.
    /// </summary>
    internal enum TtfTableId : uint
    {
        All = 0,
        Ttcf = 0x66637474,
        Cmap = 0x70616D63,
        Head = 0x64616568,
        Hhea = 0x61656868,
        Hmtx = 0x78746D68,
        Loca = 0x61636F6C,
        Maxp = 0x7078616D,
        Name = 0x656D616E,
        Post = 0x74736F70,
        OS2 = 0x322F534F,
        GSUB = 0x42555347,
        Glyf = 0x66796C67,
        Cvt = 0x20747663,
        Fpgm = 0x6D677066,
        Prep = 0x70657270,
        HEAD = Head,
        HHEA = Hhea,
        NAME = Name,
        POST = Post,
    }
}
