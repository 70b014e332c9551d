/*
 * Draws an SvgImageLite translated by (x, y), restoring the canvas state afterward so the
 * translation does not persist.
 */
namespace GrapeCity.QuaveRen.Drawing
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

    internal static class SvgExtensions
    {
        public static void DrawSvg(this IDrawingCanvas canvas, float x, float y, SvgImageLite img)
        {
            canvas.PushState();
            canvas.Transform = MatrixEx.Translate(canvas.Transform, x, y, MatrixOrderEx.Prepend);
            img.Draw(canvas);
            canvas.PopState();
        }
    }
}
