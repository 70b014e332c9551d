namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Services
{
    /// <summary>
    /// Represents an information about the report.
    /// </summary>
    public interface IReportInfo
    {
        /// <summary>
        /// Gets or sets the report identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        /// <value>The name of the report.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the report.
        /// </summary>
        /// <value>The type of the report.</value>
        string Type { get; set; }
    }
}
