using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Abstraction for rendering extensions. Major entry point for extensions.
	/// </summary>
	public interface IRenderingExtension
	{
		/// <summary>
		/// Renders the specified report.
		/// </summary>
		void Render(IReport report, StreamProvider streams);

		/// <summary>
		/// Renders the specified report.
		/// </summary>
		/// <param name="report">Report to be rendered.</param>
		/// <param name="streams">Stream provider.</param>
		/// <param name="settings">rendering settings.</param>
		void Render(IReport report, StreamProvider streams, NameValueCollection settings);
	}
}
