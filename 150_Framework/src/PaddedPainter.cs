/*
 * Paints a padded item through an ItemRenderer and holds two part painters whose edge and
 * alignment pairs come from Mode. A part may carry its own renderer but otherwise borrows the
 * owner's, so each part must have its Owner linked before it paints or measures.
 */
using System.Drawing;
using System.Windows.Forms;

internal class PaddedPainter : BackgroundRenderer
{
	public PartMode Mode = PartMode.b;

	public PartPainter PrimaryPart = new PartPainter();

	public PartPainter SecondaryPart = new PartPainter();

	public PaddedPainter()
	{
		this.PrimaryPart.Owner = this;
		this.SecondaryPart.Owner = this;
		// The parts are configured from the default mode here; the three-argument constructor
		// calls ApplyMode again after it changes Mode.
		this.ApplyMode();
	}

	public PaddedPainter(ItemRenderer renderer, BorderColors colors, PartMode mode)
		: this()
	{
		base.a = renderer;
		base.cbb = colors;
		this.Mode = mode;
		this.ApplyMode();
	}

	/// <summary>
	/// Mode b gives the primary part edge a with alignment b, and the secondary part edge b with
	/// alignment d. Any other mode gives edges d and c with alignments c and a. Assigning Mode
	/// later changes nothing until this runs again.
	/// </summary>
	private void ApplyMode()
	{
		if (this.Mode == PartMode.b)
		{
			this.PrimaryPart.Edge = EdgeKind.a;
			this.PrimaryPart.Alignment = Alignment.b;
			this.SecondaryPart.Edge = EdgeKind.b;
			this.SecondaryPart.Alignment = Alignment.d;
		}
		else
		{
			this.PrimaryPart.Edge = EdgeKind.d;
			this.PrimaryPart.Alignment = Alignment.c;
			this.SecondaryPart.Edge = EdgeKind.c;
			this.SecondaryPart.Alignment = Alignment.a;
		}
	}

	public override void PaintContent(Graphics graphics, Rectangle bounds)
	{
		base.a.DrawPart(graphics, new PaddingState(), bounds);
	}

	internal class PartPainter : BackgroundRenderer
	{
		public PaddedPainter Owner;

		public EdgeKind Edge;

		public Alignment Alignment;

		public Padding Padding;

		public PartPainter()
		{
			this.Padding = Padding.Empty;
			base.a = null;
		}

		public PartPainter(PaddedPainter owner, ItemRenderer renderer, BorderColors colors)
		{
			this.Padding = Padding.Empty;
			this.Owner = owner;
			base.a = renderer;
			base.cbb = colors;
		}

		public Size GetPreferredSize(Size proposedSize)
		{
			// A part made with the parameterless constructor has no renderer and falls back to the
			// owner's, which fails if Owner is unset.
			ItemRenderer renderer = base.a ?? this.Owner.a;
			// Measuring leaves out this part's Padding, while PaintContent passes it into the
			// state.
			PaddingState.PaddedItemState state = new PaddingState.PaddedItemState((ContentModel)base.cbb, this.Alignment, this.Edge);
			return renderer.GetPreferredSize(state, proposedSize);
		}

		public override void PaintContent(Graphics graphics, Rectangle bounds)
		{
			ItemRenderer renderer = base.a ?? this.Owner.a;
			PaddingState.PaddedItemState state = new PaddingState.PaddedItemState((ContentModel)base.cbb, this.Alignment, this.Edge, this.Padding);
			renderer.DrawPart(graphics, state, bounds);
		}
	}
}
