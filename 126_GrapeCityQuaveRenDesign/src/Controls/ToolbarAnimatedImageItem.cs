using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// This class creates a control that appears as an animated gif.
	/// </summary>
	internal sealed class ToolbarAnimatedImageItem : ToolbarExItem
	{
		private bool _isDisposed;
		private Bitmap _waitImage;
		private bool _currentlyAnimating;

		public ToolbarAnimatedImageItem()
		{
			_waitImage = Resources.CommonResources.wait;
			// As in OnPaint, a missing image leaves the item empty and unanimated.
			if (_waitImage == null)
				return;
			Bounds = new Rectangle(0, 0, _waitImage.Width, _waitImage.Height);
			ImageAnimator.Animate(_waitImage, FrameChangedHandler);
			_currentlyAnimating = true;
		}

		private void FrameChangedHandler(object sender, EventArgs e)
		{
			// Frame changes arrive off the UI thread, so the repaint is marshalled with
			// BeginInvoke, which needs a live parent with a created handle.
			var parent = Parent;
			if (parent != null && !parent.Disposing && !parent.IsDisposed && parent.IsHandleCreated)
				parent.BeginInvoke(new MethodInvoker(() => parent.Invalidate(Bounds)));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			AnimateImage();

			if (_waitImage != null)
			{
				// Advance to the frame that is due now before drawing.
				ImageAnimator.UpdateFrames(_waitImage);
				e.Graphics.DrawImage(_waitImage, Bounds);
			}
		}

		/// <summary>
		/// Animates the image while the item is visible and enabled,
		/// and stops the animation otherwise.
		/// </summary>
		private void AnimateImage()
		{
			AnimateImage(Visible && Enabled);
		}

		/// <summary>
		/// Start and stop animation.
		/// </summary>
		private void AnimateImage(bool animate)
		{
			// Skip when nothing changes, so the handler is not added twice or removed when it was
			// never added.
			if (animate == _currentlyAnimating) return;

			if (animate)
			{
				if (_waitImage != null)
				{
					ImageAnimator.Animate(_waitImage, FrameChangedHandler);
					_currentlyAnimating = animate;
				}
			}
			else if (_waitImage != null)
			{
				ImageAnimator.StopAnimate(_waitImage, FrameChangedHandler);
				_currentlyAnimating = animate;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					// Stop the animation before the bitmap is disposed and released.
					AnimateImage(false);

					if (_waitImage != null)
					{
						_waitImage.Dispose();
						_waitImage = null;
					}
				}
				_isDisposed = true;
			}

			base.Dispose(disposing);
		}
	}
}
