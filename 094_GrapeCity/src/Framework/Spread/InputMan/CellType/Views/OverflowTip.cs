/*
 * Shows a tip element in a window placed over a point, either an explicit location or the
 * element's own position, so the content appears where it sits. The window ignores mouse hit
 * tests, so pointer input falls through to what lies underneath. ShowFrame sizes the frame shape
 * from the element, sets the window region and hosts the element on a backing visual. That visual
 * paints with the system tooltip style when allowed; otherwise it uses an info-coloured fill with
 * a black outline.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

internal class OverflowTip : Tip
{
	internal class TransparentFrameElementContainer : FrameElementContainer
	{
		///<summary>Initializes a new instance of the <see cref="TransparentFrameElementContainer"/> class.</summary>
		public TransparentFrameElementContainer(IElement owner)
			: base(owner) 
		{
			// After the base constructor runs, the frame is removed from the owner's children if
			// it was added there, so the window is not part of the owner's element tree.
			if (owner.Children.Contains(this))
			{
				owner.Children.Remove(this);
			}
		}
		///<inheritdoc/>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
			// WM_NCHITTEST
			if (m.Msg == 0x0084)
			{
				// Answering the hit test with -1 (HTTRANSPARENT) makes Windows pass mouse input to
				// the window underneath.
				m.Result = new IntPtr(-1);
			}
		}
	}

	/// <summary>
	/// True only for the duration of Show(element, location), so ShowFrame uses Location instead of
	/// the element's position.
	/// </summary>
	private bool _isSpecifiedLocation;
	private FrameShape _shape;

	///<inheritdoc/>
	protected override FrameElementContainer OnCreateFrame()
	{
		return new TransparentFrameElementContainer(Owner);
	}
	/// <summary>
	/// Read when Shape is first created and on every paint. Changing it after Shape exists affects
	/// only painting unless Shape is reassigned.
	/// </summary>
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
	private bool _useSystemVisualStyle = true;
	/// <summary>Initializes a new instance of the <see cref="OverflowTip"/> class.</summary>
	/// <param name="owner">An <see cref="IElement"/> that indicates the owner tip.</param>
	public OverflowTip(IElement owner)
		: base(owner)
	{
	}
	internal FrameShape Shape
	{
		get
		{
			if (_shape == null)
			{
				// The default shape is built with the style flag in effect at first access.
				_shape = new DefaultFrameShape(UseSystemVisualStyle);
			}
			return _shape;
		}
		set
		{
			_shape = value;
		}
	}

	///<summary>Gets or sets the size of the tip.</summary>
	public System.Drawing.Size Size
	{
		get { return Frame.Size; }
		set
		{
			Frame.Size = value;
			// Resizing keeps the shape's origin, rebuilds the window region from the new bounds
			// and repaints.
			Shape.Bounds = new System.Drawing.Rectangle(Shape.Bounds.Location, value);
			Frame.Region = Shape.CreateRegion();
			Frame.Refresh();
		}
	}
	///<summary>Gets or sets the location of the tip.</summary>
	public System.Drawing.Point Location
	{
		get { return Frame.Location; }
		set
		{
			Frame.Location = value;
			Frame.Refresh();
		}
	}
	/// <summary>Shows the frame tip.</summary>
	/// <param name="element">An <see cref="IElement"/> to appear.</param>
	/// <param name="location">A <see cref="T:System.Drawing.Point"/> that specify the point to appear.</param>
	public void Show(IElement element, System.Drawing.Point location)
	{
		// The flag is reset in finally, so a failing show cannot leave later shows pinned to this
		// location.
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
	///<inheritdoc/>
	protected override void ShowFrame()
	{
		IVisual visual = ((IChaos)this.Element).Query<IVisual>();
		Shape.ContentBounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, visual.Size);
		Shape.BorderSize = new Padding(1);
		System.Drawing.Rectangle bounds = Shape.Bounds;
		System.Drawing.Rectangle frame = System.Drawing.Rectangle.Empty;
		bounds.Location = System.Drawing.Point.Empty;
		frame.Size = bounds.Size;
		Shape.Bounds = bounds;

		// An explicit location wins; otherwise the frame starts where the element currently sits.
		if (_isSpecifiedLocation)
		{
			frame.Location = Location;
		}
		else
		{
			frame.Location = visual.Location;
		}
		// The element moves to the content offset inside the frame, and the frame moves back by
		// that offset so the content keeps its spot. If the element sat at (50, 20) and the
		// content offset is (1, 1), the frame goes to (49, 19).
		visual.Location = Shape.ContentBounds.Location;
		frame.Offset(-visual.Location.X, -visual.Location.Y);
		System.Drawing.Region region = Shape.CreateRegion();
		Frame.Size = frame.Size;
		Frame.Region = region;
		Frame.Location = frame.Location;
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
	protected virtual void OnPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
	{
		// The themed tooltip background is used only when the renderer is supported and the flag
		// allows it. The fallback fills with the info brush and outlines the region 1 pixel wide
		// in black.
		if (VistaVisualStyleRender.IsSupported && UseSystemVisualStyle)
		{
			VistaVisualStyleRender.DrawBackground(
				e.Context.GdiplusGraphics,
				new System.Drawing.Rectangle(0, 0, Frame.Width, Frame.Height),
				System.Windows.Forms.VisualStyles.VisualStyleElement.ToolTip.Standard.Normal);
		}
		else
		{
			e.Context.GdiGraphics.FillRectangle(
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SystemBrushes.Info,
				new System.Drawing.Rectangle(0, 0, Frame.Width, Frame.Height));
			System.Drawing.Region frameRegion = Frame.Region;
			if (frameRegion != null)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush baseBrush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(System.Drawing.Color.Black);
				IntPtr hRgn = frameRegion.GetHrgn(e.Context.GdiplusGraphics);
				e.Context.GdiGraphics.DeviceContext.FillRegionFrame(baseBrush.Handle, hRgn, new System.Drawing.Size(1, 1));
				frameRegion.ReleaseHrgn(hRgn);
				baseBrush.Dispose();
			}
		}
	}

}
