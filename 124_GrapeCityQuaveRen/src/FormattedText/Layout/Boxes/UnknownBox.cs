/*
 * Fallback boxes with a measured size of zero. UnknownBox stands in for content that the factory
 * cannot map to a real box type. It fills its own bounds at the origin in blue, and with the empty
 * measured size that rectangle has zero area unless a subclass overrides Size. BreakBox represents
 * a line-break element: it takes no space and draws nothing.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    internal class UnknownBox : Box
    {
        public UnknownBox(ContentRange content, IContainer container, CreateBoxContext context)
			: base(content, container, BoxType.Inline, context)
		{
		}

        /// <summary>
        /// Returns an empty size, so this box adds no width or height to layout.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            return SizeF.Empty;
        }

        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            using (var brush = context.Canvas.CreateSolidBrush(Color.Blue))
            {
                context.Canvas.FillRectangle(brush, new RectangleF(PointF.Empty, Size));
            }
        }
    }

    internal class BreakBox : Box
    {
        public BreakBox(ContentRange content, IContainer container, CreateBoxContext context)
			: base(content, container, BoxType.Inline, context)
		{
		}

        /// <summary>
        /// Returns an empty size, so the break adds no width or height.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            return SizeF.Empty;
        }

        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            
        }
    }
}
