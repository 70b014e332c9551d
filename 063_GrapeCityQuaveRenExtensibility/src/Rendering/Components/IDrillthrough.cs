using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a drillthrough action to a target report.
	/// </summary>
	public interface IDrillthrough
	{
		/// <summary>
		/// Gets the parameters passed to the target report.
		/// </summary>
		DrillthroughParameter[] Parameters { get; }

		/// <summary>
		/// Gets the number of parameters.
		/// </summary>
		int NumberOfParameters { get; }

		/// <summary>
		/// Gets the name of the target report.
		/// </summary>
		string ReportName { get; }

		/// <summary>
		/// Creates the page document of the target report.
		/// </summary>
		/// <returns>Page document instance.</returns>
		IDisposable CreatePageDocument();
	}
}
