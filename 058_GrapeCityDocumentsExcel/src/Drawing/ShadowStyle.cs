namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Styles of a shadow.
    /// </summary>
    public enum ShadowStyle
    {
        OuterShadow,
    }
}
