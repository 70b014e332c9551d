namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Paint kinds from 0 to 3. 0 is the default of an unset field.
    /// </summary>
    internal enum SvgPaintType2
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        // Other names of the members above, as their callers write them.
        Horizontal = Value0,
        X = Value0,
        a = Value0,
        Vertical = Value1,
        Y = Value1,
        b = Value1,
        Other = Value2,
        c = Value2,
        Any = Value3,
        d = Value3,
    }
}
