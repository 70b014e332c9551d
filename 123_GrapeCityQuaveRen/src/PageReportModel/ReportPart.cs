using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Denotes the metadata associated with a report part.
    /// </summary>
    public sealed class ReportPart
    {
        /// <summary>
        /// Gets or sets the name of the report part.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the DisplayName specifies the layout of the report item when it is a data region. 
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description of the report part.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the name of the report item representing the report part. 
        /// </summary>
        public string ReportItemName { get; set; }

        /// <summary>
        /// Gets or sets a value specifying how the report item representing a report part should be sized when inserted.
        /// </summary>
        public ReportPartSizeMode SizeMode { get; set; }

        /// <summary>
        /// Gets or sets the Properties collection exposed by the report part.
        /// </summary>
        public ReportPartPropertiesCollection Properties { get; set; }
    }
}
