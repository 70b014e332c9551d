using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
  /// <summary>
  /// Provides mouse event functionality to receive mouse events.
  /// </summary>
  internal interface IMouseHandler
  {
    /// <summary>
    /// Fired when a mouse moved is detected.
    /// </summary>
    void OnMouseMove(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse down event appeared.
    /// </summary>
    void OnMouseDown(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse enter event appeared.
    /// </summary>
    void OnMouseEnter(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse hover event appeared.
    /// </summary>
    void OnMouseHover(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse leave event appeared.
    /// </summary>
    void OnMouseLeave(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse up event appeared.
    /// </summary>
    void OnMouseUp(GraphMouseEventArgs e);

    /// <summary>
    /// Fired when a mouse wheel event appeared.
    /// </summary>
    void OnMouseWheel(GraphMouseEventArgs e);

  }
}
