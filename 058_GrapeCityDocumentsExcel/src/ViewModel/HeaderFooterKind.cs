namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Whether a header/footer part is a header or a footer.
    /// </summary>
    public enum HeaderFooterKind
    {
        Footer,
        Header,
    }
}
