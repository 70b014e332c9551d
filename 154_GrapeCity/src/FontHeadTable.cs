/// <summary>
/// Plain mutable container of font header values: version, revision, flags, units per em,
/// timestamps, bounding extents, style and direction hints, index-to-location and glyph data
/// formats, and seven reserved slots.
/// </summary>
internal struct FontHeadTable
{
    public uint Version;
    public int FontRevision;
    public int ChecksumAdjustment;
    public ushort Flags;
    public ushort UnitsPerEm;
    public uint Created;
    public int Modified;
    public int XMin;
    public int YMin;
    public ushort XMax;
    public ushort YMax;
    public ushort MacStyle;
    public ushort LowestRecPpem;
    public ushort FontDirectionHint;
    public ushort IndexToLocFormat;
    public ushort GlyphDataFormat;
    public nint MagicNumber;
    public ushort ReservedA;
    public ushort ReservedB;
    public ushort ReservedC;
    public ushort ReservedD;
    public ushort ReservedE;
    public ushort ReservedF;
    public ushort ReservedG;
}
