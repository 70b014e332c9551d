using System.Collections.Specialized;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Renders a report to output streams.
    /// </summary>
    public interface IRenderingExtension
    {
        /// <summary>
        /// Renders the report.
        /// </summary>
        void Render(IReport report, StreamProvider streams);
        /// <summary>
        /// Renders the report with the specified settings.
        /// </summary>
        void Render(IReport report, StreamProvider streams, NameValueCollection settings);
    }
}
