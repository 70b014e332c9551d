/// <summary>
/// Shows a tooltip frame around the element, using a ClickThroughFrame as its window and no screen
/// clamping. ShowFrame sizes a lazily built shape and places the frame at Location when called
/// through Show(element, location), otherwise at the element's own location. It then shifts the
/// frame so the content stays on that spot. Painting gives the themed tooltip look, or an Info fill
/// with a black outline.
/// </summary>
internal class ToolTipPopup : PopupController

{

	protected override ElementFrame OnCreateFrame()
	{
		// Every frame of this controller is a ClickThroughFrame built for the owner.
		return new ToolTipPopup.ClickThroughFrame(Owner);
	}
	public bool UseSystemVisualStyle
	{
		get
		{
			return useSystemVisualStyle;
		}
		set
		{
			if (useSystemVisualStyle != value)
			{
				useSystemVisualStyle = value;
			}
		}
	}
	private bool useSystemVisualStyle = true;
	public ToolTipPopup(GrapeCity.Framework.Views.IElement owner) : base(owner)
	{
	}
	private ElementShape shape;
	/// <summary>
	/// Built on first read with the UseSystemVisualStyle value of that moment.
	/// </summary>
	internal ElementShape Shape
	{
		get
		{
			if (shape == null)
			{
				shape = new VisualStyleRectangleShape(UseSystemVisualStyle);
			}
			return shape;
		}
		set
		{
			shape = value;
		}
	}
	public System.Drawing.Size Size
	{
		get
		{
			return Frame.Size;
		}
		set
		{
			Frame.Size = value;
			Shape.Bounds = new System.Drawing.Rectangle(Shape.Bounds.Location, value);
			Frame.Region = Shape.CreateRegion();
			Frame.Refresh();
		}
	}
	public System.Drawing.Point Location
	{
		get
		{
			return Frame.Location;
		}
		set
		{
			Frame.Location = value;
			Frame.Refresh();
		}
	}
	private bool showAtLocation = false;
	/// <summary>
	/// Location is set before Show so ShowFrame can read it back; the flag is cleared in finally
	/// even when Show throws.
	/// </summary>
	public void Show(GrapeCity.Framework.Views.IElement element, System.Drawing.Point location)
	{
		showAtLocation = true;
		Location = location;
		try
		{
			Show(element);
		}
		finally
		{
			showAtLocation = false;
		}
	}
	protected override void ShowFrame()
	{
		GrapeCity.Framework.Drawing.IVisual element = ((GrapeCity.Framework.Views.IChaos)(Element)).Query<GrapeCity.Framework.Drawing.IVisual>();
		Shape.ContentBounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, element.Size);
		Shape.BorderSize = new System.Windows.Forms.Padding(1);
		System.Drawing.Rectangle ownerBounds = Shape.Bounds;
		System.Drawing.Rectangle frameBounds = System.Drawing.Rectangle.Empty;
		ownerBounds.Location = System.Drawing.Point.Empty;
		frameBounds.Size = ownerBounds.Size;
		Shape.Bounds = ownerBounds;
		if (showAtLocation)
		{
			frameBounds.Location = Location;
		}
		else
		{
			// The element's location must be read here, before the next line moves the element to
			// the content origin.
			frameBounds.Location = element.Location;
		}
		element.Location = Shape.ContentBounds.Location;
		// Shifting by the content offset keeps the content where the element or Location was: an
		// element at (100,50) with content at (1,1) gives a frame at (99,49).
		frameBounds.Offset(-element.Location.X, -element.Location.Y);
		System.Drawing.Region region = Shape.CreateRegion();
		Frame.Size = frameBounds.Size;
		Frame.Region = region;
		Frame.Location = frameBounds.Location;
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
		if (VisualStyleHelper.IsSupported && UseSystemVisualStyle)
		{
			VisualStyleHelper.DrawBackground(e.Context.GdiplusGraphics, new System.Drawing.Rectangle(0, 0, Frame.Width, Frame.Height), System.Windows.Forms.VisualStyles.VisualStyleElement.ToolTip.Standard.Normal);
		}
		else
		{
			e.Context.GdiGraphics.FillRectangle(SystemColorBrushes.Info, new System.Drawing.Rectangle(0, 0, Frame.Width, Frame.Height));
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
	/// <summary>
	/// Frame that keeps itself out of the owner's Children and overrides the result of one window
	/// message.
	/// </summary>
	internal class ClickThroughFrame : ElementFrame
	{
		public ClickThroughFrame(GrapeCity.Framework.Views.IElement owner) : base(owner)
		{
			// Takes the frame back out if the base constructor left it among the owner's children.
			if (owner.Children.Contains(this))
			{
				owner.Children.Remove(this);
			}
		}
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
			// For message 132, the result set by the base handler is replaced with -1.
			if (m.Msg == 132)
			{
				m.Result = new System.IntPtr(-1);
			}
		}
	}
}
