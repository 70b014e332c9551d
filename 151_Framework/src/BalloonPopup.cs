/// <summary>
/// Shows the element in a balloon-shaped frame: a shape sized to the element, plus a stem whose
/// region is merged into the frame's region. ShowFrame grows the frame by one margin edge to make
/// room for the stem. It places the frame below the owner for a and b, or above it for c and d,
/// with the stem tip a quarter of the owner's width from one side. OnPaint fills the frame with the
/// Info color and outlines the region in black, one pixel wide.
/// </summary>
internal class BalloonPopup : PopupController

{

	private ElementShape shape;
	private ConnectorBase stem;
	private StemPosition position;
	/// <summary>
	/// ShowFrame reads only Bottom (for a and b) and Top (for c and d); the default is 12 pixels on
	/// each side.
	/// </summary>
	private System.Windows.Forms.Padding margin = new System.Windows.Forms.Padding(12);
	public BalloonPopup(GrapeCity.Framework.Views.IElement owner) : base(owner)
	{
	}
	/// <summary>
	/// Shape and Stem default to RectangleShape and StemConnector, each created on first read.
	/// </summary>
	public ElementShape Shape
	{
		get
		{
			if (shape == null)
			{
				shape = new RectangleShape();
			}
			return shape;
		}
		set
		{
			shape = value;
		}
	}
	public ConnectorBase Stem
	{
		get
		{
			if (stem == null)
			{
				stem = new StemConnector();
			}
			return stem;
		}
		set
		{
			stem = value;
		}
	}
	public System.Windows.Forms.Padding Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}
	public StemPosition Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}
	protected override void ShowFrame()
	{
		GrapeCity.Framework.Drawing.IVisual elementVisual = ((GrapeCity.Framework.Views.IChaos)(Element)).Query<GrapeCity.Framework.Drawing.IVisual>();
		GrapeCity.Framework.Drawing.IVisual ownerVisual = ((GrapeCity.Framework.Views.IChaos)(Owner)).Query<GrapeCity.Framework.Drawing.IVisual>();
		Shape.ContentBounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, elementVisual.Size);
		Shape.BorderSize = new System.Windows.Forms.Padding(1);
		System.Drawing.Rectangle shapeBounds = Shape.Bounds;
		System.Drawing.Rectangle frameBounds = System.Drawing.Rectangle.Empty;
		System.Drawing.Point stemEnd = System.Drawing.Point.Empty;
		// Only the size of Shape.Bounds is kept; its origin is reset so the shape starts at the
		// frame's top-left.
		shapeBounds.Location = System.Drawing.Point.Empty;
		// Example with owner 100x20, shape 80x40, ConnectedIndent 10 and margin 12: a gives a
		// frame of 80x52 at (65,20), the shape moved down 12 and stem end (10,0), so the tip sits
		// at owner x 75. c gives a frame at (-45,-52) and stem end (70,52), so the tip sits at
		// owner x 25. Any other value leaves frameBounds empty and stemEnd at 0,0.
		switch (Position)
		{
			case StemPosition.a:
				frameBounds.Size = shapeBounds.Size;
				frameBounds.Height = frameBounds.Height + Margin.Bottom;
				shapeBounds.Y = shapeBounds.Y + Margin.Bottom;
				stemEnd.X = Stem.ConnectedIndent;
				frameBounds.Y = ownerVisual.Size.Height;
				frameBounds.X = ownerVisual.Size.Width - ownerVisual.Size.Width / 4 - Stem.ConnectedIndent;
				break;
			case StemPosition.b:
				frameBounds.Size = shapeBounds.Size;
				frameBounds.Height = frameBounds.Height + Margin.Bottom;
				shapeBounds.Y = shapeBounds.Y + Margin.Bottom;
				stemEnd.X = frameBounds.Width - Stem.ConnectedIndent;
				frameBounds.Y = ownerVisual.Size.Height;
				frameBounds.X = ownerVisual.Size.Width / 4 + Stem.ConnectedIndent - frameBounds.Width;
				break;
			case StemPosition.c:
				frameBounds.Size = shapeBounds.Size;
				frameBounds.Height = frameBounds.Height + Margin.Top;
				stemEnd.Y = frameBounds.Height;
				stemEnd.X = frameBounds.Width - Stem.ConnectedIndent;
				frameBounds.Y = -frameBounds.Height;
				frameBounds.X = ownerVisual.Size.Width / 4 + Stem.ConnectedIndent - frameBounds.Width;
				break;
			case StemPosition.d:
				frameBounds.Size = shapeBounds.Size;
				frameBounds.Height = frameBounds.Height + Margin.Top;
				stemEnd.Y = frameBounds.Height;
				stemEnd.X = Stem.ConnectedIndent;
				frameBounds.Y = -frameBounds.Height;
				frameBounds.X = ownerVisual.Size.Width - ownerVisual.Size.Width / 4 - Stem.ConnectedIndent;
				break;
		}
		// The stem needs the shape bounds and the tip before AddStem builds its part of the
		// region.
		Stem.MainShapeBounds = shapeBounds;
		Stem.EndSpot = stemEnd;
		Shape.Bounds = shapeBounds;
		System.Drawing.Region region = Shape.CreateRegion();
		region = Stem.AddStem(region);
		Frame.Size = frameBounds.Size;
		Frame.Region = region;
		Frame.Location = frameBounds.Location;
		elementVisual.Location = Shape.ContentBounds.Location;
		VisualElement panel = new VisualElement();
		panel.Size = Frame.Size;
		panel.ElementRemoved += (sender, e) =>
		{
			OnPaint(e);
		};
		((GrapeCity.Framework.Views.IElement)Frame).Children.Add(panel);
		panel.Children.Add(Element);
		Frame.Show();
	}
	protected virtual void OnPaint(ClipPaintEventArgs e)
	{
		e.Context.GdiGraphics.FillRectangle(SystemColorBrushes.Info, new System.Drawing.Rectangle(0, 0, Frame.Width, Frame.Height));
		{
			System.Drawing.Region region = Frame.Region;
			if (region != null)
			{
				FrameBrush brush = new FrameBrush(System.Drawing.Color.Black);
				System.IntPtr hrgn = region.GetHrgn(e.Context.GdiplusGraphics);
				e.Context.GdiGraphics.DeviceContext.FillRegionFrame(brush.Handle, hrgn, new System.Drawing.Size(1, 1));
				region.ReleaseHrgn(hrgn);
				((System.IDisposable)brush).Dispose();
			}
		}
	}
}
