using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// Represents a forced break.
	/// </summary>
	internal class BreakBox : Box
	{
		/// <summary>
		/// Initializes a new instance of <see cref="BreakBox"/>.
		/// </summary>
		/// <param name="content"><see cref="ContentRange"/> represented by this box.</param>
		/// <param name="container"><see cref="IContainer"/> that contains this box.</param>
		public BreakBox(ContentRange content, IContainer container)
			: base(content, container, BoxType.Inline)
		{ }

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			// A forced break takes up no space and draws nothing; only its place in the layout has
			// an effect.
			return SizeF.Empty;
		}

		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{ }
	}
}
