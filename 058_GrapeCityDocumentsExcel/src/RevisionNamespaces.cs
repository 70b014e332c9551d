namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Namespaces of revision parts.
    /// </summary>
    internal enum RevisionNamespaces
    {
        Uri,
    }
}
