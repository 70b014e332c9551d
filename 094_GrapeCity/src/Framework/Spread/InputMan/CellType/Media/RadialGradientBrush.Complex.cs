/*
 * Radial form of GradientBrush, using the inherited color stops and mapping mode unchanged.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class RadialGradientBrush : GradientBrush
    {
    }
}
