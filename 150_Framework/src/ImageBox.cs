/*
 * Displays one Image inside a padded control, placing it by PictureBoxSizeMode and, for animated
 * images, advancing frames through ImageAnimator. Setting Image or SizeMode stops or starts
 * animation, resizes the control through AdjustSize, repaints and raises the matching change
 * event. clientSize holds the size to use outside AutoSize mode, and OnLayout keeps it current.
 * OnPaint gets the target rectangle from CalcPictureBoxRect and draws the current frame, and frame
 * callbacks queue a repaint through OnFrameChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;

[DefaultProperty("Image")]
internal class ImageBox : ControlBase
{
    /// <summary>
    /// True only while OnFrameChanged is registered with ImageAnimator, so Animate registers and
    /// unregisters at most once per state change.
    /// </summary>
    private bool animating;
    private Image image;
    private PictureBoxSizeMode sizeMode;
    /// <summary>
    /// Size to apply when the mode is not AutoSize; OnLayout and the SizeMode setter refresh it
    /// before AdjustSize uses it.
    /// </summary>
    private Size clientSize;
    private object perm;
    /// <summary>
    /// Keys into the inherited Events list, one per event.
    /// </summary>
    private static readonly object EVENT_SIZEMODECHANGED = new object();
    private static readonly object EVENT_IMAGECHANGED = new object();
    public ImageBox()
        : base()
    {
        this.perm = new object();
        SetStyle(ControlStyles.Selectable, false);
        SetStyle(ControlStyles.DoubleBuffer | ControlStyles.Transparent, true);

        // Seeds the remembered size so AdjustSize has a value before the first layout.
        this.clientSize = Size;
    }

    public event EventHandler SizeModeChanged
    {
        add { this.Events.AddHandler(EVENT_SIZEMODECHANGED, value); }
        remove { this.Events.RemoveHandler(EVENT_SIZEMODECHANGED, value); }
    }

    public event EventHandler ImageChanged
    {
        add { this.Events.AddHandler(EVENT_IMAGECHANGED, value); }
        remove { this.Events.RemoveHandler(EVENT_IMAGECHANGED, value); }
    }

    public Image Image
    {
        get
        {
            return this.image;
        }
        set
        {
            this.SetImage(value);
        }
    }
    /// <summary>
    /// Hidden from binding, the property grid and IntelliSense; the value still passes straight to
    /// the base.
    /// </summary>
    [Bindable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
        }
    }
    [DefaultValue(PictureBoxSizeMode.Normal)]
    public PictureBoxSizeMode SizeMode
    {
        get
        {
            return this.sizeMode;
        }
        set
        {
            // Rejects integers cast to the enum that name no member.
            if (!Enum.IsDefined(typeof(PictureBoxSizeMode), value))
            {
                throw new InvalidEnumArgumentException("value", (int)value, typeof(PictureBoxSizeMode));
            }
            if (this.sizeMode != value)
            {
                // Entering AutoSize hands sizing to AutoSize; leaving it turns AutoSize off and
                // captures the current Size so AdjustSize keeps it instead of the image size.
                if (value == PictureBoxSizeMode.AutoSize)
                {
                    this.AutoSize = true;
                }
                else
                {
                    if (this.AutoSize)
                    {
                        this.AutoSize = false;
                    }
                    this.clientSize = this.Size;
                }
                this.sizeMode = value;

                // Runs after sizeMode is stored, since both AdjustSize and the repaint read it.
                AdjustSize();
                Refresh();

                OnSizeModeChanged(EventArgs.Empty);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unregisters from ImageAnimator so frame callbacks stop before the control goes away.
            StopAnimate();
        }
        base.Dispose(disposing);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        // Visibility is one of UpdateAnimateState's conditions, so hiding stops animation and
        // showing restarts it.
        UpdateAnimateState();
    }

    protected override Size GetPreferredSize(Size proposedSize)
    {
        // The image size as drawn in Normal mode plus padding on both sides; proposedSize is
        // ignored. Example: a 64x32 image with padding 2 on each side gives 68x36.
        Size rawSize = CalcPictureBoxRect(PictureBoxSizeMode.Normal).Size;
        return new Size(rawSize.Width + this.RealPadding.Horizontal, rawSize.Height + this.RealPadding.Vertical);
    }

    protected override void OnLayout(EventArgs levent)
    {
        base.OnLayout(levent);

        // These modes place the image relative to the control size, and a background image depends
        // on it too, so a resize needs a repaint.
        if ((this.sizeMode == PictureBoxSizeMode.Zoom)
            || (this.sizeMode == PictureBoxSizeMode.StretchImage)
            || (this.sizeMode == PictureBoxSizeMode.CenterImage)
            || (this.BackgroundImage != null))
        {
            Refresh();
        }

        this.clientSize = Size;
    }

    protected override Size DefaultSize
    {
        get
        {
            return new Size(100, 50);
        }
    }
    protected virtual void OnSizeModeChanged(EventArgs e)
    {
        EventHandler eh = this.Events[EVENT_SIZEMODECHANGED] as EventHandler;
        if (eh != null)
        {
            eh(this, e);
        }
    }

    protected virtual void OnImageChanged(EventArgs e)
    {
        EventHandler eh = this.Events[EVENT_IMAGECHANGED] as EventHandler;
        if (eh != null)
        {
            eh(this, e);
        }
    }

    protected override void OnPaint(PaintContextEventArgs e)
    {
        base.OnPaint(e);

        if (this.image != null)
        {
            // Animation is rechecked on each paint because changes to Enabled and Parent have no
            // handler here; UpdateFrames then moves an animated image to its current frame before
            // drawing.
            UpdateAnimateState();
            if (ImageAnimator.CanAnimate(this.image))
            {
                ImageAnimator.UpdateFrames();
            }
            e.Context.Graphics.DrawImage(this.image, RectContent);
        }
    }

    private void SetImage(Image value)
    {
        // Stops animation while the field still refers to the old image, since Animate unregisters
        // whatever image the field holds; the new image is started afterwards only if the
        // conditions allow.
        StopAnimate();
        this.image = value;
        OnClientSizeChanged(EventArgs.Empty);
        UpdateAnimateState();
        AdjustSize();
        Refresh();
        OnImageChanged(EventArgs.Empty);
    }

    private void AdjustSize()
    {
        // AutoSize takes the preferred size, image plus padding; other modes restore the
        // remembered size.
        if (this.sizeMode == PictureBoxSizeMode.AutoSize)
        {
            Size = GetPreferredSize(Size.Empty);
        }
        else
        {
            Size = this.clientSize;
        }
    }
    private Rectangle RectContent
    {
        get
        {
            return CalcPictureBoxRect(this.sizeMode);
        }
    }

    private Rectangle CalcPictureBoxRect(PictureBoxSizeMode mode)
    {
        // Starts from RectangleHelper.Eliminate of ClientRectangle and RealPadding; with no image,
        // or an unlisted mode, this rectangle is returned unchanged.
        Rectangle result = RectangleHelper.Eliminate(this.ClientRectangle, RealPadding);

        if (this.image != null)
        {
            switch (mode)
            {
                case PictureBoxSizeMode.Normal:
                case PictureBoxSizeMode.AutoSize:
                    // Keeps the top-left corner and the image's own size, so an image larger than
                    // the control is cut off at its edges.
                    result.Size = this.image.Size;
                    return result;
                case PictureBoxSizeMode.StretchImage:
                    return result;
                case PictureBoxSizeMode.CenterImage:
                    // Example: a 100x50 area at 0,0 with a 40x20 image gives X=30, Y=15; a larger
                    // image gets negative offsets and is cropped on both sides.
                    result.X += (result.Width - this.image.Width) / 2;
                    result.Y += (result.Height - this.image.Height) / 2;
                    result.Size = this.image.Size;
                    return result;
                case PictureBoxSizeMode.Zoom:
                    {
                        Size imageSize = this.image.Size;
                        // Scales by the smaller ratio to keep proportions and centres against the
                        // full ClientRectangle. Example: client 100x50 and image 200x50 give
                        // ratios 0.5 and 1, so 100x25 at X=0, Y=12 after integer division.
                        float ratio = Math.Min(((float)this.ClientRectangle.Width / (float)imageSize.Width), ((float)this.ClientRectangle.Height / (float)imageSize.Height));
                        result.Width = (int)(imageSize.Width * ratio);
                        result.Height = (int)(imageSize.Height * ratio);
                        result.X = (this.ClientRectangle.Width - result.Width) / 2;
                        result.Y = (this.ClientRectangle.Height - result.Height) / 2;
                        return result;
                    }
            }
        }
        return result;
    }

    private void UpdateAnimateState()
    {
        // Animates only at run time while the control is visible, enabled and parented.
        Animate(!this.DesignMode && Visible && Enabled && Parent != null);
    }

    private void StopAnimate()
    {
        Animate(false);
    }

    private void Animate(bool animate)
    {
        if (animate != this.animating)
        {
            if (animate)
            {
                // Starting or stopping without an image leaves the flag unchanged, so a later call
                // can still act.
                if (this.image == null)
                {
                    return;
                }
                ImageAnimator.Animate(this.image, new EventHandler(this.OnFrameChanged));
                this.animating = animate;
            }
            else
            {
                if (this.image != null)
                {
                    // A new delegate to the same method and target compares equal, so this removes
                    // the earlier registration.
                    ImageAnimator.StopAnimate(this.image, new EventHandler(this.OnFrameChanged));
                    this.animating = animate;
                }
            }
        }
    }

    private void OnFrameChanged(object o, EventArgs e)
    {
        // ImageAnimator raises frame changes on its own thread, so with a handle the repaint is
        // queued to the control's thread; without one there is nothing to invoke on and Refresh
        // runs directly.
        if (this.IsHandleCreated)
        {
            lock (this.perm)
            {
                this.BeginInvoke(new MethodInvoker(this.Refresh));
            }
        }
        else
        {
            this.Refresh();
        }
    }
}
