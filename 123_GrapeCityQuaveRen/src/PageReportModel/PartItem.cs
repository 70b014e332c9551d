using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a report item element in which the contents are derived from a report part definition stored in a library.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class PartItem : ReportItem
    {
        /// <summary>
        /// Gets or sets the library to use to find the definition of the report part. 
        /// </summary>
        public string Library { get; set; }

        /// <summary>
        /// Gets or sets the name of the report part to insert from the library. 
        /// </summary>
        public string ReportPart { get; set; }

        /// <summary>
        /// Gets or sets the name of the top level report item with the ReportItem that 
        /// this report part can overflow into. Default is the parent item.
        /// </summary>
        public string OverflowName { get; set; }

        /// <summary>
        /// Gets or sets a list of Properties that describe the properties of items 
        /// to replace before inserting the report part into the report. Elements defined in the Properties 
        /// list must conform to the ReportPart property definitions. 
        /// </summary>
        public MappedPropertiesCollection Properties { get; set; } = new MappedPropertiesCollection();
    }
}
