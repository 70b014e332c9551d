namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Ordinal holds ordinal zero; a null IValueScaleOption.type means unset.
    /// </summary>
    public enum ValueScaleType
    {
        Ordinal,
        Linear,
        Logarithmic,
        Percentage,
        Date
    }
}
