/*
 * Four docking edges; unlike DockStyle, it has no None or Fill member.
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
