/*
 * Abstract base for brushes that paint with tiles, such as ImageBrush; it adds no members of its
 * own.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal abstract class TileBrush : Brush
    {
    }
}
