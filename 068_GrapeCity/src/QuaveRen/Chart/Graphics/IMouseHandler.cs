/*
 * Contract for objects that get seven mouse callbacks, each passed one GraphMouseEventArgs; an
 * implementer must define all seven, even the ones it ignores.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public interface IMouseHandler {
        void OnMouseMove(GraphMouseEventArgs e);
        void OnMouseDown(GraphMouseEventArgs e);
        void OnMouseEnter(GraphMouseEventArgs e);
        void OnMouseHover(GraphMouseEventArgs e);
        void OnMouseLeave(GraphMouseEventArgs e);
        void OnMouseUp(GraphMouseEventArgs e);
        void OnMouseWheel(GraphMouseEventArgs e);
    }
}
