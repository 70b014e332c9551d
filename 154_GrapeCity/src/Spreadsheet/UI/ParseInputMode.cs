namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Auto is 0 and is the default value.
    /// </summary>
    public enum ParseInputMode : byte
    {
        Auto = 0,
        Formula = 1,
        Value = 2,
        // The callers' other modes: ParseInput tests only Auto and Formula, so these parse the
        // text as a value as Value does (the callers store the value and its number format).
        DateSupported = 3,
        NoFormula = 4,
        Convert = 5,
        Calculate = 6,
        SetHyperlink = 7,
        Formatter = 8,
        /// <summary>
        /// A chart text's formula (Charts' SetFormula): parsed as Auto (a formula from '=', else
        /// a value); the caller keeps a single reference or a string constant.
        /// </summary>
        SingleReferenceOrExpression = 9,
    }
}
