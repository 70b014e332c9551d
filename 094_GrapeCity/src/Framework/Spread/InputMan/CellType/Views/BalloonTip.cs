/*
 * Shows a tip element inside a balloon-shaped window: a frame shape drawn around the content, plus
 * a stem that points back at the owner element. ShowFrame sizes the shape from the tip element and
 * places the window below or above the owner according to Position. It then merges the stem into
 * the window region and hosts the element on a painted backing visual. OnPaint fills that backing
 * and strokes the region outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using Stem = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Stem;


namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

internal class BalloonTip : Tip
{
	/// <summary>
	/// Created on first read as a rectangle frame if none was assigned. ShowFrame rewrites its
	/// content bounds, border and bounds on every show.
	/// </summary>
	private FrameShape _shape;
	private Stem _stem;
	/// <summary>
	/// Extra room between the owner and the balloon body, 12 pixels by default. The first two
	/// quadrants use the bottom value and the other two use the top value.
	/// </summary>
	private Padding _margin = new Padding(12);

	/// <summary>
	/// Selects which of the four placements ShowFrame uses.
	/// </summary>
	private Quadrant _position;

	///<summary>Initializes a new instance of the <see cref="BalloonTip"/> class.</summary>
	///<param name="owner">An <see cref="IElement"/> that indicates the owner tip.</param>
	public BalloonTip(IElement owner)
		: base(owner)
	{
	}
	public FrameShape Shape
	{
		get
		{
			if (_shape == null)
			{
				_shape = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.RectangleFrameShape();
			}
			return _shape;
		}
		set { _shape = value; }
	}
	public Stem Stem
	{
		get
		{
			if (_stem == null)
			{
				_stem = new AngleStem();
			}
			return _stem;
		}
		set { _stem = value; }
	}
	public Padding Margin
	{
		get { return _margin; }
		set { _margin = value; }
	}
	public Quadrant Position
	{
		get { return _position; }
		set { _position = value; }
	}
	///<inheritdoc/>
	protected override void ShowFrame()
	{
		IVisual visual = ((IChaos)this.Element).Query<IVisual>();
		IVisual visualOwner = ((IChaos)this.Owner).Query<IVisual>();
		// Shape.Bounds is read only after the content bounds and the 1-pixel border are set, so it
		// reflects both.
		Shape.ContentBounds = new Rectangle(Point.Empty, visual.Size);
		Shape.BorderSize = new Padding(1);
		Rectangle bounds = Shape.Bounds;
		Rectangle framebounds = Rectangle.Empty;
		Point endSpot = Point.Empty;
		bounds.Location = Point.Empty;
		switch (Position)
		{
			// Balloon below the owner with the stem on its top edge, so the body is pushed down by
			// the margin. With an owner 100 wide and a ConnectedIndent of 10, the frame X is 100 -
			// 25 - 10 = 65 and the stem end is at X 10 inside it, so the stem meets the owner at
			// 75, three quarters across.
			case Quadrant.First:
				framebounds.Size = bounds.Size;
				framebounds.Height += Margin.Bottom;
				bounds.Y += Margin.Bottom;
				endSpot.X = Stem.ConnectedIndent;
				framebounds.Y = visualOwner.Size.Height;
				framebounds.X = visualOwner.Size.Width - visualOwner.Size.Width / 4 - Stem.ConnectedIndent;
				break;
			// Mirror of the first case. With the same numbers the frame X is 25 + 10 - width and
			// the stem end is at width - 10, so the stem meets the owner at 25, a quarter across.
			case Quadrant.Second:
				framebounds.Size = bounds.Size;
				framebounds.Height += Margin.Bottom;
				bounds.Y += Margin.Bottom;
				endSpot.X = framebounds.Width - Stem.ConnectedIndent;
				framebounds.Y = visualOwner.Size.Height;
				framebounds.X = visualOwner.Size.Width / 4 + Stem.ConnectedIndent - framebounds.Width;
				break;
			// Balloon above the owner: the frame is lifted by its whole height, the margin stays
			// at the frame's bottom, and the stem end sits on the frame's bottom edge.
			case Quadrant.Third:
				framebounds.Size = bounds.Size;
				framebounds.Height += Margin.Top;
				endSpot.Y = framebounds.Height;
				endSpot.X = framebounds.Width - Stem.ConnectedIndent;
				framebounds.Y = -framebounds.Height;
				framebounds.X = visualOwner.Size.Width / 4 + Stem.ConnectedIndent - framebounds.Width;
				break;
			case Quadrant.Fourth:
				framebounds.Size = bounds.Size;
				framebounds.Height += Margin.Top;
				endSpot.Y = framebounds.Height;
				endSpot.X = Stem.ConnectedIndent;
				framebounds.Y = -framebounds.Height;
				framebounds.X = visualOwner.Size.Width - visualOwner.Size.Width / 4 - Stem.ConnectedIndent;
				break;
		}
		// The stem needs the body bounds and its end point before AddStem merges it into the shape
		// region.
		Stem.MainShapeBounds = bounds;
		Stem.EndSpot = endSpot;
		Shape.Bounds = bounds;
		Region region = Shape.CreateRegion();
		region = Stem.AddStem(region);
		// Size and region come from the same computed rectangles, so the window is clipped to the
		// balloon and stem outline.
		Frame.Size = framebounds.Size;
		Frame.Region = region;
		Frame.Location = framebounds.Location;
		visual.Location = Shape.ContentBounds.Location;
		// The backing visual covers the whole frame and its Paint handler draws the balloon. The
		// tip element is added as its child so it is drawn on top.
		Visual brush = new Visual();
		brush.Size = Frame.Size;
		brush.Paint += delegate (object sender, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs args)
		{
			this.OnPaint(args);
		};

		((IElement)Frame).Children.Add(brush);
		brush.Children.Add(this.Element);
		Frame.Show();
	}
	protected virtual void OnPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
	{
		e.Context.GdiGraphics.FillRectangle(
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SystemBrushes.Info,
			new Rectangle(0, 0, Frame.Width, Frame.Height));
		Region frameRegion = Frame.Region;
		if (frameRegion != null)
		{
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush baseBrush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(Color.Black);
			// The GDI+ region is turned into a GDI handle so the device context can outline it 1
			// pixel wide in black. The handle and the brush are released right after.
			IntPtr hRgn = frameRegion.GetHrgn(e.Context.GdiplusGraphics);
			e.Context.GdiGraphics.DeviceContext.FillRegionFrame(baseBrush.Handle, hRgn, new Size(1, 1));
			frameRegion.ReleaseHrgn(hRgn);
			baseBrush.Dispose();
		}
	}
}
