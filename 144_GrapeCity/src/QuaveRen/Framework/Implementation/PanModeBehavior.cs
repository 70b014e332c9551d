/*
 * Lets the user drag the report with the left mouse button to scroll the hosted ScrollViewer. A
 * three-state mode goes from Off to LeftMouseButtonPressed on a press inside the viewport, which
 * also captures the mouse. It becomes On once the pointer moves more than THRESHOLD away from
 * _offsetAtStart. Release, lost capture, disabling or Detach return it to Off. While On, each
 * mouse move sets both scroll offsets to the stored start point minus the pointer position. One
 * hand cursor shows while idle and enabled, and another while the button is held.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Implementation;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	/// <summary>
	/// Represents a behavior to pan through the report.
	/// </summary>
	public class PanModeBehavior : ScrollBehavior
	{
		private enum PanMode
		{
			Off,
			LeftMouseButtonPressed,
			On
		}

		/// <summary>
		/// Pointer distance, in either axis, that must be exceeded before a press turns into a
		/// drag.
		/// </summary>
		private const int THRESHOLD = 4;
		private readonly static Cursor PanCursor = new Cursor(new MemoryStream(GrapeCity.QuaveRen.Viewer.Wpf.WpfResources.Hand1));
		private readonly static Cursor PanActiveCursor = new Cursor(new MemoryStream(GrapeCity.QuaveRen.Viewer.Wpf.WpfResources.Hand2));

		private PanMode _mode;
		/// <summary>
		/// Once a drag starts, holds scroll offset plus pointer position at that moment. Scrolling
		/// to start minus pointer then keeps the content under the pointer.
		/// </summary>
		private Point _offsetAtStart;

		/// <summary>
		/// Called when the <see cref="ScrollBehavior.IsEnabled"/> dependency property is changed.
		/// </summary>
		/// <param name="isEnabled">Indicates whether the <see cref="ScrollBehavior"/> is enabled.</param>
		protected override void OnIsEnabledChanged(bool isEnabled)
		{
			// A drag in progress survives a re-enable; any other change ends it and resets the
			// cursor and capture.
			if((_mode != PanMode.Off) && (isEnabled))
			{
				return;
			}
			_mode = PanMode.Off;
			if(HostObject == null)
				return;
			HostObject.Cursor = isEnabled ? PanCursor : null;
			HostObject.ReleaseMouseCapture();
		}

		/// <summary>
		/// Attaches the current behavior to a specific <see cref="ScrollViewer"/> control.
		/// </summary>
		/// <param name="host">An object to attach a behavior.</param>
		protected override void Attach(ScrollViewer host)
		{
			host.PreviewMouseDown += HostOnPreviewMouseDown;
			host.PreviewMouseUp += HostOnPreviewMouseUp;
			host.MouseMove += HostOnMouseMove;
			host.LostMouseCapture += HostOnLostMouseCapture;
		}

		/// <summary>
		/// Detaches the current behavior from a specific <see cref="ScrollViewer"/> control.
		/// </summary>
		/// <param name="host">An object to detach a behavior.</param>
		protected override void Detach(ScrollViewer host)
		{
			host.Cursor = null;
			host.PreviewMouseDown -= HostOnPreviewMouseDown;
			host.PreviewMouseUp -= HostOnPreviewMouseUp;
			host.MouseMove -= HostOnMouseMove;
			host.LostMouseCapture -= HostOnLostMouseCapture;
			host.ReleaseMouseCapture();
			_mode = PanMode.Off;
		}

		internal void PerformMouseLeftButtonDown()
		{
			// Ignores a second press while already pressing or panning.
			if (_mode != PanMode.Off)
				return;
			_mode = PanMode.LeftMouseButtonPressed;
			HostObject.Cursor = PanActiveCursor;
			HostObject.CaptureMouse();
		}

		internal void PerformMouseLeftButtonUp()
		{
			if (_mode == PanMode.Off)
				return;
			// Mode goes to Off before capture is released, so the LostMouseCapture handler this
			// triggers finds nothing left to reset.
			_mode = PanMode.Off;
			HostObject.Cursor = IsEnabled ? PanCursor : null;
			HostObject.ReleaseMouseCapture();
		}

		private void HostOnLostMouseCapture(object sender, MouseEventArgs e)
		{
			if (e.Handled)
				return;
			// Covers capture lost outside PerformMouseLeftButtonUp by dropping the drag and
			// restoring the idle cursor.
			if (_mode == PanMode.Off)
			{
				return;
			}
			_mode = PanMode.Off;
			HostObject.Cursor = IsEnabled ? PanCursor : null;
		}

		private void HostOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if(e.Handled)
				return;
			if (e.ChangedButton != MouseButton.Left)
				return;
			if(!IsEnabled)
				return;
			var point = e.GetPosition(HostObject);
			// Presses beyond the viewport, such as on the scroll bars, are left to the
			// ScrollViewer.
			if (point.X > HostObject.ViewportWidth)
				return;
			if (point.Y > HostObject.ViewportHeight)
				return;
			PerformMouseLeftButtonDown();
			e.Handled = true;
		}

		private void HostOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled)
				return;
			if (!HostObject.IsMouseCaptured)
				return;
			PerformMouseLeftButtonUp();
			e.Handled = IsEnabled;
		}

		private static bool OutsideThreshold(Point currentPoint, Point center)
		{
			var delta = new Point(currentPoint.X - center.X, currentPoint.Y - center.Y);
			// Example: pointer (10,3) against (5,3) differs by 5 in X, which exceeds 4, so the
			// drag begins.
			return Math.Abs(delta.X) > THRESHOLD || Math.Abs(delta.Y) > THRESHOLD;
		}

		private void HostOnMouseMove(object sender, MouseEventArgs e)
		{
			if(e.Handled)
				return;
			if(!IsEnabled)
				return;
			var point = e.GetPosition(HostObject);
			if(_mode == PanMode.Off)
			{
				HostObject.Cursor = PanCursor;
			}
			if(_mode == PanMode.LeftMouseButtonPressed && OutsideThreshold(point, _offsetAtStart))
			{
				// Example: horizontal offset 100 and pointer X 50 store 150. Moving the pointer to
				// X 30 then scrolls to 120.
				_offsetAtStart = new Point(HostObject.HorizontalOffset + point.X, HostObject.VerticalOffset + point.Y);
				_mode = PanMode.On;
			}
			if(_mode == PanMode.On)
			{
				HostObject.ScrollToHorizontalOffset(_offsetAtStart.X - point.X);
				HostObject.ScrollToVerticalOffset(_offsetAtStart.Y - point.Y);
				e.Handled = true;
			}
		}
	}
}
