// The border renderer contract of the formatted-text boxes, moved unchanged out of Util.Charts.cs (whose chart
// contracts wait for the chart engine).
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// boxside 毎に border style を描画
    /// </summary>
    internal interface BorderRendererBase
    {
        /// <summary>
        /// Draws one side of a box, from start to end, on the canvas.
        /// </summary>
        void DrawBorder(BoxDecoration boxInfo, System.Drawing.PointF start, System.Drawing.PointF end, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide boxSide);
    }
}
