/*
 * Represents a br element as an inline box that measures to an empty size and draws nothing, so it
 * contributes no area of its own.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class LineBreakBox: LayoutBox
	{
		public LineBreakBox(ContentRange2 content, ContainerBox container, RenderContext2 context): base(content, container, FormattedText.Layout.BoxType.Inline, context) {}

		protected override SizeF MeasureContent(SizeF maxSize)
		{
			return SizeF.Empty;
		}

		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
		}
	}
}
