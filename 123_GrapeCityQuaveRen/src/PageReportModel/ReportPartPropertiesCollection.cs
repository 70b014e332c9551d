using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a collection of Properties exposed by the report part.
    /// </summary>
    public sealed class ReportPartPropertiesCollection : Collection<ReportPartProperty>
    {
    }

    /// <summary>
    /// Represents a report part property.
    /// </summary>
    public sealed class ReportPartProperty
    {
        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the category in which to display the property.
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// Gets or sets the description of the property.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of the property.
        /// </summary>
        public ReportPartPropertyType PropertyType { get; set; }

        /// <summary>
        /// Gets or sets the name to display in an editor for the property.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the default value of the property.
        /// </summary>
        public ExpressionInfo DefaultValue { get; set; }
    }
}
