namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Not marked Flags, but the single specifiers are bits. All is 142 = 128 + 8 + 4 + 2: Headers,
    /// Data and Totals plus bit 128, without ThisRow or RowHeaders.
    /// </summary>
    public enum StructuredItemSpecifiers : byte
    {
        Default = 0,
        None = Default,
        All = 142,
        Data = 4,
        Headers = 2,
        Totals = 8,
        ThisRow = 16,
        RowHeaders = 32,
        // StructuredReferenceNoItems (154) tests it as a bit; the next free one (BIFF8's row type 1 is read as All).
        ClosedRange = 1,
    }
}
