namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Preset texture fills.
    /// </summary>
    public enum PresetTexture
    {
        Papyrus,
        Canvas,
        Denim,
        WovenMat,
        WaterDroplets,
        PaperBag,
        FishFossil,
        Sand,
        GreenMarble,
        WhiteMarble,
        BrownMarble,
        Granite,
        Newsprint,
        RecycledPaper,
        Parchment,
        Stationery,
        BlueTissuePaper,
        PinkTissuePaper,
        PurpleMesh,
        Bouquet,
        Cork,
        Walnut,
        Oak,
        MediumWood,
    }
}
