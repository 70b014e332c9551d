namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Defines checkmark style for a single checkbox button.
    /// </summary>
    public enum CheckStyle
    {
        Check,
        Circle,
        Cross,
        Diamond,
        Square,
        Star,
    }
}
