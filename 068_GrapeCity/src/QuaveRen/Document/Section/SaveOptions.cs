namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// SaveOptions Enumeration defines options for saving *.rdf documents.
    /// </summary>
    public enum SaveOptions : int
    {
        /// <summary>The document is saved uncompressed (default).</summary>
        Normal = 0,

        /// <summary>The document is saved compressed.</summary>
        Compressed = 1
    }
}
