namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// TIFF photometric interpretation values; f marks a value the reader does not handle.
    /// </summary>
    internal enum PhotometricInterpretation
    {
        WhiteIsZero = 0,
        BlackIsZero = 1,
        RGB = 2,
        PaletteColor = 3,
        TransparencyMask = 4,
        a = WhiteIsZero,
        b = BlackIsZero,
        c = RGB,
        d = PaletteColor,
        e = TransparencyMask,
        f = 5
    }
}
