/*
 * Two orientations with alias names: LeftToRight, horizontal and x equal Horizontal, while
 * TopBottom, TopToBottom and vertical equal Vertical.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public enum Orientation { Horizontal, Vertical,
    LeftToRight = Horizontal,
    TopBottom = Vertical,
    TopToBottom = Vertical,
    horizontal = Horizontal,
    vertical = Vertical,
    x = Horizontal }
}
