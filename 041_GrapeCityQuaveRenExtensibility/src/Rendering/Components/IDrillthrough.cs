using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents drillthrough.
    /// </summary>
    public interface IDrillthrough
    {
        /// <summary>
        /// Gets drillthrough parameters.
        /// </summary>
        DrillthroughParameter[] Parameters { get; }

        /// <summary>
        /// Gets number of parameters.
        /// </summary>
        int NumberOfParameters { get; }

        /// <summary>
        /// Gets report anme.
        /// </summary>
        string ReportName { get; }

        /// <summary>
        /// Creates the page document.
        /// </summary>
        IDisposable CreatePageDocument();
    }
}
