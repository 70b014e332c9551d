namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Which way a template's filled range gets an auto filter (vertical, horizontal).
    /// </summary>
    internal enum AutoFilterMode2
    {
        None,
        V,
        H,
    }
}
