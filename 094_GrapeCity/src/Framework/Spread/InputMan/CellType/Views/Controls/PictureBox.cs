/*
 * Draws one image in a non-selectable, double-buffered, transparent control, placing and scaling
 * it according to the size mode. Assigning an image stops animation on the old image, swaps the
 * image in and tries to start animation on the new one. It then resizes, repaints and raises
 * ImageChanged. _savedSize remembers the last non-AutoSize size, so leaving AutoSize mode can
 * restore it. ImageAnimator reports frame changes through OnFrameChanged, which marshals to the
 * control's thread before repainting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	[DefaultProperty("Image")]
	internal class PictureBox : Control {
		public PictureBox() {
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.Transparent, true);
			// This initial size is what AdjustSize restores if the mode is never AutoSize.
			this._savedSize = this.Size;
		}
	
		/// <summary>
		/// These objects are keys into the Events handler list, one per event.
		/// </summary>
		private static readonly object EventSizeModeChanged = new object();
		private static readonly object EventImageChanged = new object();
		
		#region C7 Issue 556573: InvokeRequired and Application.Run no longer seem to work together.
		private object _internalSyncObject = new object();
		#endregion

		public event EventHandler SizeModeChanged {
			add {
				Events.AddHandler(EventSizeModeChanged, value);
			}
			remove {
				Events.RemoveHandler(EventSizeModeChanged, value);
			}
		}

		public event EventHandler ImageChanged {
			add {
				Events.AddHandler(EventImageChanged, value);
			}
			remove {
				Events.RemoveHandler(EventImageChanged, value);
			}
		}

		/// <summary>
		/// Every assignment goes through InstallNewImage, even for the same image, so it restarts
		/// animation and raises ImageChanged again.
		/// </summary>
		public Image Image {
			get {
				return this._image; 
			}
			set {
				this.InstallNewImage(value);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never), Bindable(false), Browsable(false)]
		public override string Text {
			get { return base.Text; }
			set { base.Text = value; }
		}

		[DefaultValue(PictureBoxSizeMode.Normal)]
		public PictureBoxSizeMode SizeMode {
			get { return _sizeMode; }
			set {
				//valid values are 0x0 to 0x4
				if (!EnumHelper.IsValid((int)value, (int)PictureBoxSizeMode.Normal, (int)PictureBoxSizeMode.Zoom)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(PictureBoxSizeMode)); 
				}


				// Switching to AutoSize turns AutoSize on. Switching away turns it off and records
				// the current size first, so the following AdjustSize keeps that size instead of
				// jumping back.
				if (this._sizeMode != value) {
					if (value == PictureBoxSizeMode.AutoSize) {
						this.AutoSize = true;
					} 
					else {
						if (this.AutoSize) {
							this.AutoSize = false; // AutoSize
						}
						this._savedSize = this.Size;
					}
					this._sizeMode = value;
					this.AdjustSize();
					this.Refresh();
					OnSizeModeChanged(EventArgs.Empty);
				}
			}
		}
	
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Stopping animation unregisters OnFrameChanged from ImageAnimator before the
				// control goes away.
				StopAnimate();
			}
			base.Dispose(disposing);
		}

		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Visibility is one of the conditions Animate checks, so animation is started or
			// stopped here to match.
			Animate();
		}

		protected override Size GetPreferredSize(Size proposedSize)
		{
			// The preferred size is the image rectangle for the current mode plus padding. In
			// Normal or AutoSize mode, a 32x32 image with 2 pixels of padding on each side gives
			// 36x36.
			Size preferredSize = ImageRectangleFromSizeMode(this.SizeMode).Size;
			preferredSize = new Size(preferredSize.Width + this.Padding.Horizontal, preferredSize.Height + this.Padding.Vertical);
			return preferredSize;
		}

		protected override void OnLayout(EventArgs e) {
			base.OnLayout(e);

			// These modes place the image relative to the control's size, so a layout pass must
			// repaint them. Normal mode always draws at the top-left corner at the image's own
			// size.
			if (this._sizeMode == PictureBoxSizeMode.Zoom 
				|| this._sizeMode == PictureBoxSizeMode.StretchImage 
				|| this._sizeMode == PictureBoxSizeMode.CenterImage 
				|| this.BackgroundImage != null) {
				this.Refresh();
			}

			// Recording the laid-out size here lets AdjustSize restore it after a mode change.
			this._savedSize = this.Size;
		}
		
		protected override Size DefaultSize {
			get {
				return new Size(100, 50);
			}
		}

		protected virtual void OnSizeModeChanged(EventArgs e) {
			EventHandler eh = Events[EventSizeModeChanged] as EventHandler;
			if (eh != null) {
				eh(this, e);
			}
		}

		protected virtual void OnImageChanged(EventArgs e) {
			EventHandler eh = Events[EventImageChanged] as EventHandler;
			if (eh != null) {
				eh(this, e);
			}
		}

		protected override void OnPaintControl(PaintEventArgs e) {
			base.OnPaintControl(e);
	
			// Animate re-checks its conditions on each paint. UpdateFrames then advances animated
			// images to their current frame before the draw.
			if (_image != null) {
				Animate();
				ImageAnimator.UpdateFrames();
				e.Context.GdiplusGraphics.DrawImage(_image, ImageRectangle);
			}
		}
		
		#region _image Fields.
		/// <summary>
		/// This flag tracks whether OnFrameChanged is registered with ImageAnimator, so the handler
		/// is never added twice or removed when it was not added.
		/// </summary>
		private bool _currentlyAnimating;
		private Image _image;
		private System.Windows.Forms.PictureBoxSizeMode _sizeMode;
		private Size _savedSize;
 			
		/// <summary>
		/// Animation must stop before _image is replaced, because StopAnimate unregisters using the
		/// current image. AdjustSize runs after the swap so AutoSize can pick up the new image's
		/// size.
		/// </summary>
		private void InstallNewImage(Image value) {
			StopAnimate();
			this._image = value;
			OnPreferredSizeChanged(EventArgs.Empty);
			Animate();
			AdjustSize();
			Refresh();
			OnImageChanged(EventArgs.Empty);
		}
		
		private void AdjustSize() {
			if (_sizeMode == System.Windows.Forms.PictureBoxSizeMode.AutoSize) {
				// In AutoSize mode the control takes the image's size plus padding. In every other
				// mode it goes back to the saved size.
				Size = GetPreferredSize(Size.Empty);
			} else {
				Size = _savedSize;
			}
		}
		
		private Rectangle ImageRectangle {
			get {
				return ImageRectangleFromSizeMode(this._sizeMode);
			}
		}

		private Rectangle ImageRectangleFromSizeMode(PictureBoxSizeMode mode) {
			// With no image, or an unlisted mode, the result is the client area minus padding.
			var clientRect = Alignmentor.DeflateRectangle(this.ClientRectangle, this.Padding);

			if (_image != null) {
				switch(mode) {
					case PictureBoxSizeMode.Normal:
					case PictureBoxSizeMode.AutoSize:
						clientRect.Size = _image.Size;
						return clientRect;
					case PictureBoxSizeMode.StretchImage:
						return clientRect;
					case PictureBoxSizeMode.CenterImage:
						// The spare space is split evenly on both sides. For a padded area of
						// 100x50 and a 40x20 image, the offsets are 30 and 15. A larger image
						// gives negative offsets and overflows on both sides.
						clientRect.X += (clientRect.Width - _image.Width) / 2;
						clientRect.Y += (clientRect.Height - _image.Height) / 2;
						clientRect.Size = _image.Size;
						return clientRect;
					case PictureBoxSizeMode.Zoom:
						Size imageSize = _image.Size;
						// Zoom scales by the smaller of the two ratios and centers the result in
						// the full client area, not the padded one. For a 200x100 client and a
						// 50x50 image, the ratio is 2, giving 100x100 at X 50, Y 0.
						float  resizeRatio = (float) Math.Min((float)base.ClientRectangle.Width / (float)imageSize.Width,(float)base.ClientRectangle.Height/(float)imageSize.Height);
						clientRect.Width = (int) (imageSize.Width * resizeRatio);
						clientRect.Height = (int) (imageSize.Height * resizeRatio);
						clientRect.X = (base.ClientRectangle.Width - clientRect.Width) / 2;
						clientRect.Y = (base.ClientRectangle.Height - clientRect.Height) / 2;
						return clientRect;
				}
			}
			return clientRect;
		}
		#endregion
		
		#region C7 Issue 556573: InvokeRequired and Application.Run no longer seem to work together.
		private void Animate() {
			// Animation is wanted only at run time while the control is visible, enabled and has a
			// parent.
			Animate(!DesignMode && Visible && Enabled && Parent != null );
		}
		
		private void StopAnimate() {
			Animate(false);
		}
		
		private void Animate(bool animate) {
			// Nothing happens unless the requested state differs from the current one. Starting
			// with no image returns without changing the flag, and stopping with no image leaves
			// the flag as it was.
			if (animate != this._currentlyAnimating) {
				if (animate) {
					if (this._image == null) {
						return;
					}
					
					ImageAnimator.Animate(this._image, new EventHandler(this.OnFrameChanged));
					this._currentlyAnimating = animate;
				} 
				else {
					if (this._image != null) {
						ImageAnimator.StopAnimate(this._image, new EventHandler(this.OnFrameChanged));
						this._currentlyAnimating = animate;
					}
				}
			}
			
		}
	
		private void OnFrameChanged(object sender, EventArgs e) {
			// ImageAnimator can raise this callback on another thread. In that case the call is
			// re-posted to the control's thread and handled there, where Refresh can run.
			if (this.InvokeRequired) {
			    // added lock to avoid InvalidAsynchronousStateException "Mark To Completion" if rapidly starts/stops animating
			    lock (this._internalSyncObject) {
				    this.BeginInvoke(new EventHandler(this.OnFrameChanged),
								     new object[] {sender, e});
			    }
			    return;
			}
	
			this.Refresh();
		}
		#endregion
	}
}
