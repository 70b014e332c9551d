/*
 * Delegate type for all seven mouse events that IMouseEnabled declares.
 */
namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  public delegate void GraphMouseEventHandler(object sender, GraphMouseEventArgs e);
#pragma warning restore 1591
}
