namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>A chartex number dimension (cx:numDim type): val, x, y, size, colorVal.</summary>
    public enum NumericDimensionType
    {
        Value,
        X,
        Y,
        Size,
        Color,
    }
}
