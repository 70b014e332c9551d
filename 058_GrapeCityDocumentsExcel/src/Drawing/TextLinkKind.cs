namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// What chart text links to.
    /// </summary>
    public enum TextLinkKind
    {
        TxLink,
    }
}
