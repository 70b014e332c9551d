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
        // The character sets of the VDMX ratio records, as their callers write them.
        ANSI_CHARSET = Value0,
        DEFAULT_CHARSET = Value1,
        SYMBOL_CHARSET = Value2,
        OEM_CHARSET = Value3,
    };
}
