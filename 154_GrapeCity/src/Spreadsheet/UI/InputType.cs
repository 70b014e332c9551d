namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Kinds of input ParseInput recognises, as the built-in number format id it gives
    /// (its out builtInNumFmt) for that kind: a plain date 14, date and time 22, h:mm 20,
    /// an elapsed [h]:mm:ss 46. Kinds ParseInput never gives take numbers no id uses.
    /// </summary>
    internal enum InputType
    {
        Date = 14,
        Time = 20,
        DateTime = 22,
        ElapsedTime = 46,
        DateStep = 1000,
        DateTimeStep = 1001,
        TimeStep = 1002,
        TimeZone = 1003,
        TimeZoneStep = 1004,
        ElapsedTimeStep = 1005,
    }
}
