/*
 * Displays a GIF held in a stream as a WPF Image and can animate it through GDI+'s ImageAnimator.
 * The stream is decoded into a GDI+ Bitmap, and the bitmap's current frame is copied into a new
 * BitmapSource each time it is shown. Setting GifSource stops the animation, disposes the old
 * bitmap, decodes the new stream and restarts the animation if it was running. Frame-change
 * notifications are marshalled to the Dispatcher before Source is replaced.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Framework.Toolkit
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Interop;
	using System.Windows.Media.Imaging;
	using System.Windows.Threading;

	/// <summary>
	/// Represents a gif image.
	/// </summary>
	[DesignTimeVisible(false)]
	public class GifImage : System.Windows.Controls.Image
	{
		/// <summary>
		/// Gif Source Dependency Property.
		/// </summary>
		public static readonly DependencyProperty GifSourceProperty =
			DependencyProperty.Register("GifSource", typeof(Stream), typeof(GifImage), new UIPropertyMetadata(null, GifSourcePropertyChanged));

		private bool _isInitialized;
		private Bitmap _bitmap;
		private BitmapSource _source;
		private bool _isAnimating;

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Gets or sets a stream containing gif image.
		/// </summary>
		public Stream GifSource
		{
			get => (Stream)GetValue(GifSourceProperty);
			set => SetValue(GifSourceProperty, value);
		}

		private static void GifSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var image = sender as GifImage;
			if (image == null)
				return;
			var wasAnimating = image._isAnimating;
			image.StopAnimation();
			image.Initialize();
			if (wasAnimating)
				image.StartAnimation();
		}

		private BitmapSource GetSource()
		{
			if (_bitmap == null)
			{
				// Rewinds the stream so that a stream which has already been read decodes from its
				// start.
				GifSource.Position = 0;
				_bitmap = new Bitmap(GifSource);
			}
			// GetHbitmap creates a GDI object that the copied BitmapSource does not own, so it is
			// deleted right after conversion.
			var handle = _bitmap.GetHbitmap();
			var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			DeleteObject(handle);
			return source;
		}

		private void Initialize()
		{
			if (GifSource != null)
			{
				Source = GetSource();
				_isInitialized = true;
			}
		}

		private void FrameUpdatedCallback()
		{
			// Advances the bitmap to its current animation frame so that GetSource copies that
			// frame.
			ImageAnimator.UpdateFrames();

			_source?.Freeze();
			_source = GetSource();
			Source = _source;

			InvalidateVisual();
		}

		private void OnFrameChanged(object sender, EventArgs e)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)FrameUpdatedCallback);
		}

		/// <summary>
		/// Starts animation.
		/// </summary>
		public void StartAnimation()
		{
			// StopAnimation clears this flag and disposes the bitmap, so restarting the animation
			// decodes the stream again here.
			if (!_isInitialized)
				Initialize();

			ImageAnimator.Animate(_bitmap, OnFrameChanged);
			_isAnimating = true;
		}

		/// <summary>
		/// Stops animation.
		/// </summary>
		public void StopAnimation()
		{
			_isInitialized = false;
			_isAnimating = false;
			if (_bitmap != null)
			{
				ImageAnimator.StopAnimate(_bitmap, OnFrameChanged);
				_bitmap.Dispose();
				_bitmap = null;
			}
			_source = null;
		}
	}
}
