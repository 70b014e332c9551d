namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Byte-backed values. 0 is the default of an unset field.
    /// </summary>
    internal enum StrokeJoin : byte
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    };
}
