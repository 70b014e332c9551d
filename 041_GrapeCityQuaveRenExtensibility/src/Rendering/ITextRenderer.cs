using System.IO;

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Renders report items to text.
    /// </summary>
    public interface ITextRenderer
    {
        /// <summary>
        /// Renders a report item.
        /// </summary>
        void Render(StringWriter stringWriter, IReportItem reportItem);
        /// <summary>
        /// Renders a layout area.
        /// </summary>
        void Render(StringWriter stringWriter, ILayoutArea area);
    }
}
