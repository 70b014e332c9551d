/*
 * Wraps an ItemRenderer as a layout node that paints one part and maps rectangles through the
 * padding the renderer reports for that same rectangle. Each call builds a fresh state object, so
 * nothing is cached between calls.
 */
using System.Windows.Forms;
using System.Drawing;

internal class InsetLayout : TransformingRenderNode
{
	/// <summary>
	/// Works like the outer layout but paints with an EnabledState. Enabled starts true and only
	/// Paint passes it on. Transform and InverseTransform leave the state's flag at its default, so
	/// their results never depend on Enabled.
	/// </summary>
	internal class ToggleInsetLayout : TransformingRenderNode
	{
		internal bool Enabled;

		public ToggleInsetLayout(ItemRenderer renderer, BorderColors colors)
		{
			this.Enabled = true;
			this.a = renderer;
			base.cbb = colors;
		}

		public override void Paint(Graphics graphics, Rectangle bounds)
		{
			PlainState.EnabledState state = new PlainState.EnabledState();
			state.Enabled = this.Enabled;
			this.a.DrawPart(graphics, state, bounds);
		}

		public override Rectangle Transform(Rectangle rect)
		{
			PlainState.EnabledState state = new PlainState.EnabledState();
			return RectangleHelper.b(rect, this.a.GetPadding(state, rect));
		}

		public override Rectangle InverseTransform(Rectangle rect)
		{
			PlainState.EnabledState state = new PlainState.EnabledState();
			return RectangleHelper.a(rect, this.a.GetPadding(state, rect));
		}
	}

	public InsetLayout(ItemRenderer renderer, BorderColors colors)
	{
		this.a = renderer;
		base.cbb = colors;
	}

	public override void Paint(Graphics graphics, Rectangle bounds)
	{
		PlainState state = new PlainState();
		this.a.DrawPart(graphics, state, bounds);
	}

	public override Rectangle Transform(Rectangle rect)
	{
		PlainState state = new PlainState();
		return RectangleHelper.b(rect, this.a.GetPadding(state, rect));
	}

	public override Rectangle InverseTransform(Rectangle rect)
	{
		PlainState state = new PlainState();
		return RectangleHelper.a(rect, this.a.GetPadding(state, rect));
	}
}
