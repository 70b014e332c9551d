namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using System.Collections.Specialized;

	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

	/// <summary>
	/// Base interface defining all rendering extensions.
	/// </summary>
	public interface IRenderingExtension
	{
		/// <summary>
		/// Renders file structure with existing model root without configuration.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="streams">Target streams where report will be rendered to.</param>
		void Render(IReport report, StreamProvider streams);

		/// <summary>
		/// Renders file structure with existing model root with configuration.
		/// </summary>
		/// <param name="report">Report to render.</param>
		/// <param name="streams">Target streams where report will be rendered to.</param>
		/// <param name="settings">Configuration settings.</param>
		void Render(IReport report, StreamProvider streams, NameValueCollection settings);
	}
}
