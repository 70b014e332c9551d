/*
 * Selects whether a glow is drawn outside, inside, or both.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art
{
    internal enum GlowingMode { Outer, Inner, Both };
}
