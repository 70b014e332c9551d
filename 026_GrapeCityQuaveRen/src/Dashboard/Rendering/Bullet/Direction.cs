/*
 * Two-value direction enum, Forward or Backward, declared for bullet rendering.
 */
namespace GrapeCity.QuaveRen.Dashboard.Rendering.Bullet
{
    internal enum Direction
    {
        Forward,
        Backward,
    }
}
