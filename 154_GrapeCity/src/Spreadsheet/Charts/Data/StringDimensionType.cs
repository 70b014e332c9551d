namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>A chartex text dimension (cx:strDim type): cat, colorStr, entityId.</summary>
    public enum StringDimensionType
    {
        Category,
        Color,
        EntityId,
    }
}
