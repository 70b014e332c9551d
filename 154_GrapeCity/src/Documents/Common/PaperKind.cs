namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Standard paper sizes, numbered as the printing paper kinds; Custom means a size given in points (PaperSizes holds the sizes).
    /// </summary>
    public enum PaperKind
    {
        Custom = 0,
        Letter = 1,
        LetterSmall = 2,
        Tabloid = 3,
        Ledger = 4,
        Legal = 5,
        Statement = 6,
        Executive = 7,
        A3 = 8,
        A4 = 9,
        A4Small = 10,
        A5 = 11,
        B4 = 12,
        B5 = 13
    }
}
