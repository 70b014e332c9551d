/*
 * Shows an element in a frame above or below its owner element, shifted toward one side, with a
 * strip of Inset height between the content and the owner. ShowFrame sizes a lazily created layout
 * from the content's visual. From Placement and Shadow.Margin it computes the frame bounds and an
 * anchor point, and the shadow cuts the layout's region. The content is then nested in an owner
 * visual painted as a filled box with a one-pixel black outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;

internal class PopupHost : ElementHostBase
{
    private LayoutBase2 _layout;
    private ShadowBase _shadow;
    private Placement _placement;
    /// <summary>
    /// All four sides start at 12, but only Bottom, in the two bottom cases, and Top, in the two
    /// top cases, are read.
    /// </summary>
    private Padding _inset = new Padding(12);
    
    #region Constructors
    public PopupHost(IElement element) : base(element)
    {
        
    }
    #endregion

    #region Properties
    /// <summary>
    /// This property hides the inherited bool. Code that holds this object as an ElementHostBase
    /// still gets the focus check, while this class reads the layout.
    /// </summary>
    public new LayoutBase2 CanActivate
    {
        get
        {
            if (this._layout == null)
            { 
                this._layout = new DefaultLayout();
            }
            return this._layout;
        }
        set
        {
            this._layout = value;
        }
    }
    public ShadowBase Shadow {
        get
        {
            if (this._shadow == null)
            {
                this._shadow = new DefaultShadow();
            }
            return this._shadow;
        }
        set
        {
            this._shadow = value;
        }

    }
    public Padding Inset {
        get
        {
            return this._inset;
        }
        set
        {
            this._inset = value;
        }
    }
    public Placement Placement
    {
        get {  return this._placement; } 
        set {  this._placement = value; } 
    }
    #endregion

    #region Methods
    
    protected override void ShowFrame()
    { 
        IVisual visualContent = ((IChaos)this.CurrentElement).Query<IVisual>();
        IVisual visualPopupOwner = ((IChaos)this.Element).Query<IVisual>();

        //start----------------------------------------------populate the frame 
        
        this.CanActivate.FrameRectangle = new Rectangle(Point.Empty, visualContent.Size);

        this.CanActivate.FramePadding = new Padding(1);

        Rectangle framebounds = this.CanActivate.ClipFrameRectangle;
        Rectangle containerBounds = Rectangle.Empty;
        Point anchor = Point.Empty;

        framebounds.Location = Point.Empty;
        // Placement starts at its enum's zero value. A value outside the four cases leaves the
        // frame empty at the origin and the anchor at (0, 0).
        switch (this.Placement)
        {
        case Placement.Bottom:
            containerBounds.Size = framebounds.Size;
            containerBounds.Height = containerBounds.Height + this.Inset.Bottom;
            framebounds.Y = framebounds.Y + this.Inset.Bottom;
            anchor.X=this.Shadow.Margin;
            containerBounds.Y = visualPopupOwner.Size.Height;
            // Example with an owner 200 wide and 30 high, a margin of 5, an Inset.Bottom of 12 and
            // a 100 by 50 clip frame: the frame is 100 by 62 at (145, 30), the content starts 12
            // below the frame's top, and the anchor is at (5, 0).
            containerBounds.X= visualPopupOwner.Size.Width - visualPopupOwner.Size.Width/4 - this.Shadow.Margin;
            break;
        case Placement.BottomRight:
            containerBounds.Size = framebounds.Size;
            containerBounds.Height = containerBounds.Height + this.Inset.Bottom;
            
            framebounds.Y = framebounds.Y + this.Inset.Bottom;
            anchor.X = containerBounds.Width-this.Shadow.Margin;
            containerBounds.Y = visualPopupOwner.Size.Height;
            // The result is mirrored: the frame ends at a quarter of the owner's width plus the
            // margin. With the numbers above, it starts at X -45, and the anchor is at X 95, one
            // margin in from its right edge.
            containerBounds.X = visualPopupOwner.Size.Width / 4 + this.Shadow.Margin- containerBounds.Width;
            break;
        case Placement.TopRight:
            containerBounds.Size = framebounds.Size;
            containerBounds.Height = containerBounds.Height + this.Inset.Top;
            anchor.Y = containerBounds.Height;
            anchor.X = containerBounds.Width-this.Shadow.Margin;
            // The frame sits above the owner, with Y equal to minus its grown height. The content
            // stays at the top, and the anchor lies on the bottom edge inside the Inset.Top strip.
            containerBounds.Y = -containerBounds.Height;
            containerBounds.X = visualPopupOwner.Size.Width/4 + this.Shadow.Margin - containerBounds.Width;
            break;
        case Placement.TopLeft:
            containerBounds.Size = framebounds.Size;
            containerBounds.Height = containerBounds.Height + this.Inset.Top;
            anchor.Y = containerBounds.Height;
            anchor.X=this.Shadow.Margin;
            containerBounds.Y = -containerBounds.Height;
            containerBounds.X = visualPopupOwner.Size.Width - visualPopupOwner.Size.Width/4 - this.Shadow.Margin;
            break;
        }

        // The shadow receives the content rectangle and the anchor, and its CutTheRegion result
        // replaces the layout's region as the frame region.
        this.Shadow.Region = framebounds;
        this.Shadow.Point = anchor;

        this.CanActivate.ClipFrameRectangle = framebounds;

        System.Drawing.Region frameRegion = this.CanActivate.CreateRegion();
        frameRegion = this.Shadow.CutTheRegion(frameRegion);
        this.Frame.FrameSize = containerBounds.Size;
        this.Frame.Region = frameRegion;
        this.Frame.FrameLocation = containerBounds.Location;

        visualContent.Location = this.CanActivate.FrameRectangle.Location;
        Visual visualOwner = new Visual();
        visualOwner.Size = this.Frame.FrameSize;
        visualOwner.Paint += this.PrivatePaintOwner;
        //^^^^^^^^^^^^^^^^^^^^^^^^END populate the frame
        
        ((IElement)this.Frame).Children.Add(visualOwner);
        visualOwner.Children.Add(this.CurrentElement);
        this.Frame.Show();
    }

    /// <summary>
    /// Painting always uses the plain fill and outline; there is no themed branch here.
    /// </summary>
    protected virtual void PaintContent(PaintContextEventArgs e) {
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
    private void PrivatePaintOwner(object sender, PaintContextEventArgs e)
    {
        this.PaintContent(e);
    }
    #endregion
}
