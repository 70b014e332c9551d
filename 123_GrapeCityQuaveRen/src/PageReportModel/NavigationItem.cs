namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines the elements that the customer can add to the document outline. 
    /// Each element in the document map is defined separately by using one DocumentMapEntry element. 
    /// The document map entries do not have to be in the same order as the elements in your report.
    /// </summary>
    public class NavigationItem
    {
        /// <summary>
        /// The report item that is an entry in the document map.
        /// </summary>
        public string ReportItemReference { get; set; }
        /// <summary>
        /// Reference to report item.
        /// </summary>
        public ReportItem ReportItem { get; set; }
    }
}
