/*
 * Metadata entry for an interactive region that links a layout area to its visual shape, with an
 * optional name.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class InteractiveArea : MetadataDictionaryEntry
    {
        internal InteractiveArea(string id, string name, ILayoutArea forLayoutArea, IVisualShape shape) :
            base(id, name, forLayoutArea, shape)
        {
        }

        /// <summary>
        /// Passes a null name, so the entry carries only the id, the area and the shape.
        /// </summary>
        internal InteractiveArea(string id, ILayoutArea forLayoutArea, IVisualShape shape) : base(id, null, forLayoutArea, shape)
        {
        }
    }
}
