namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Subtotal functions of a pivot field.
    /// </summary>
    internal enum SubtotalKind
    {
        None,
    }
}
