using System;
using RangeValidator = GrapeCity.Framework.Spread.InputMan.CellType.EnumHelper;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;

/// <summary>Displays an image which can be a bitmap, metafile, icon, JPEG, GIF, or PNG.</summary>
[DefaultProperty("Image")]
internal class ImagePanel : ControlBase
{
	/// <summary>
	/// Tracks whether OnFrameChanged is currently registered with ImageAnimator, so StartAnimate
	/// never registers or unregisters the same image twice.
	/// </summary>
	private bool animationCurrentlyPlaying;

	private Image imageInstance;

	private PictureBoxSizeMode sizeMode;

	/// <summary>
	/// The size to return to when leaving AutoSize; it is updated on every layout while not
	/// auto-sizing, and AdjustSize restores it.
	/// </summary>
	private Size originalSize;

	private static readonly object EVENT_SIZEMODECHANGED = new object();

	private static readonly object EVENT_IMAGECHANGED = new object();

	/// <summary>
	/// Held only around the BeginInvoke in OnFrameChanged, which ImageAnimator calls from its own
	/// thread.
	/// </summary>
	private object syncThreadLoadLock = new object();

	/// <summary>Occurs when the value of the <see cref="P:ImagePanel.SizeMode" /> property changes.</summary>
	public event EventHandler SizeModeChanged
	{
		add
		{
			base.Events.AddHandler(EVENT_SIZEMODECHANGED, value);
		}
		remove
		{
			base.Events.RemoveHandler(EVENT_SIZEMODECHANGED, value);
		}
	}

	/// <summary>Occurs when the value of the <see cref="P:ImagePanel.Image" /> property changes.</summary>
	public event EventHandler ImageChanged
	{
		add
		{
			base.Events.AddHandler(EVENT_IMAGECHANGED, value);
		}
		remove
		{
			base.Events.RemoveHandler(EVENT_IMAGECHANGED, value);
		}
	}

	/// <summary> Gets or sets the image that is displayed by <see cref="T:ImagePanel" />.</summary>
	/// <returns>An <see cref="T:System.Drawing.Image" /> that represents the image to display, or null if this property has not been set.</returns>
	public Image Image
	{
		get
		{
			return imageInstance;
		}
		set
		{
			SetImage(value);
		}
	}

	[System.ComponentModel.Bindable(false)]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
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

	/// <summary> Indicates how the image is displayed. </summary>
	/// <returns>One of the <see cref="T:System.Windows.Forms.PictureBoxSizeMode" /> values. The default is <see cref="F:System.Windows.Forms.PictureBoxSizeMode.Normal" />.</returns>
	/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">  The value assigned is not one of the <see cref="T:System.Windows.Forms.PictureBoxSizeMode" /> values.</exception>
	[System.ComponentModel.DefaultValue(PictureBoxSizeMode.Normal)]
	public PictureBoxSizeMode SizeMode
	{
		get
		{
			return sizeMode;
		}
		set
		{
			// Accepts 0 through 4, the five PictureBoxSizeMode values from Normal to Zoom; any
			// other integer cast to the enum is rejected.
			if (!RangeValidator.IsValid((int)value, 0, 4))
			{
				throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(PictureBoxSizeMode));
			}
			if (sizeMode != value)
			{
				// AutoSize mode hands sizing to the preferred size; other modes turn AutoSize off
				// and record the current size so AdjustSize keeps it.
				if (value == PictureBoxSizeMode.AutoSize)
				{
					AutoSize = true;
				}
				else
				{
					if (AutoSize)
					{
						AutoSize = false;
					}
					originalSize = Size;
				}
				sizeMode = value;
				// Resize first, then repaint, then notify, so handlers see the final size and
				// image placement.
				AdjustSize();
				Refresh();
				OnSizeModeChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>Initializes a new instance of the <see cref="T:ImagePanel" /> class.</summary>
	public ImagePanel()
	{
		// The panel cannot take focus; double buffering reduces flicker while animated frames
		// redraw.
		SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, value: false);
		SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.DoubleBuffer | GrapeCity.Framework.Views.Controls.ControlStyles.Transparent, value: true);
		originalSize = Size;
	}

