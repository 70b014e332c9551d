namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines &lt;DrillthroughReport&gt; configuration.
	/// </summary>
	public interface IDrillthrough
	{
		/// <summary>
		/// Gets the value that contain query string or URL.
		/// </summary>
		DrillthroughParameter[] Parameters { get; }

		/// <summary>
		/// Gets value that identifies number of parameters in collection of parameters.
		/// </summary>
		int NumberOfParameters { get; }

		/// <summary>
		/// Gets the value that identifies the report name of the report to be rendered.
		/// </summary>
		string ReportName { get; }
	}
}
