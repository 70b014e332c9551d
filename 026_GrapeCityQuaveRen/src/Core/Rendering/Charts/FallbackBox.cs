/*
 * Supplies a last-resort inline box for content the box factory cannot otherwise place: it
 * measures to an empty size and, when drawn, fills its own Size rectangle with solid blue.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class FallbackBox: LayoutBox
	{
		public FallbackBox(ContentRange2 content, ContainerBox container, RenderContext2 context): base(content, container, FormattedText.Layout.BoxType.Inline, context) {}

		protected override SizeF MeasureContent(SizeF maxSize)
		{
			return SizeF.Empty;
		}
		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
			using (var brush = context.Canvas.CreateSolidBrush(Color.Blue))
				context.Canvas.FillRectangle(brush, new RectangleF(PointF.Empty, Size));
		}
	}
}
