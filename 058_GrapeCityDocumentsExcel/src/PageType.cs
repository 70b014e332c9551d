namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Selects which header or footer set applies. FirstPage takes effect only on page 1; other
    /// pages use OddPage or EvenPage.
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// Represents the odd pages header or footer.
        /// </summary>
        OddPage,
        /// <summary>
        /// Represents the even pages header or footer.
        /// </summary>
        EvenPage,
        /// <summary>
        /// When page 1 of a printout, represents the header or footer for page 1. If you want this page to use the odd page settings, choose the same settings for the odd pages as you choose for the first page.
        /// </summary>
        FirstPage
    }
}
