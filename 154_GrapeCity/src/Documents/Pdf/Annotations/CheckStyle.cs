namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Defines checkmark style for a single checkbox button.
    /// </summary>
    internal enum CheckStyle
    {
        Check,
        Circle,
        Cross,
        Diamond,
        Square,
        Star,
    }
}
