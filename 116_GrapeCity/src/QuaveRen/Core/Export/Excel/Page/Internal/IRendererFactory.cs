using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Renderer registry which returns IRenderer object for given layout area.
    /// </summary>
    internal interface IRendererFactory
    {
        /// <summary>
        /// Chooses the renderer for the area given.
        /// </summary>
        IRenderer GetRenderer(ILayoutArea area);
    }
}
