namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// What a bubble's size value sets.
    /// </summary>
    public enum SizeRepresents
    {
        SizeIsWidth,
        SizeIsArea,
    }
}
