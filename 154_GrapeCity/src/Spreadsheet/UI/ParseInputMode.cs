namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Auto is 0 and is the default value.
    /// </summary>
    public enum ParseInputMode : byte
    {
        Auto = 0,
        Formula = 1,
        Value = 2
    }
}
