namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The properties of an error bar (ErrorBarModel) that can be set on it: one bit each, as the
    /// other chart property flags (TrendlineProperty, ...) that FlagNode keeps.
    /// </summary>
    internal enum enk
    {
        Direction = 1,
        Type = 2,
        ValueType = 4,
        EndStyle = 8,
        Amount = 16,
        Plus = 32,
        Minus = 64,
    }
}
