/*
 * Groups part painters that each draw one piece of a themed item, using a state built from their
 * colors and the owner's Variant. Every part uses its own ItemRenderer when it has one and
 * otherwise the owner's. Each part reads Variant through its Owner at paint time, so assigning
 * Variant on the owner changes every part's next draw. The whole item is drawn and measured
 * through the owner's renderer with a fresh StateFactory.
 */
using System.Drawing;
using System.Windows.Forms;

internal class ThemedContentPainter : BackgroundRenderer
{
	/// <summary>
	/// Shared base for the parts that carry colors. The parameterless form leaves the renderer
	/// null, so painting falls back to Owner's renderer.
	/// </summary>
	internal abstract class PainterBase : BackgroundRenderer
	{
		public ThemedContentPainter Owner;

		public PainterBase()
		{
			base.a = null;
		}

		public PainterBase(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
		{
			this.Owner = owner;
			base.a = renderer;
			base.cbb = colors;
		}
	}

	internal class PrimaryPainter : PainterBase
	{
		public PrimaryPainter()
		{
		}

		public PrimaryPainter(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
			: base(owner, renderer, colors)
		{
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			// Paints with alignment c when Variant is the default ControlStyle and with d
			// otherwise, but measures with a or b. SecondaryPainter uses the reverse pairs, so
			// each part paints with the alignments the other one measures with.
			StateFactory.DataState state = new StateFactory.DataState((ContentModel)base.cbb, (base.Owner.Variant == default(ControlStyle)) ? Alignment.c : Alignment.d);
			renderer.DrawPart(graphics, state, bounds);
		}

		public Size GetPreferredSize(Size proposedSize)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			StateFactory.DataState state = new StateFactory.DataState((ContentModel)base.cbb, (base.Owner.Variant == default(ControlStyle)) ? Alignment.a : Alignment.b);
			return renderer.GetPreferredSize(state, proposedSize);
		}
	}

	internal class SecondaryPainter : PainterBase
	{
		public SecondaryPainter()
		{
		}

		public SecondaryPainter(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
			: base(owner, renderer, colors)
		{
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			StateFactory.DataState state = new StateFactory.DataState((ContentModel)base.cbb, (base.Owner.Variant == default(ControlStyle)) ? Alignment.a : Alignment.b);
			renderer.DrawPart(graphics, state, bounds);
		}

		public Size GetPreferredSize(Size proposedSize)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			StateFactory.DataState state = new StateFactory.DataState((ContentModel)base.cbb, (base.Owner.Variant == default(ControlStyle)) ? Alignment.c : Alignment.d);
			return renderer.GetPreferredSize(state, proposedSize);
		}
	}

	internal class ImagePainter : PainterBase
	{
		public ImagePainter()
		{
		}

		public ImagePainter(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
			: base(owner, renderer, colors)
		{
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			// The cast keeps Variant's underlying value, so a Variant maps to the Orientation with
			// the same number.
			StateFactory.ContentState state = new StateFactory.ContentState((ContentModel)base.cbb, (Orientation)base.Owner.Variant);
			renderer.DrawPart(graphics, state, bounds);
		}
	}

	internal class IconPainter : PainterBase
	{
		public IconPainter()
		{
		}

		public IconPainter(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
			: base(owner, renderer, colors)
		{
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			StateFactory.ItemState state = new StateFactory.ItemState((ContentModel)base.cbb, (Orientation)base.Owner.Variant);
			renderer.DrawPart(graphics, state, bounds);
		}
	}

	internal class ArrowPainter : PainterBase
	{
		public ArrowPainter()
		{
		}

		public ArrowPainter(ThemedContentPainter owner, ItemRenderer renderer, BorderColors colors)
			: base(owner, renderer, colors)
		{
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? base.Owner.a;
			StateFactory.TextState state = new StateFactory.TextState((ContentModel)base.cbb, (Orientation)base.Owner.Variant);
			renderer.DrawPart(graphics, state, bounds);
		}
	}

	/// <summary>
	/// Does not derive from PainterBase. Its two-argument constructor takes no colors and leaves
	/// cbb untouched, even though PaintContent still casts cbb.
	/// </summary>
	internal class AlignedPainter : BackgroundRenderer
	{
		public ThemedContentPainter Owner;

		public AlignedPainter()
		{
			base.a = null;
		}

		public AlignedPainter(ThemedContentPainter owner, ItemRenderer renderer)
		{
			this.Owner = owner;
			base.a = renderer;
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? this.Owner.a;
			StateFactory.StatusState state = new StateFactory.StatusState((Orientation)this.Owner.Variant, (ContentModel)base.cbb);
			// Measures the state against bounds.Size and places a rectangle of that preferred size
			// at the origin. That rectangle goes to RectangleHelper.g with bounds and MiddleCenter
			// to give the drawing rectangle. For example, with 100x40 bounds and a 16x16 preferred
			// size, the second argument is (0,0,16,16).
			renderer.DrawPart(graphics, state, RectangleHelper.g(bounds, new Rectangle(Point.Empty, renderer.GetPreferredSize(state, bounds.Size)), ContentAlignment.MiddleCenter));
		}
	}

	public ControlStyle Variant;

	public PrimaryPainter TextContent = new PrimaryPainter();

	public SecondaryPainter SecondaryContent = new SecondaryPainter();

	public ImagePainter ImageContent = new ImagePainter();

	public IconPainter IconContent = new IconPainter();

	public ArrowPainter ArrowContent = new ArrowPainter();

	public AlignedPainter AlignedContent = new AlignedPainter();

	/// <summary>
	/// Relies on the field initializers for the parts and links each one to this instance. No
	/// renderer is set, so base.a must be assigned before PaintContent or GetPreferredSize is
	/// called.
	/// </summary>
	public ThemedContentPainter()
	{
		this.TextContent.Owner = this;
		this.TextContent.Owner = this;
		this.SecondaryContent.Owner = this;
		this.ImageContent.Owner = this;
		this.IconContent.Owner = this;
		this.ArrowContent.Owner = this;
		this.AlignedContent.Owner = this;
	}

	/// <summary>
	/// The field initializers have already run, so these lines replace the initial parts with new
	/// ones. The renderer and colors go to the owner only; the new parts keep null renderers and
	/// fall back to this one.
	/// </summary>
	public ThemedContentPainter(ItemRenderer renderer, BorderColors colors, ControlStyle variant)
	{
		this.TextContent = new PrimaryPainter();
		this.SecondaryContent = new SecondaryPainter();
		this.ImageContent = new ImagePainter();
		this.IconContent = new IconPainter();
		this.ArrowContent = new ArrowPainter();
		this.AlignedContent = new AlignedPainter();
		base.a = renderer;
		base.cbb = colors;
		this.Variant = variant;
		this.TextContent.Owner = this;
		this.TextContent.Owner = this;
		this.SecondaryContent.Owner = this;
		this.ImageContent.Owner = this;
		this.IconContent.Owner = this;
		this.ArrowContent.Owner = this;
		this.AlignedContent.Owner = this;
	}

	public override void PaintContent(Graphics graphics, Rectangle bounds)
	{
		// Draws the whole item with a fresh StateFactory, regardless of Variant and the part
		// painters.
		base.a.DrawPart(graphics, new StateFactory(), bounds);
	}

	public Size GetPreferredSize(Size proposedSize)
	{
		return base.a.GetPreferredSize(new StateFactory(), proposedSize);
	}
}
