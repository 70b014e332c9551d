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
        Value3 = 3
    }
}
