/*
 * Shows a tip element in a popup window at the mouse cursor or at an explicit location, kept
 * inside the screen's working area. ShowFrame finds the control-backed container that supplies
 * coordinates and works out the start point. It sizes the frame from the element through the frame
 * shape, shifts the frame up or left when it would run past the working area, then hosts the
 * element on a painted backing visual. Show(element, location) sets a one-shot flag so that
 * ShowFrame keeps Location instead of following the cursor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using Control = System.Windows.Forms.Control;


namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

internal class ToolTip : Tip
{
	private FrameShape _shape;
	private bool _isSpecifiedLocation;
	private bool _useSystemVisualStyle = true;

	///<summary>Initializes a new instance of the <see cref="ToolTip"/> class.</summary>
	///<param name="owner">An <see cref="IElement"/> that indicates the owner tip.</param>
	public ToolTip(IElement owner)
		: base(owner)
	{
	}
	/// <summary>
	/// Created on first read with the style flag in effect at that time. Later flag changes affect
	/// only painting unless Shape is reassigned.
	/// </summary>
	internal FrameShape Shape
	{
		get
		{
			if (_shape == null)
			{
				_shape = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.DefaultFrameShape(UseSystemVisualStyle);
			}
			return _shape;
		}
		set
		{
			_shape = value;
		}
	}
	///<summary>Gets or sets the size of the tip.</summary>
	public Size Size
	{
		get { return Frame.Size; }
		// Resizing keeps the shape's origin, rebuilds the window region from the new bounds and
		// repaints.
		set
		{
			Frame.Size = value;
			Shape.Bounds = new Rectangle(Shape.Bounds.Location, value);
			Frame.Region = Shape.CreateRegion();
			Frame.Refresh();
		}
	}
	///<summary>Gets or sets the location of the tip.</summary>
	public Point Location
	{
		get { return Frame.Location; }
		set
		{
			Frame.Location = value;
			Frame.Refresh();
		}
	}
	///<summary>Gets or sets a value indicating whether to use the visual style of the underlying operating system.</summary>
	public bool UseSystemVisualStyle
	{
		get { return _useSystemVisualStyle; }
		set
		{
			if (_useSystemVisualStyle != value)
			{
				_useSystemVisualStyle = value;
			}
		}
	}
	///<inheritdoc/>
	protected override void ShowFrame()
	{
		// Location reads the current frame position, which Show(element, location) has just set.
		Point location = Location;
		IElementContainer baseContainer = this.Owner.Container;
		// An owner that is itself a container supplies the coordinates; otherwise its parent
		// container does. Without a live control nothing is shown.
		if (this.Owner is IElementContainer)
		{
			baseContainer = this.Owner as IElementContainer;
		}
		if (!(baseContainer is Control) || (baseContainer as Control).IsDisposed)
		{
			return;
		}
		if (!this._isSpecifiedLocation)
		{
			// The cursor position goes from screen to client to element coordinates, then moves
			// down by the amount CursorHelper reports for the current cursor.
			Point p = Control.MousePosition;
			p = (baseContainer as Control).PointToClient(p);
			p = DisplayDevice.PointContainerToElement(this.Owner, p);
			Cursor cursor = baseContainer.Mouse.Cursor;
			p.Y += CursorHelper.GetHcursorPdy(cursor);
			location = p;
		}
		IVisual visual = ((IChaos)this.Element).Query<IVisual>();
		Shape.ContentBounds = new Rectangle(Point.Empty, visual.Size);
		Shape.BorderSize = new Padding(1);
		Rectangle bounds = Shape.Bounds;
		Rectangle frame = Rectangle.Empty;
		bounds.Location = Point.Empty;
		frame.Location = location;
		frame.Size = bounds.Size;
		// Working area of the screen that holds the mouse, converted into the same element
		// coordinates as the frame.
		Rectangle parentRealArea = Screen.FromPoint(Control.MousePosition).WorkingArea;
		parentRealArea = (baseContainer as Control).RectangleToClient(parentRealArea);
		parentRealArea = DisplayDevice.RectangleContainerToElement(this.Owner, parentRealArea);
		// Only overflow past the bottom and right edges moves the frame. With an area bottom of
		// 600, a frame at Y 580 with height 40 moves to Y 560. A frame taller than the area is
		// pinned to its top instead.
		if (frame.Bottom > parentRealArea.Bottom)
		{
			frame.Y = parentRealArea.Bottom - frame.Height;
			if (frame.Y < parentRealArea.Y)
			{
				frame.Y = parentRealArea.Y;
			}
		}
		// Same rule horizontally: pull left to fit, but never past the area's left edge.
		if (frame.Right > parentRealArea.Right)
		{
			frame.X = parentRealArea.Right - frame.Width;
			if (frame.X < parentRealArea.X)
			{
				frame.X = parentRealArea.X;
			}
		}
		// The shape is placed at the frame origin so that its region lines up with the window.
		Shape.Bounds = bounds;
		Region region = Shape.CreateRegion();
		Frame.Size = frame.Size;
		Frame.Region = region;
		Frame.Location = frame.Location;
		visual.Location = Shape.ContentBounds.Location;
		Visual brush = new Visual();
		brush.Size = Frame.Size;
		brush.Paint += delegate(object sender, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs args)
		{
			this.OnPaint(args);
		};
		((IElement)Frame).Children.Add(brush);
		brush.Children.Add(this.Element);
		Frame.Show();
	}
	///<summary>Shows the frame tip using the specified location.</summary>
	///<param name="element">An <see cref="IElement"/> to appear.</param>
	///<param name="location">A <see cref="Point"/> value indicating the location of the element for the tip element.</param>
	public void Show(IElement element, Point location)
	{
		// Setting Location moves the frame now. The flag, reset in finally, makes ShowFrame keep
		// that position instead of following the cursor.
		_isSpecifiedLocation = true;
		Location = location;
		try
		{
			Show(element);
		}
		finally
		{
			_isSpecifiedLocation = false;
		}
	}
	protected virtual void OnPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
	{
		// The themed tooltip background is used only when supported and enabled. The fallback
		// paints an info-coloured fill and a 1-pixel black outline of the frame region.
		if (VistaVisualStyleRender.IsSupported && UseSystemVisualStyle)
		{
			VistaVisualStyleRender.DrawBackground(
				e.Context.GdiplusGraphics,
				new Rectangle(0, 0, Frame.Width, Frame.Height),
				System.Windows.Forms.VisualStyles.VisualStyleElement.ToolTip.Standard.Normal);
		}
		else
		{
			e.Context.GdiGraphics.FillRectangle(
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SystemBrushes.Info,
				new Rectangle(0, 0, Frame.Width, Frame.Height));
			Region frameRegion = Frame.Region;
			if (frameRegion != null)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush baseBrush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(Color.Black);
				IntPtr hRgn = frameRegion.GetHrgn(e.Context.GdiplusGraphics);
				e.Context.GdiGraphics.DeviceContext.FillRegionFrame(baseBrush.Handle, hRgn, new Size(1, 1));
				frameRegion.ReleaseHrgn(hRgn);
				baseBrush.Dispose();
			}
		}
	}
}
