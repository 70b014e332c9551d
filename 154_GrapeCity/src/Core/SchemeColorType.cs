namespace GrapeCity.Core{
    /// <summary>
    /// Stored as a byte. The default, zero, is None for an unset color.
    /// </summary>
    enum SchemeColorType : byte
    {
        None = 0,
        RgbColorModelPercentage = 1,
        RgbColorModelHex = 2,
        HslColor = 3,
        SystemColor = 4,
        ThemeColor = 5,
        PresetColor = 6,
        Indexed = 7,
        // Another name the callers give None (a style entry's colour not set).
        Null = None,
    }
}
