/*
 * Lists the four docking sides: bottom, left, right and top.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum Dock
    {
        Bottom,
        Left,
        Right,
        Top
    }
}
