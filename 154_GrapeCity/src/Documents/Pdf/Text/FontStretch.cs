namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// Font widths of the FontStretch entry of a font descriptor; the member names are the PDF names.
    /// </summary>
    public enum FontStretch
    {
        UltraCondensed,
        ExtraCondensed,
        Condensed,
        SemiCondensed,
        Normal,
        SemiExpanded,
        Expanded,
        ExtraExpanded,
        UltraExpanded
    }
}