	/// <summary>Overrides <see cref="M:System.Windows.Forms.Control.Dispose(System.Boolean)" />.</summary>
	/// <param name="disposing"> <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources. </param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Unregisters from ImageAnimator, which would otherwise keep calling OnFrameChanged on
			// a disposed control.
			StopAnimate();
		}
		base.Dispose(disposing);
	}

	/// <summary>Overrides <see cref="M:System.Windows.Forms.Control.OnVisibleChanged(System.EventArgs)" />.</summary>
	/// <param name="e"> An <see cref="T:System.EventArgs" /> that contains the event data. </param>
	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		// Visibility is one of the conditions for playing, so animation starts or stops here.
		UpdateAnimationState();
	}

	/// <summary>Retrieves the size of a rectangular area into which a control can be fitted.</summary>
	/// <returns>An ordered pair of type <see cref="T:System.Drawing.Size" /> representing the width and height of a rectangle.</returns>
	/// <param name="proposedSize">The custom-sized area for a control.</param>
	protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
	{
		// The preferred size is the image rectangle for the current mode plus padding; in Normal
		// or AutoSize it is the image size, e.g. a 64x32 image with 4px padding gives 72x40.
		System.Drawing.Size size = GetAdjustedPictureBoxBitmapSize(SizeMode).Size;
		return new System.Drawing.Size(size.Width + base.Padding.Horizontal, size.Height + base.Padding.Vertical);
	}

	/// <summary>Overrides <see cref="M:System.Windows.Forms.Control.OnLayout(System.Windows.Forms.LayoutEventArgs)" />.</summary>
	/// <param name="e"> An <see cref="T:System.EventArgs" /> that contains the event data. </param>
	protected override void OnLayout(EventArgs e)
	{
		base.OnLayout(e);
		// These modes place the image from the client size, so a resize must repaint; Normal does
		// not depend on size unless a background image is set.
		if (sizeMode == PictureBoxSizeMode.Zoom || sizeMode == PictureBoxSizeMode.CenterImage || sizeMode == PictureBoxSizeMode.StretchImage || BackgroundImage != null)
		{
			Refresh();
		}
		// Every layout records the current size, so a later AdjustSize outside AutoSize keeps
		// whatever size the control has now.
		originalSize = Size;
	}

	/// <summary>Overrides <see cref="P:System.Windows.Forms.Control.DefaultSize" />.</summary>
	protected override System.Drawing.Size DefaultSize => new System.Drawing.Size(100, 50);

	/// <summary>Raises the <see cref="E:ImagePanel.SizeModeChanged" /> event.</summary>
	/// <param name="e"> An <see cref="T:System.EventArgs" /> that contains the event data. </param>
	protected virtual void OnSizeModeChanged(EventArgs e)
	{
		EventHandler eventHandler = base.Events[EVENT_SIZEMODECHANGED] as EventHandler;
		if (eventHandler != null)
		{
			eventHandler(this, e);
		}
	}

	/// <summary>Raises the <see cref="E:ImagePanel.ImageChanged" /> event.</summary>
	/// <param name="e"> An <see cref="T:System.EventArgs" /> that contains the event data. </param>
	protected virtual void OnImageChanged(EventArgs e)
	{
		EventHandler eventHandler = base.Events[EVENT_IMAGECHANGED] as EventHandler;
		if (eventHandler != null)
		{
			eventHandler(this, e);
		}
	}

	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		base.OnPaintControl(e);
		if (imageInstance != null)
		{
			// Animation is re-checked on each paint, because Parent or Enabled can change without
			// an event shown here; UpdateFrames then moves to the current frame before drawing.
			UpdateAnimationState();
			ImageAnimator.UpdateFrames();
			Rectangle image_rectangle = ImageRectangle;
			e.Context.GdiplusGraphics.DrawImage(imageInstance, image_rectangle);
		}
	}

	/// <summary>Installs a new image.</summary>
	/// <param name="value">The value of the <see cref="P:ImagePanel.Image" /> property.</param>
	private void SetImage(Image value)
	{
		// The old image must be unregistered before the field is replaced, or ImageAnimator would
		// keep animating it with no way to stop it.
		StopAnimate();
		imageInstance = value;
		// A new image changes the preferred size, which matters to an auto-sizing parent even when
		// the mode is not AutoSize.
		OnPreferredSizeChanged(EventArgs.Empty);
		UpdateAnimationState();
		AdjustSize();
		Refresh();
		OnImageChanged(EventArgs.Empty);
	}

	/// <summary>Adjusts the size of the <see cref="T:ImagePanel" />.</summary>
	private void AdjustSize()
	{
		if (sizeMode == PictureBoxSizeMode.AutoSize)
		{
			Size = GetPreferredSize(System.Drawing.Size.Empty);
		}
		else
		{
			Size = originalSize;
		}
	}

	/// <summary>Gets the image coordinate.</summary>
	/// <returns>An ordered pair of type <see cref="T:System.Drawing.Rectangle" /> containing the image coordinate.</returns>
	private Rectangle ImageRectangle => GetAdjustedPictureBoxBitmapSize(sizeMode);

	/// <summary>Gets the size of the image.</summary>
	/// <returns>A value of type <see cref="T:System.Drawing.Rectangle" /> containing the size of the image.</returns>
	/// <param name="imagesizeMode">A <see cref="T:System.Windows.Forms.PictureBoxSizeMode" />.</param>
	private Rectangle GetAdjustedPictureBoxBitmapSize(PictureBoxSizeMode imagesizeMode)
	{
		// Every mode places the image within the padded client area; with no image this padded
		// area is returned as is.
		Rectangle result = AlignmentHelper.DeflateRectangle(ClientRectangle, base.Padding);
		if (imageInstance != null)
		{
			switch (imagesizeMode)
			{
			case PictureBoxSizeMode.Normal:
			case PictureBoxSizeMode.AutoSize:
				result.Size = imageInstance.Size;
				return result;
			case PictureBoxSizeMode.StretchImage:
				return result;
			case PictureBoxSizeMode.CenterImage:
				// The image is centred without being scaled; if it is larger than the area the
				// offset is negative and the image is clipped on both sides.
				result.X += (result.Width - imageInstance.Width) / 2;
				result.Y += (result.Height - imageInstance.Height) / 2;
				result.Size = imageInstance.Size;
				return result;
			case PictureBoxSizeMode.Zoom:
			{
				System.Drawing.Size size = imageInstance.Size;
				// One uniform scale keeps the aspect ratio: a 200x100 image in a 100x100 client
				// area gives min(0.5, 1) = 0.5, so the image is drawn at 100x50 with Y = 25.
				float num = Math.Min((float)base.ClientRectangle.Width / (float)size.Width, (float)base.ClientRectangle.Height / (float)size.Height);
				result.Width = (int)((float)size.Width * num);
				result.Height = (int)((float)size.Height * num);
				// The centring uses the full client rectangle, not the padded one, so padding does
				// not shift a zoomed image.
				result.X = (base.ClientRectangle.Width - result.Width) / 2;
				result.Y = (base.ClientRectangle.Height - result.Height) / 2;
				return result;
			}
			default:
				return result;
			}
		}
		return result;
	}

	private void UpdateAnimationState()
	{
		// Plays only at run time and only while the control is shown, enabled and parented;
		// otherwise the animation is stopped.
		StartAnimate(!DesignMode && Visible && Enabled && Parent != null);
	}

	/// <summary>Disables animation of the current image.</summary>
	private void StopAnimate()
	{
		StartAnimate(play: false);
	}

	/// <summary>Starts or stops animation of the current image.</summary>
	/// <param name="play">Indicates whether call the <see cref="M:System.Drawing.ImageAnimator.Animate(System.Drawing.Image,System.EventHandler)" /> or <see cref="M:System.Drawing.ImageAnimator.StopAnimate(System.Drawing.Image,System.EventHandler)" /> method.</param>
	private void StartAnimate(bool play)
	{
		// Without this check, repeated calls from paints would add the same handler to
		// ImageAnimator many times.
		if (play == animationCurrentlyPlaying)
		{
			return;
		}
		if (play)
		{
			// With no image nothing is registered and the flag stays false, so a later call can
			// still start playing.
			if (imageInstance != null)
			{
				ImageAnimator.Animate(imageInstance, OnFrameChanged);
				animationCurrentlyPlaying = play;
			}
		}
		else if (imageInstance != null)
		{
			ImageAnimator.StopAnimate(imageInstance, OnFrameChanged);
			animationCurrentlyPlaying = play;
		}
	}

	/// <summary>Forces a frame change on a thread.</summary>
	/// <param name="o">An <see cref="T:System.Object" /> that contains the event data.</param>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
	private void OnFrameChanged(object o, EventArgs e)
	{
		// ImageAnimator raises frame changes on a thread other than the UI thread, so the repaint
		// is posted back to the control's thread.
		if (InvokeRequired)
		{
			lock (syncThreadLoadLock)
			{
				BeginInvoke(new EventHandler(OnFrameChanged), o, e);
				return;
			}
		}
		Refresh();
	}
}
