/*
 * Switches a Graphics to twips: the page unit becomes points scaled by 1/20, and since a point is
 * 20 twips, one drawing unit equals one twip.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.Tools
{
    /// <summary>
    /// The set of helpers to <see cref="Graphics"/>
    /// </summary>
    internal static class GraphicsExtensions
    {
        public static Graphics TwipsUnit(this Graphics graphics)
        {
            // The multiplier is read before the page unit changes, and it scales only the
            // translation elements 4 and 5 of the matrix, leaving rotation and scale unchanged.
            float sizeMultiplier = graphics.GetTwipsInUnit();
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.PageScale = 1/20f;
            graphics.Transform = new Matrix(
                graphics.Transform.Elements[0], graphics.Transform.Elements[1],
                graphics.Transform.Elements[2], graphics.Transform.Elements[3],
                graphics.Transform.Elements[4] * sizeMultiplier,
                graphics.Transform.Elements[5] * sizeMultiplier);
            // Returns the same instance so calls can be chained.
            return graphics;
        }
    }
}
