namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A preset gradient of the fill format API: 0..23 in the Office preset order, as GradientBrush.TryFindPreset and the BIFF8 fill index (166 + n) count them; Unspecified: no preset.</summary>
    public enum PresetGradientType
    {
        Unspecified = -2,
        GradientEarlySunset = 0,
        GradientLateSunset = 1,
        GradientNightfall = 2,
        GradientDaybreak = 3,
        GradientHorizon = 4,
        GradientDesert = 5,
        GradientOcean = 6,
        GradientCalmWater = 7,
        GradientFire = 8,
        GradientFog = 9,
        GradientMoss = 10,
        GradientPeacock = 11,
        GradientWheat = 12,
        GradientParchment = 13,
        GradientMahogany = 14,
        GradientRainbow = 15,
        GradientRainbowII = 16,
        GradientGold = 17,
        GradientGoldII = 18,
        GradientBrass = 19,
        GradientChrome = 20,
        GradientChromeII = 21,
        GradientSilver = 22,
        GradientSapphire = 23,
    }
}
