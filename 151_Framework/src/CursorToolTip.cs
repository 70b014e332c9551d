/*
 * Shows a tooltip frame under the mouse cursor, or at a given point, and keeps it inside the
 * working area of the screen under the mouse. ShowFrame picks the location, sizes a lazily built
 * shape around the element, clamps the frame to that area and hosts the element in a panel inside
 * the frame. Painting uses the themed tooltip background when visual styles are supported and
 * enabled; otherwise it draws an Info fill with a black one-pixel outline.
 */
using CursorHelper = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.CursorHelper;
internal class CursorToolTip : PopupController

{

	private ElementShape shape;
	/// <summary>
	/// True only during Show(element, location); the finally block there clears it even if Show
	/// throws.
	/// </summary>
	private bool showAtLocation = false;
	private bool useSystemVisualStyle = true;
	public CursorToolTip(GrapeCity.Framework.Views.IElement owner) : base(owner)
	{
	}
	/// <summary>
	/// Created on first read with the UseSystemVisualStyle value of that moment, so later changes
	/// to the flag do not reach an existing shape. OnPaint, though, reads the flag on every paint.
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
			// Changes the frame size and the shape size together and rebuilds the region, keeping
			// the shape's location.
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
	protected override void ShowFrame()
	{
		System.Drawing.Point clientDesktopLocation = Location;
		GrapeCity.Framework.Views.IElementContainer ownerContainer = Owner.Container;
		// An owner that is itself a container is used directly; otherwise its Container is used.
		// The method returns without showing anything when that container is not a Control that is
		// still alive.
		if (Owner is GrapeCity.Framework.Views.IElementContainer)
		{
			ownerContainer = Owner as GrapeCity.Framework.Views.IElementContainer;
		}
		if (!(ownerContainer is System.Windows.Forms.Control) || (ownerContainer as System.Windows.Forms.Control).IsDisposed)
		{
			return;
		}
		if (!showAtLocation)
		{
			System.Drawing.Point cursorPoint = System.Windows.Forms.Control.MousePosition;
			cursorPoint = (ownerContainer as System.Windows.Forms.Control).PointToClient(cursorPoint);
			cursorPoint = GrapeCity.Framework.Views.DisplayDevice.PointContainerToElement(Owner, cursorPoint);
			System.Windows.Forms.Cursor cursor = ownerContainer.Mouse.Cursor;
			// The mouse position is converted from screen to control client to owner element
			// coordinates, then shifted down by what CursorHelper.GetHcursorPdy returns for the
			// current cursor.
			cursorPoint.Y += CursorHelper.GetHcursorPdy(cursor);
			clientDesktopLocation = cursorPoint;
		}
		GrapeCity.Framework.Drawing.IVisual element = ((GrapeCity.Framework.Views.IChaos)(Element)).Query<GrapeCity.Framework.Drawing.IVisual>();
		Shape.ContentBounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, element.Size);
		Shape.BorderSize = new System.Windows.Forms.Padding(1);
		System.Drawing.Rectangle ownerBounds = Shape.Bounds;
		System.Drawing.Rectangle frameBounds = System.Drawing.Rectangle.Empty;
		ownerBounds.Location = System.Drawing.Point.Empty;
		frameBounds.Location = clientDesktopLocation;
		frameBounds.Size = ownerBounds.Size;
		System.Drawing.Rectangle clientDesktopRect = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Control.MousePosition).WorkingArea;
		clientDesktopRect = (ownerContainer as System.Windows.Forms.Control).RectangleToClient(clientDesktopRect);
		clientDesktopRect = GrapeCity.Framework.Views.DisplayDevice.RectangleContainerToElement(Owner, clientDesktopRect);
		// Example with a working area from Y 0 to 600: a 50-high frame at Y 580 ends at 630, so it
		// moves to 550. A 700-high frame would move to -100 and is pinned to 0, still overflowing
		// the bottom. The right edge is handled the same way.
		if (frameBounds.Bottom > clientDesktopRect.Bottom)
		{
			frameBounds.Y = clientDesktopRect.Bottom - frameBounds.Height;
			if (frameBounds.Y < clientDesktopRect.Y)
			{
				frameBounds.Y = clientDesktopRect.Y;
			}
		}
		if (frameBounds.Right > clientDesktopRect.Right)
		{
			frameBounds.X = clientDesktopRect.Right - frameBounds.Width;
			if (frameBounds.X < clientDesktopRect.X)
			{
				frameBounds.X = clientDesktopRect.X;
			}
		}
		Shape.Bounds = ownerBounds;
		System.Drawing.Region region = Shape.CreateRegion();
		Frame.Size = frameBounds.Size;
		Frame.Region = region;
		Frame.Location = frameBounds.Location;
		element.Location = Shape.ContentBounds.Location;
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
}
