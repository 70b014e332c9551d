namespace GrapeCity.iCalendar
{
    /// <summary>The repeat unit of a recurrence rule (the FREQ rule part of iCalendar, RFC 5545).</summary>
    internal enum FrequencyType
    {
        None,
        Secondly,
        Minutely,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
