using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    /// <summary>
    /// Represents a box who's type is not known.
    /// </summary>
    internal class UnknownBox : Box
    {
        /// <summary>
        /// Initializes a new instance of <see cref="UnknownBox"/>.
        /// </summary>
        /// <param name="content"><see cref="ContentRange"/> represented by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public UnknownBox(ContentRange content, IContainer container)
            : base(content, container, BoxType.Inline)
        { }

        protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
        {
            // Unknown boxes take no space, so the marker fill below covers whatever size is
            // assigned from elsewhere.
            return SizeF.Empty;
        }

        public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
        {
            // A solid blue rectangle marks unsupported content so it can be seen in the output.
            using (var brush = context.Canvas.CreateSolidBrush(ToColorEx(Color.Blue)))
                context.Canvas.FillRectangle(brush, 0, 0, this.Size.Width, this.Size.Height);
        }
    }
}
