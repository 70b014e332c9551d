namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies how the header should repeat on multiple pages or columns.
	/// </summary>
	public enum RepeatStyle
	{
		/// <summary>
		/// Header is not repeated.
		/// </summary>
		None,
		/// <summary>
		/// The content of the group header repeats on every page containing a detail of its group. This setting supports group headers nested at multiple levels.
		/// </summary> 	 
		OnPage,
		/// <summary>
		/// The content of the group header repeats at the top of every column containing a detail of its group. 
        /// This can be used in combination with the OnPage option to repeat at the top of every column and page. 
        /// This setting supports group headers nested at multiple levels.This setting is not applicable for section reports.
		/// </summary>
		OnColumn,

        /// <summary>
        /// 1. The content of the group header will repeat on every page containing details of its group. Only the top-level group header is repeated. Nested group headers are not repeated.
        /// 2. The content of the group header will repeat until its group contains no data rows in a column. This setting is not applicable for section reports.
        /// </summary>
        All,

        /// <summary>
        /// The content of the group header repeats on every page of its group, including pages that contain no detail of the group.
        /// </summary>
        OnPageIncludeNoDetail,
    }
}
