namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Directions in which a template keeps a block on one page.
    /// </summary>
    public enum KeepTogetherMode
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }
}
