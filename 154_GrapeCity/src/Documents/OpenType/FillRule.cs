namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Values 0 to 3. 0 is the default of an unset field.
    /// </summary>
    internal enum FillRule
    {
        Value0 = 0, 
        Value1 = 1, 
        Value2 = 2,
        Value3 = 3,
        // Other names of the members above, as their callers write them.
        a = Value0,
        b = Value1,
        EvenOdd = Value0,
        NonZero = Value1,
        Alternate = Value0,
        Winding = Value1,
    }
}
