namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Fills a licence notice text (evaluation watermark, licence exceptions) before it is shown:
    /// its {Company}, {Mail}, {PhoneNumber}, {ProductFullName}, {ProductShortName} and
    /// {PurchaseLink} placeholders become the current market's texts (MarketInfo.Current names
    /// the keys, the market table in Resources/MarketInfo.cs holds the texts). Written from its
    /// callers (Workbook, WorkbookDocument, CellRange, HtmlSheetExporter).
    /// </summary>
    internal static class ResourceFormatter
    {
        public static string Format(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            MarketInfo market = MarketInfo.Current;
            return text.Replace("{Company}", Resources.MarketInfo.GetText(market.Company))
                .Replace("{Mail}", Resources.MarketInfo.GetText(market.Mail))
                .Replace("{PhoneNumber}", Resources.MarketInfo.GetText(market.PhoneNumber))
                .Replace("{ProductFullName}", Resources.MarketInfo.GetText(market.ProductFullName))
                .Replace("{ProductShortName}", Resources.MarketInfo.GetText(market.ProductShortName))
                .Replace("{PurchaseLink}", Resources.MarketInfo.GetText(market.PurchaseLink));
        }
    }
}
