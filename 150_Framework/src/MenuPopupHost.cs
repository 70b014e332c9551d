/*
 * Shows an element in a popup frame, either below the mouse cursor or at a point given to ShowAt,
 * and keeps it inside the working area of the screen under the mouse. ShowFrame sizes a lazily
 * created layout from the element's visual, clamps the position, and sets the frame's size, region
 * and location. It then nests the element in an owner visual whose paint handler draws a themed
 * tooltip background or a filled box with a one-pixel black outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;

internal class MenuPopupHost : ElementHostBase
{
    private LayoutBase2 _layout;
    /// <summary>
    /// True only inside ShowAt. While it is set, ShowFrame keeps the location already held in Inset
    /// instead of following the mouse.
    /// </summary>
    private bool _isSetElementPoint;
    private bool _themeTooltip = true;

    #region Constructors
    
    public MenuPopupHost(IElement element)
        : base(element)
    {
    }
    #endregion

  
    #region Properties
   
    internal LayoutBase2 Layout
    {
        get
        {
            // The layout is created on first read with the Placement value at that moment;
            // changing Placement later does not rebuild it.
            if (this._layout == null)
            { 
                this._layout = new ElementLayout(this.Placement);
            }
            return this._layout;
        }
        set
        {
            this._layout = value;
        }
    }

    public Size Shadow
    {
        get { return this.Frame.FrameSize; }
        // Keeps the layout's clip rectangle the same size as the new frame size, preserving its
        // location, then rebuilds the frame region from the layout before repainting.
        set
        {
            this.Frame.FrameSize = value;
            this.Layout.ClipFrameRectangle = new Rectangle(this.Layout.ClipFrameRectangle.Location, value);
            this.Frame.Region = this.Layout.CreateRegion();
            this.Frame.Refresh();
        }

    }
    public Point Inset
    {
        get { return this.Frame.FrameLocation; }
        set
        {
            this.Frame.FrameLocation = value;
            this.Frame.Refresh();
        }
    }
    public bool Placement
    {
        get
        {
            return this._themeTooltip;
        }
        set
        {
            if (this._themeTooltip != value)
            {
                this._themeTooltip = value;
            }
        }
    }
    #endregion

    #region Methods
    protected override void ShowFrame()
    {

        Point location = this.Inset;

        IElementContainer container = this.Element.Container;
        // If the element is itself a container, it is used instead of its parent. The popup is
        // shown only when that container is a Control that has not been disposed.
        if (this.Element is IElementContainer)
        {
            container = this.Element as IElementContainer;
        }

        if (!(container is Control) || (container as Control).IsDisposed)
        {
            return;
        }
        if (!this._isSetElementPoint)
        {
            // The screen mouse position is converted to container client coordinates and then to
            // element coordinates. It is then moved down by the cursor's height so the popup
            // starts below the cursor.
            Point p = Control.MousePosition;
            p = (container as Control).PointToClient(p);
            p = DisplayDevice.PointContainerToElement(this.Element, p);

            Cursor cursor = container.Mouse.Cursor;
            p.Y += CursorMetrics.GetHeight(cursor);

            location = p;

        }

        //populate the frame
        IVisual visual = ((IChaos)this.CurrentElement).Query<IVisual>();
        this.Layout.FrameRectangle = new Rectangle(Point.Empty, visual.Size);
        this.Layout.FramePadding = new Padding(1);

        // Only the size of the layout's clip rectangle is used; its location is reset to the
        // origin.
        Rectangle frameRectangle = this.Layout.ClipFrameRectangle;
        Rectangle clip = Rectangle.Empty;
        frameRectangle.Location = Point.Empty;
        clip.Location = location;
        clip.Size = frameRectangle.Size;

        Screen screen = Screen.FromPoint(Control.MousePosition);
        Rectangle screenRect = screen.WorkingArea;
        screenRect = (container as Control).RectangleToClient(screenRect);
        screenRect = DisplayDevice.RectangleContainerToElement(this.Element, screenRect);
        //constrain size and location
        if (clip.Bottom > screenRect.Bottom)
        {
            // Example: in a working area 768 high, a popup at Y 700 that is 100 high would end at
            // 800, so it moves up to 668. A popup 900 high would move to -132, so it is pinned at
            // the top and overhangs the bottom instead.
            clip.Y = screenRect.Bottom - clip.Height;
            if (clip.Y < screenRect.Y)
            {
                clip.Y = screenRect.Y;
            }
        }
        if (clip.Right > screenRect.Right)
        {
            // The same rule applies horizontally: when the popup is wider than the working area,
            // its left edge is kept on screen.
            clip.X = screenRect.Right - clip.Width;
            if (clip.X < screenRect.X)
            {
                clip.X = screenRect.X;
            }
        }
        this.Layout.ClipFrameRectangle = frameRectangle;
        System.Drawing.Region frameRegion = this.Layout.CreateRegion();
        this.Frame.FrameSize = clip.Size;
        this.Frame.Region = frameRegion;
        this.Frame.FrameLocation = clip.Location;

        visual.Location = this.Layout.FrameRectangle.Location;
        Visual visualOwner = new Visual();
        visualOwner.Size = this.Frame.FrameSize;
        visualOwner.Paint += this.PrivatePaintOwner;

        ((IElement)this.Frame).Children.Add(visualOwner);
        visualOwner.Children.Add(this.CurrentElement);
        this.Frame.Show();
    }

    public void ShowAt(IElement owner, Point point)
    {
        this._isSetElementPoint = true;
        this.Inset = point;
        try
        {
            this.Hiding(owner);
        }
        finally
        {
            // The flag is cleared in finally, so if Hiding throws, later shows still follow the
            // mouse.
            this._isSetElementPoint = false;
        }
    }

    protected virtual void PaintContent(PaintContextEventArgs e)
    {
        // The themed background is drawn only when visual styles provide it and Placement is true;
        // otherwise the plain fill and outline are used.
        if (ToolTipRenderer.IsAvailable && this.Placement)
        {
            ToolTipRenderer.DrawBackground(e.Context.Graphics, new Rectangle(0, 0, this.Frame.Width, this.Frame.Height), VisualStyleElement.ToolTip.Standard.Normal);
        }
        else
        {
            e.Context.Surface.FillRectangle(SystemUiColors.Info, new Rectangle(0, 0, this.Frame.Width, this.Frame.Height));
            Region r = this.Frame.Region;
            if (r != null)
            {
                ColorFill brush = new ColorFill(Color.Black);
                // The native region handle is released right after the outline is drawn, and the
                // brush is disposed, so no GDI handles are kept between paints.
                IntPtr hrgn = r.GetHrgn(e.Context.Graphics);
                e.Context.Surface.Native.FrameRegion(brush.Handle, hrgn, new Size(1, 1));
                r.ReleaseHrgn(hrgn);
                brush.Dispose();
            }
        }
    }
    private void PrivatePaintOwner(object sender, PaintContextEventArgs e)
    {
        this.PaintContent(e);
    }
    #endregion

}
