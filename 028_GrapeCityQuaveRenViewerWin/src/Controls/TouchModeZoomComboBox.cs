/*
 * A zoom combo box that listens to its own native window messages to repaint the background of its
 * edit area and to keep the child edit window vertically centred. The nested listener subscribes
 * to the combo's handle events in the constructor. On handle creation it subclasses the combo
 * handle, takes the first child window as the edit window and records that window's top offset.
 * Paint messages then fill the edit area, and size or position-changing messages move the edit
 * window. Disposing the combo disposes the listener, which releases the handle and unsubscribes
 * from the events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class TouchModeZoomComboBox : ZoomComboBox
	{
		private ComboBoxNativeWindowListener _childComboBox;

		private bool _disposed;

		public TouchModeZoomComboBox()
		{
			// Listen to Native messages to draw combo box
			_childComboBox = new ComboBoxNativeWindowListener(this);

			// Set default font, because this is different to windows 7 or 8+ OS
			Font = DefaultFontFactory.DefaultWinFormsFont;
		}

		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing, so the listener is released only
			// once.
			if (_disposed)
				return;
			if (disposing)
			{
				_childComboBox?.Dispose();
			}

			_childComboBox = null;

			base.Dispose(disposing);

			_disposed = true;
		}

		[System.Security.SecuritySafeCritical]
		private class ComboBoxNativeWindowListener : NativeWindow, IDisposable
		{
			private const int WM_WINDOWPOSCHANGING = 0x0046;

			private ComboBox _comboBox;

			private IntPtr _childEditHandle;
			private int _childEditVerticalOffset;
			private bool _disposed;

			public ComboBoxNativeWindowListener(ComboBox comboBox)
			{
				_comboBox = comboBox;
				comboBox.HandleCreated += OnHandleCreated;
				comboBox.HandleDestroyed += OnHandleDestroyed;
			}

			private void OnHandleCreated(object sender, EventArgs e)
			{
				if (_comboBox == null)
				{
					return;
				}

				IntPtr handle = _comboBox.Handle;
				if (handle != IntPtr.Zero)
				{
					AssignHandle(handle);
				}

				// The first child window is taken as the edit window; if there is none, the offset
				// is not updated and the paint and align steps return early.
				_childEditHandle = NativeMethods.GetWindow(_comboBox.Handle, NativeMethods.GW_CHILD);

				if (_childEditHandle == IntPtr.Zero)
				{
					return;
				}

				// Measured once per handle creation and reused for every later layout; with combo
				// top 100 and edit top 103 the offset is 3, and a negative difference is clamped
				// to 0.
				_childEditVerticalOffset = GetEditVerticalOffset();
			}

			private void OnHandleDestroyed(object sender, EventArgs e)
			{
				ReleaseHandle();
			}

			protected override void WndProc(ref Message m)
			{
				// Default processing runs first, so the fill drawn afterwards lands over the
				// standard painting.
				base.WndProc(ref m);
				switch (m.Msg)
				{
					case NativeMethods.WM_PAINT:
						DrawEditAreaBackground();
						break;
					case NativeMethods.WM_SIZE:
					case WM_WINDOWPOSCHANGING:
						AlignEditWindowMiddle();
						break;
				}
			}

			private Rectangle GetComboWindowRectangle()
			{
				return WindowHelper.GetWindowRectangle(_comboBox.Handle);
			}

			private Rectangle GetEditWindowRectangle()
			{
				return WindowHelper.GetWindowRectangle(_childEditHandle);
			}

			private int GetEditVerticalOffset()
			{
				Rectangle comboRect = GetComboWindowRectangle();
				Rectangle editRect = GetEditWindowRectangle();
				return Math.Max(0, editRect.Top - comboRect.Top);
			}

			private Rectangle GetEditAreaRectangle()
			{
				Rectangle comboRect = GetComboWindowRectangle();
				Rectangle editRect = GetEditWindowRectangle();
				int left = editRect.Left - comboRect.Left;
				int top = _childEditVerticalOffset;
				int width = editRect.Width;
				// The offset is subtracted above and below: with combo height 30 and offset 3, the
				// area is 24 high, starting 3 pixels down.
				int height = comboRect.Height - (_childEditVerticalOffset * 2);
				return new Rectangle(left, top, width, height);
			}

			private void AlignEditWindowMiddle()
			{
				if (_comboBox == null)
				{
					return;
				}

				if (_childEditHandle == IntPtr.Zero)
				{
					return;
				}

				var comboViewRect = GetComboWindowRectangle();
				var editViewRect = GetEditWindowRectangle();

				var width = editViewRect.Width;
				var height = _comboBox.PreferredHeight - (_childEditVerticalOffset * 2);

				var x = editViewRect.Left - comboViewRect.Left;
				// Centres within the current window height: with combo height 40, PreferredHeight
				// 24 and offset 3, height is 18 and y is (40 - 18) / 2 = 11.
				var y = (comboViewRect.Height - height) / 2;

				NativeMethods.MoveWindow(_childEditHandle, x, y, width, height, true);
			}

			private void DrawEditAreaBackground()
			{
				if (_comboBox == null)
					return;

				if (_childEditHandle == IntPtr.Zero)
					return;

				using (var g = Graphics.FromHwnd(_comboBox.Handle))
				using (var brush = new SolidBrush(_comboBox.Enabled ? _comboBox.BackColor : SystemColors.Control))
				{
					g.FillRectangle(brush, GetEditAreaRectangle());
				}
			}

			public void Dispose()
			{
				if (_disposed)
					return;
				// The handle is released before the events are removed, so no further messages
				// reach this listener.
				ReleaseHandle();
				if (_comboBox != null)
				{
					_comboBox.HandleCreated -= OnHandleCreated;
					_comboBox.HandleDestroyed -= OnHandleDestroyed;
				}

				_comboBox = null;
				_disposed = true;
			}
		}
	}
}
