/*
 * Receives the seven mouse notifications, each carrying a GraphMouseEventArgs, with one method for
 * each of the seven events that IMouseEnabled declares.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
    public interface IMouseHandler
    {
        void OnMouseMove(GraphMouseEventArgs e);

        void OnMouseDown(GraphMouseEventArgs e);

        void OnMouseEnter(GraphMouseEventArgs e);

        void OnMouseHover(GraphMouseEventArgs e);

        void OnMouseLeave(GraphMouseEventArgs e);

        void OnMouseUp(GraphMouseEventArgs e);

        void OnMouseWheel(GraphMouseEventArgs e);
    }
}
