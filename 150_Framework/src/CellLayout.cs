/*
 * Frames the next render node in a cell: Paint has the renderer draw the part, then gives Next the
 * bounds passed through RectangleHelper.b with the renderer's padding and then Margin, while
 * Transform and InverseTransform apply that padding plus Margin through RectangleHelper.b and
 * RectangleHelper.a.
 */
using System.Drawing;
using System.Windows.Forms;
internal class CellLayout : TransformingRenderNode {
	public CellStyle Style;
	public CellLayout(ItemRenderer renderer, BorderColors colors, CellStyle style) {
		this.a = renderer;
		this.cbb = colors;
		this.Style = style;
	}
	public override Rectangle Transform(Rectangle bounds) {
		return RectangleHelper.b(bounds, this.GetTotalPadding(bounds));
	}
	public override Rectangle InverseTransform(Rectangle bounds) {
		return RectangleHelper.a(bounds, this.GetTotalPadding(bounds));
	}
	/// <summary>
	/// ElementState is rebuilt on each call from the stored colors and Style, so a change to the
	/// public Style field affects the next mapping.
	/// </summary>
	private Padding GetTotalPadding(Rectangle bounds) {
		ElementState state = new ElementState(this.cbb, this.Style);
		Padding padding = this.a.GetPadding(state, bounds);
		return padding + this.Margin;
	}
	public override void Paint(Graphics graphics, Rectangle bounds) {
		ElementState state = new ElementState(this.cbb, this.Style);
		this.a.DrawPart(graphics, state, bounds);
		bounds = RectangleHelper.b(bounds, this.a.GetPadding(state, bounds));
		// 여백
		bounds = RectangleHelper.b(bounds, this.Margin);
		if ((this.Next != null)) {
			this.Next.Paint(graphics, bounds);
		}
	}
}
