namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Stored in a byte, so values must stay from 0 to 255.
    /// </summary>
    internal enum StrokeCap : byte
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        // Other names of the members above, as their callers write them.
        Base = Value1,
        Ligature = Value2,
        Mark = Value3,
        Component = Value4,
    }
}
