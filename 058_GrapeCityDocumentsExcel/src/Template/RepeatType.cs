namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// On which printed pages a template's repeated rows or columns appear.
    /// </summary>
    public enum RepeatType
    {
        None,
        PerPage,
        FirstPage,
        LastPage,
    }
}
