/*
 * Wraps the Windows buffered-paint animation calls to fade a window area from one painted state to
 * another over Duration milliseconds, 400 by default. Callers subscribe to AnimationStart and
 * AnimationEnd and then call one of the Animate overloads. The handlers receive a Graphics for the
 * first and last frames and paint into them, and both events are raised synchronously before
 * Animate returns. When animation is not possible, only AnimationEnd is raised, on the caller's
 * own Graphics, so the final state is still painted. Buffered painting is set up per thread and
 * counted in a thread-static field that the constructor and Dispose adjust.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using View = GrapeCity.Framework.Spread.InputMan.CellType.Views.View;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	/// <summary>
	/// 提供一个用于执行平滑渐变动画的类。这个类只能在 Windows Vista 上才能生效。
	/// </summary>
	internal class AeroAnimator : IDisposable
	{
        // Nested Types
        internal enum AnimationStatus
        {
            Starting,
            Executing,
            Completed
        }

        internal delegate void AnimationEventHandler(
            object sender, AnimationEventArgs e);

        internal class AnimationEventArgs : EventArgs
        {
            // Fields
            private Graphics _graphics;
            private Rectangle _clipRectangle;
            private AnimationStatus _status;

            // Constructors
            public AnimationEventArgs(
                Graphics graphics, Rectangle clipRectangle, AnimationStatus status)
            {
                _graphics = graphics;
                _clipRectangle = clipRectangle;
                _status = status;
            }

            // Properties
            public Graphics Graphics
            {
                get { return _graphics; }
            }

            public Rectangle ClipRectangle
            {
                get { return _clipRectangle; }
            }

            public AnimationStatus Status
            {
                get { return _status; }
            }
        }

		// Fields
		private uint _animationDuration = 400;

		/// <summary>
		/// Thread-static, so each thread keeps its own count; the constructor sets up buffered
		/// painting on a thread only while the count there is zero.
		/// </summary>
		[ThreadStatic]
		private static int _initializedBufferCount;

		/// <summary>
		/// 初始化 AeroAnimator 类的新实例。
		/// </summary>
		public AeroAnimator()
		{
			if (CanAnimate && !InitializedBuffer)
				BufferedPaintInit();
		}

		// Events
		/// <summary>
		/// 当动画开始时发生。
		/// </summary>
		public event AnimationEventHandler AnimationStart;

		/// <summary>
		/// 当动画结束时发生。
		/// </summary>
		public event AnimationEventHandler AnimationEnd;

		// Properties
		/// <summary>
		/// 动画持续毫秒数。
		/// </summary>
		public uint Duration
		{
			get { return _animationDuration; }
			set { _animationDuration = value; }
		}

		/// <summary>
		/// 获取能否执行动画。
		/// </summary>
		public static bool CanAnimate
		{
			get
			{
				// Requires Windows major version 6 or later and visual styles enabled for the
				// application.
				return (Environment.OSVersion.Version.Major >= 6) && Application.RenderWithVisualStyles;
			}
		}

		/// <summary>
		/// 获取是否已初始化缓冲图形对象动画。
		/// </summary>
		public static bool InitializedBuffer
		{
			get
			{
				return _initializedBufferCount > 0;
			}
		}

		// Methods
		internal void Animate(
			IntPtr handle, Graphics graphics, Rectangle bounds)
		{
			if (!CanAnimate)
			{
				// Without animation support, only the end frame is painted, directly on the
				// caller's Graphics.
				OnAnimationEnd(
					graphics, bounds, AnimationStatus.Starting);
				return;
			}
			// The clip and transform offset are read before GetHdc, because the Graphics object
			// cannot be drawn on again until ReleaseHdc.
			Region region = graphics.Clip;
			Rectangle clipBounds = Rectangle.Ceiling(graphics.ClipBounds);
			float x = graphics.Transform.OffsetX;
			float y = graphics.Transform.OffsetY;
			IntPtr sourceHdc = graphics.GetHdc();
			if (sourceHdc == IntPtr.Zero)
			{
				region.Dispose();
			    graphics.ReleaseHdc(sourceHdc);
			    return;
			}
            // 试图将控件渲染到缓冲
            // 如果渲染成功，则取消动画效果
            if (UnsafeNativeMethods.BufferedPaintRenderAnimation(handle, sourceHdc))
            {
                graphics.ReleaseHdc(sourceHdc);
                return;
            }
			try
			{
				NativeMethods.BP_ANIMATIONPARAMS animationParameter;
				animationParameter = new NativeMethods.BP_ANIMATIONPARAMS();

				animationParameter.CBSize =
					(uint)Marshal.SizeOf(
					typeof(NativeMethods.BP_ANIMATIONPARAMS));
				animationParameter.Style =
					NativeMethods.BP_ANIMATIONSTYLE.BPAS_LINEAR;
				animationParameter.DWDuration = Duration;
				// The animation rectangle is the visible part of bounds moved into device
				// coordinates: clip bounds (0,0,100,50), bounds (10,10,30,20) and offset (5,5)
				// give left 15, top 15, right 45, bottom 35.
				clipBounds.Intersect(bounds);
				clipBounds.Offset(Point.Ceiling(new PointF(x, y)));
				var rect = new NativeMethods.RECT(
					clipBounds.Left, clipBounds.Top,
					clipBounds.Right, clipBounds.Bottom);
				var targetDC = IntPtr.Zero;
				var paintBuffer = IntPtr.Zero;
				var bufferedPaintHandle =
					UnsafeNativeMethods.BeginBufferedAnimation(
					handle, sourceHdc, ref rect,
					NativeMethods.BP_BUFFERFORMAT.BPBF_COMPATIBLEBITMAP,
					IntPtr.Zero, ref animationParameter,
					ref targetDC, ref paintBuffer);
				// Stays Starting when no start-frame buffer is returned, so AnimationEnd receives
				// Starting whenever AnimationStart was not raised.
				AnimationStatus status = AnimationStatus.Starting;
				// The first buffer returned receives the start frame, painted through
				// AnimationStart.
				if (targetDC != IntPtr.Zero)
				{
					status = AnimationStatus.Executing;
					Graphics g = Graphics.FromHdc(targetDC);
					// Translating by the original offset and restoring the original clip lets
					// handlers draw with the same coordinates they use on the caller's Graphics.
					g.TranslateTransform(x, y);
					g.SetClip(
						region, CombineMode.Replace);
					try
					{
						OnAnimationStart(
							g, bounds, status);
					}
					finally
					{
						g.Dispose();
					}
				}
				// The second buffer receives the end frame, painted through AnimationEnd.
				if (paintBuffer != IntPtr.Zero)
				{
					Graphics g = Graphics.FromHdc(paintBuffer);
					g.TranslateTransform(x, y);
					g.SetClip(
						region, CombineMode.Replace);
					try
					{
						OnAnimationEnd(
							g, bounds, status);
					}
					finally
					{
						g.TranslateTransform(-x, -y);
						g.Dispose();
						status = AnimationStatus.Completed;
					}
				}
				// Passing true ends the animation and updates the target window with the buffered
				// frames.
				if (bufferedPaintHandle != IntPtr.Zero)
					UnsafeNativeMethods.EndBufferedAnimation(
						bufferedPaintHandle, true);
			}
			finally
			{
			    // The device context is released in every outcome of the try block, so the
			    // caller's Graphics can be used again.
			    graphics.ReleaseHdc(sourceHdc);
			}
		}

		/// <summary>
		/// 执行动画。
		/// </summary>
		/// <param name="graphics">需要移动交换的图形对象。</param>
		/// <param name="bounds">要移动交换的范围。</param>
		public void Animate(
			View view, Graphics graphics, Rectangle bounds)
		{
			// Only views hosted in an ElementContainerControl have a window handle to animate; any
			// other view gets the end frame painted directly.
			var containerControl = view.Container as Views.Windows.ElementContainerControl;
			if (containerControl != null)
			{
				Animate(
					containerControl.Handle,
					graphics, bounds);
			}
			else
				OnAnimationEnd(
					graphics, bounds, AnimationStatus.Starting);
		}

		/// <summary>
		/// 用于执行平滑渐变动画。
		/// </summary>
		/// <param name="control">需要执行平滑渐变动画的控件。</param>
		/// <param name="graphics">需要移动交换的图形对象。</param>
		/// <param name="bounds">要移动交换的范围。</param>
		public void Animate(
			Control control, Graphics graphics, Rectangle bounds)
		{
			// A null control raises neither event, so nothing is painted.
			if (control == null)
				return;
			Animate(
				control.Handle, graphics, bounds);
		}

		/// <summary>
		/// 初始化缓冲图形对象动画。
		/// </summary>
		private static bool BufferedPaintInit()
		{
			// The count is raised before the native call; the result is true when the native
			// return value is zero or more.
			_initializedBufferCount++;
			return UnsafeNativeMethods.BufferedPaintInit() >= 0;
		}

		/// <summary>
		/// 销毁缓冲图形对象动画。
		/// </summary>
		private static bool BufferedPaintUinit()
		{
			_initializedBufferCount--;
			return UnsafeNativeMethods.BufferedPaintUnInit() >= 0;
		}

        protected void OnAnimationStart(
            Graphics graphics, Rectangle bounds, AnimationStatus status)
        {
            // Handlers run synchronously on the calling thread, with fresh event arguments built
            // for each raise.
            if (AnimationStart != null)
            {
                AnimationStart(
                    this, new AnimationEventArgs(
                    graphics, bounds, status));
            }
        }

        protected void OnAnimationEnd(
            Graphics graphics, Rectangle bounds, AnimationStatus status)
        {
            if (AnimationEnd != null)
            {
                AnimationEnd(
                    this, new AnimationEventArgs(
                    graphics, bounds, status));
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Buffered painting is shut down only when this thread's count is positive.
                if (CanAnimate && InitializedBuffer)
                    BufferedPaintUinit();
            }
        }
	}

}
