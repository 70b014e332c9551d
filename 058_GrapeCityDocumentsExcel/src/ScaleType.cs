namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Linear or logarithmic axis scale.
    /// </summary>
    public enum ScaleType
    {
        Linear,
        Logarithmic,
    }
}
