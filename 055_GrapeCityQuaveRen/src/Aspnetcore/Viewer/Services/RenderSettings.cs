using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Rendering;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
    /// <summary>
    /// Document rendering related settings.
    /// </summary>
    public class RenderSettings
    {
        /// <summary>
        /// Report parameters to set before rendering the report.
        /// </summary>
        public Dictionary<string, object[]> Parameters;
        /// <summary>
        /// Additional report settings.
        /// </summary>
        public Dictionary<string, string> Settings;
        /// <summary>
        /// The interactive actions (drill-through) enabled in the interactive viewer.
        /// </summary>
        public string[] InteractiveActions;
    }
}
