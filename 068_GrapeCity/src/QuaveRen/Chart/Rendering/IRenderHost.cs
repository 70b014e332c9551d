/*
 * Holds a settable IRenderable as its Renderer.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IRenderHost {
        IRenderable Renderer { get; set; }
    }
}
