/*
 * Shows an element in a frame that lets mouse hit tests pass through, placed either at the
 * element's current location or at a point given to ShowAt. ShowFrame sizes a lazily created
 * layout from the element's visual and positions the frame from the chosen point. It then wraps
 * the element in an owner visual that paints a themed tooltip background or a filled box with a
 * one-pixel outline. CanActivate here is a caller-set bool that hides the base focus check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Windows;

internal class TooltipPopupHost : ElementHostBase
{
    private bool _isSetElementPoint;
    private LayoutBase2 _layout;
    private bool _themeTooltip = true;

    #region Constructors
    public TooltipPopupHost(IElement element) : base(element)
    {
        
    }
    /// <summary>
    /// Replaces the base CaptureReleaseContainer, so this frame does not release capture on button
    /// release; instead, hit tests pass through it.
    /// </summary>
    protected override FrameElementContainer CreateFrame()
    {
        return new TransparentHitContainer(this.Element);
    }

    #endregion

    #region Properties
    /// <summary>
    /// Defaults to true. It selects the themed background in PaintContent and is passed to the
    /// layout when Shadow is first created.
    /// </summary>
    public new bool CanActivate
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

    internal LayoutBase2 Shadow
    {
        get
        {
            // The layout is created once on first read; later CanActivate changes do not reach it.
            if (this._layout == null)
            {
                this._layout = new ElementLayout(this.CanActivate);
            }
            return this._layout;
        }
        set
        {
            this._layout = value;
        }
    }
    public Size Inset
    {
        get { return this.Frame.FrameSize; }
        set
        {
            this.Frame.FrameSize = value;
            this.Shadow.ClipFrameRectangle = new Rectangle(this.Shadow.ClipFrameRectangle.Location, value);
            this.Frame.Region = this.Shadow.CreateRegion();
            this.Frame.Refresh();
        }

    }
    public Point Placement
    {
        get { return this.Frame.FrameLocation; }
        set
        {
            this.Frame.FrameLocation = value;
            this.Frame.Refresh();
        }
    }
    #endregion

   
    #region Methods

    public void ShowAt(IElement owner, Point point)
    {
        this._isSetElementPoint = true;
        this.Placement = point;
        try
        {
            this.Hiding(owner);
        }
        finally
        {
            this._isSetElementPoint = false;
        }
    }
    
    protected override void ShowFrame()
    {
        IVisual targetVisual = ((IChaos)this.CurrentElement).Query<IVisual>();

        //populate the frame
        this.Shadow.FrameRectangle = new Rectangle(Point.Empty, targetVisual.Size);
        this.Shadow.FramePadding = new Padding(1);

        Rectangle clip = this.Shadow.ClipFrameRectangle;
        Rectangle region = Rectangle.Empty;
        clip.Location = Point.Empty;
        region.Size = clip.Size;
        this.Shadow.ClipFrameRectangle = clip;
        // The point from ShowAt, stored as the frame location, takes priority. Otherwise the
        // element's own location is read here, before the line below overwrites it.
        if (this._isSetElementPoint)
        {
            region.Location = this.Placement;
        }
        else
        {
            region.Location = targetVisual.Location ;
        }
        targetVisual.Location = this.Shadow.FrameRectangle.Location;
        // The frame location becomes the chosen point minus the content's offset inside the frame;
        // for example, (100, 50) with an offset of (1, 1) gives (99, 49).
        region.Offset(-targetVisual.Location.X, -targetVisual.Location.Y);
        System.Drawing.Region frameRegion = this.Shadow.CreateRegion();
        this.Frame.FrameSize = region.Size;
        this.Frame.Region = frameRegion;
        this.Frame.FrameLocation = region.Location;

        Visual overlay = new Visual();
        overlay.Size = this.Frame.FrameSize;
        overlay.Paint += this.PrivatePaintOwner;

        ((IElement)this.Frame).Children.Add(overlay);
        overlay.Children.Add(this.CurrentElement);
        this.Frame.Show();
    }

    protected virtual void PaintContent(PaintContextEventArgs e)
    {
        // Same drawing rule as the menu host, but keyed on CanActivate instead of Placement.
        if (ToolTipRenderer.IsAvailable && this.CanActivate)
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

    #region class TransparentHitContainer
    internal class TransparentHitContainer : FrameElementContainer
    {
        private const int WM_NCHITTEST = 0x0084;
        private const int HTTRANSPARENT = -1;

        public TransparentHitContainer(IElement element)
            : base(element)
        {
            // If the base constructor left this container in the element's child list, it is taken
            // out, so the element does not list its own frame as a child.
            if (element.Children.Contains(this))
            {
                element.Children.Remove(this);
            }
        }
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Setting HTTRANSPARENT after base processing makes Windows send the hit test on to
            // underlying windows of the same thread, so the mouse acts through the frame.
            if (m.Msg == WM_NCHITTEST)
            {
                m.Result = new IntPtr(HTTRANSPARENT);

            }
        }
    }
    #endregion
}
