/*
 * Applies a style to a backdrop, a line or a Shape2, with a clone flag on each call, plus Reset.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IStyleApplier {
        Graphics.Backdrop Apply(Graphics.Backdrop backdrop, bool clone);
        Graphics.Line Apply(Graphics.Line line, bool clone);
        Shape2 Apply(Shape2 shape, bool clone);
        void Reset();
    }
}
