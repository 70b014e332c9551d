namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Whether an argument is given as a reference.
    /// </summary>
    public enum RefKind
    {
        None,
        Reference,
    }
}
