namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
    /// <summary>Platform IDs of a font name-table record.</summary>
    internal enum StringPlatform
    {
        Unicode = 0,
        Macintosh = 1,
        Iso = 2,
        Microsoft = 3,
        Custom = 4,
    }

    /// <summary>Platform-specific encoding IDs of a name-table record (the Unicode BMP one is read as UTF-16).</summary>
    internal enum StringPlatformSpecificEncoding
    {
        Symbol = 0,
        UnicodeBmp = 1,
    }
}
