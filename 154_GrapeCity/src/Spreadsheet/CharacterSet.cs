namespace GrapeCity.Spreadsheet
{
    /// <summary>A font's character set, numbered as the Windows charsets the file formats store.</summary>
    public enum CharacterSet : byte
    {
        Default = 1,
        ShiftJis = 128,
        Hangul = 129,
        Gb2312 = 134,
        ChineseBig5 = 136,
    }
}
