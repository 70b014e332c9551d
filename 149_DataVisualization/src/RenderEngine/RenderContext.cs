/*
 * Holds the drawing style carried through rendering: opacity, fill and stroke colors, stroke width
 * and dash pattern, text color and font settings. The colors are nullable, so each can be left
 * without a value.
 */
using System.Drawing;
using DataVisualization.options;

namespace DataVisualization.RenderEngine
{
    public class RenderContext
    {
        public float Opacity { get; set; }

        public Color? Fill { get; set; }

        public Color? Stroke { get; set; }

        public float StrokeWidth { get; set; }

        public float[] StrokeDashArray { get; set; }

        public Color? TextFill { get; set; }

        public string FontFamily { get; set; }

        public float FontSize { get; set; }

        public int FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public TextDecoration TextDecoration { get; set; }
    }
}
