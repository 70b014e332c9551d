namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The icon sets of an icon set rule, numbered as the workbook's icon set types (154's IconSetType, the file
    /// format's order), so ThreeArrowsColored is the first and FiveBoxes the last.
    /// </summary>
    public enum ConditionalFormattingIconSetStyle
    {
        ThreeArrowsColored = 1,
        ThreeArrowsGray = 2,
        ThreeFlags = 3,
        ThreeTrafficLightsUnrimmed = 4,
        ThreeTrafficLightsRimmed = 5,
        ThreeSigns = 6,
        ThreeSymbolsCircled = 7,
        ThreeSymbolsUncircled = 8,
        FourArrowsColored = 9,
        FourArrowsGray = 10,
        FourRedToBlack = 11,
        FourRatings = 12,
        FourTrafficLights = 13,
        FiveArrowsColored = 14,
        FiveArrowsGray = 15,
        FiveRatings = 16,
        FiveQuarters = 17,
        ThreeStars = 18,
        ThreeTriangles = 19,
        FiveBoxes = 20,
    }
}
