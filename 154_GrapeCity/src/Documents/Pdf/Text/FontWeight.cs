namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// Font weights of the FontWeight entry of a font descriptor (100 to 900).
    /// </summary>
    public enum FontWeight
    {
        Thin = 100,
        ExtraLight = 200,
        Light = 300,
        Normal = 400,
        Medium = 500,
        SemiBold = 600,
        Bold = 700,
        ExtraBold = 800,
        Black = 900
    }
}
