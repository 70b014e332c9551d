namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// The grid's icon set rule, made by SpreadsheetFactoryBridge.CreateIconSetRule. The flag is
    /// the importing one of its twin SpreadDataBarCfRule; 154's icon set rule has no importing
    /// defaults, so it sets nothing.
    /// </summary>
    class SpreadIconSetCfRule : IconSetCfRule
    {
        public SpreadIconSetCfRule(IconSetType iconSet, bool importing) : base(iconSet)
        {
        }
    }
}
