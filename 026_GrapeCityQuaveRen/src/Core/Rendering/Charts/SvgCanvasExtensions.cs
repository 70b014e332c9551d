/*
 * Draws an SvgImage at an offset by translating the canvas transform for the duration of the
 * drawing and then restoring the previous state.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class SvgCanvasExtensions
    {
        public static void DrawSvg(this IDrawingCanvas canvas, float x, float y, SvgImage img)
        {
            canvas.PushState();
            // Prepending the translation applies the offset in the image's own coordinates before
            // the existing transform.
            canvas.Transform = MatrixEx.Translate(canvas.Transform, x, y, MatrixOrderEx.Prepend);
            img.Draw(canvas);
            canvas.PopState();
        }
    }
}
