namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Controls how running summary values are scoped.
    /// </summary>
    /// <remarks>
    /// <para>In <see cref="SectionReport"/>, a running summary is restarted at the beginning of each new scope. 
    /// For example, the running value of a control inside the detail of a group resets at the start of each new instance of the group.</para>
    /// </remarks>
    public enum SummaryRunning
    {
        /// <summary>
        /// None. This is the default. 
        /// </summary>
        None,

        /// <summary>
        /// Scope the running summary to a group. The summary resets after a new instance of that group.
        /// </summary>
        Group,

        /// <summary>
        /// Uses Running over the entire report. The summary does not reset.
        /// </summary>
        All
    }
}
