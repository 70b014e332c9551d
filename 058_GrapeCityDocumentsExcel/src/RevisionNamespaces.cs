namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Namespace of the revision (xr) attributes, written into part headers and as the xr:uid
    /// attribute's namespace (the one CommentsPartWriter declares).
    /// </summary>
    internal static class RevisionNamespaces
    {
        public const string Uri = "http://schemas.microsoft.com/office/spreadsheetml/2014/revision";
    }
}
