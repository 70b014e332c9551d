namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies how to keep Detail from breaking across page for grouped section report.
    /// </summary>
    public enum GroupKeepTogether
    {
        /// <summary>
        /// The group is not kept together and may split across pages.
        /// </summary>
        None,
        /// <summary>
        /// Keeps the first instance of the detail together with the current instance 
        /// of the group header or footer that has the KeepDetailsTogether property 
        /// set and all subsequent instances of the group header or footer from
        /// breaking to the next page until a change in the group value occurs or 
        /// the report ends.
        /// </summary>
        FirstDetail,
        /// <summary>
        /// Keeps all the instances of the detail together with the current instance 
        /// of the group header or footer that has the KeepDetailsTogether property 
        /// set and all subsequent instances until a change in the group value occurs 
        /// or the report ends.
        /// </summary>
        All,
    }
}
