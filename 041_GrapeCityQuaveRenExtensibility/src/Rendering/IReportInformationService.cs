using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Provides information about the running report.
    /// </summary>
    public interface IReportInformationService
    {
        /// <summary>
        /// Gets the execution time.
        /// </summary>
        DateTime ExecutionTime { get; }
        /// <summary>
        /// Gets the user id.
        /// </summary>
        string UserID { get; }
        /// <summary>
        /// Gets the language.
        /// </summary>
        string Language { get; }
        /// <summary>
        /// Gets the report folder.
        /// </summary>
        string ReportFolder { get; }
        /// <summary>
        /// Gets the report name.
        /// </summary>
        string ReportName { get; }
    }
}
