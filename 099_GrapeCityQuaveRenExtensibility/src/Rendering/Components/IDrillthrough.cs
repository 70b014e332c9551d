using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the drill-through action setting.
	/// </summary>
	public interface IDrillthrough
	{
		/// <summary>
        /// Gets the collection of a drill-through action parameters.
        /// </summary>
        DrillthroughParameter[] Parameters { get; }

        /// <summary>
        /// Gets the number of a drill-through action parameters.
        /// </summary>
        int NumberOfParameters { get; }

        /// <summary>
        /// Gets the name (or relative address) of a drill book instance.
        /// </summary>
        string ReportName { get; }

        /// <summary>
        /// Creates the object to access document being probed in.
        /// </summary>
        IDisposable CreatePageDocument();
	}
}
