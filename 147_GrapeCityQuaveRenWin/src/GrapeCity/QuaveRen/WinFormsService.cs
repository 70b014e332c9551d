/*
 * Hosts WinForms controls and OLE objects off screen so they can be drawn into images for a
 * report. Each thread lazily gets its own hidden, transparent parking form; created controls are
 * parented to it and later removed and disposed. OLE rendering first runs on the object's own
 * thread when that thread pumps messages. Otherwise it runs on a temporary STA thread whose
 * message loop creates a handler, renders, then exits, with the object's original handler restored
 * on every path. Control rendering asks each visible control, recursively, to draw itself into the
 * image's device context at its offset.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Windows.Forms;
using System.IO;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides methods for implementing OLE functionality of the Windows Forms object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class WinFormsService : IWinFormsService
	{
		/// <summary>
		/// Returns the static <see cref="WinFormsService"/> instance.
		/// </summary>
		public static readonly IWinFormsService Instance = new WinFormsService();

		private WinFormsService()
		{
			_ = Application.MessageLoop;
		}

		/// <summary>
		/// Thread-static, so each thread that touches ParkingWindow creates and owns its own form,
		/// including the temporary STA thread in RenderOleObject.
		/// </summary>
		[ThreadStatic]
		private static ParkingForm _parkingWindow;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		private static extern bool SetViewportOrgEx(IntPtr hDC, int x, int y, [In, Out] NativeSize size);

		/// <summary>
		/// Process all Windows messages currently in the message queue.
		/// </summary>
		public void DoEvents()
		{
			Application.DoEvents();
		}

		/// <summary>
		/// Renders an OLE object.
		/// </summary>
		/// <param name="oleObject"><see cref="OleObject"/> object.</param>
		/// <param name="renderAction">Delegate corresonding to <see cref="IOleContext.RenderAction"/> method.</param>
		public void RenderOleObject(OleObject oleObject, Action renderAction)
		{
			object oldHandler = oleObject.OleHandler;
			try
			{
				Exception error = null;
				// The comparison is exact, so a thread whose state is Background combined with
				// another flag, such as WaitSleepJoin, does not match and falls through to the STA
				// path.
				if (oleObject.OleThread.ThreadState == System.Threading.ThreadState.Running || oleObject.OleThread.ThreadState == System.Threading.ThreadState.Background)
				{
					bool hasMessageLoop = false;
					try
					{
						ManualResetEvent doneEvent = new ManualResetEvent(false);
						oleObject.OleContext.Send(delegate(object o)
						{
							try
							{
								hasMessageLoop = Application.MessageLoop;
								if (hasMessageLoop)
								{
									renderAction();
								}
							}
							catch (Exception ex)
							{
								error = ex;
							}
							finally
							{
								doneEvent.Set();
							}
						}, null);
						// Waits at most 5000 ms; the result is ignored, and only the captured flag
						// and error decide what happens next.
						doneEvent.WaitOne(5000, false);
					}
					catch (Exception)
					{
						// Any failure sending to the OLE context is treated like a thread without
						// a message loop, so the STA path runs instead.
						hasMessageLoop = false;
					}

					if (error != null)
					{
						throw error;
					}
					if (hasMessageLoop)
					{
						return;
					}
				}

				// Captured before the handler is replaced so it can be assigned again once the new
				// handler exists.
				Stream dataValue = oleObject.DataValue;
				Thread t = new Thread(delegate()
				{
					try
					{
						Form result = ParkingWindow;
						IAsyncResult asynckResult3 = null;
						IAsyncResult asynckResult2 = null;
						// These queued calls run only after Application.Run starts pumping, in
						// order: create the handler and restore the data, render, then exit the
						// loop. Exit is queued separately so it runs after rendering finishes.
						IAsyncResult asynckResult1 = result.BeginInvoke((MethodInvoker)delegate
						{
							oleObject.OleHandler = InteropAssembly.Instance.GreateOleHandler();
							if (oleObject.OleHandler == null)
							{
								// Without a handler nothing else is queued, so the loop keeps
								// running until the join below times out and the thread is
								// aborted.
								return;
							}
							oleObject.DataValue = dataValue;
							asynckResult2 = result.BeginInvoke((MethodInvoker)delegate
							{
								renderAction();
								Action exitAction = delegate()
								{
									Application.ExitThread();
								};
								asynckResult3 = result.BeginInvoke(exitAction);
							});
						});
						Application.Run(result);
						result.EndInvoke(asynckResult1);
						if (asynckResult2 != null)
						{
							result.EndInvoke(asynckResult2);
						}
						if (asynckResult3 != null)
						{
							result.EndInvoke(asynckResult3);
						}
						IDisposable handler = oleObject.OleHandler as IDisposable;
						if (handler != null)
						{
							handler.Dispose();
						}
						oleObject.OleHandler = oldHandler;
					}
					catch (Exception ex)
					{
						error = ex;
					}
				});

				// OLE and WinForms need a single-threaded apartment.
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				// Waits up to 5000 ms, then aborts the thread whether or not it finished.
				t.Join(5000);
				t.Abort();

				// An abort exception is expected after a timeout and is not rethrown.
				if ((error != null) && (!(error is ThreadAbortException)))
				{
					throw error;
				}
			}
			finally
			{
				// Restores the caller's handler on success, timeout and error alike.
				oleObject.OleHandler = oldHandler;
			}
		}

		/// <summary>
		/// Returns the new instance of the WinForms control.
		/// </summary>
		/// <param name="type">Type of the WinForms control.</param>
		/// <param name="size">Size of the WinForms control in inches.</param>
		/// <returns>The new instance of the <see cref="System.Windows.Forms.Control"/> control with the specified type.</returns>
		public object CreateControl(Type type, SizeF size)
		{
			// Requires a public parameterless constructor; objects that are not controls are
			// returned without being parented or sized.
			object controlInstance = Activator.CreateInstance(type);
			Control winControl = controlInstance as Control;

			if (winControl != null)
			{
				ParkingWindow.Invoke((ParentSetter)delegate(Control parent, Control child)
				{
					child.Parent = parent;
				}, ParkingWindow, controlInstance);

				ParkingWindow.Invoke((MethodInvoker)delegate
				{
					winControl.Visible = true;
					winControl.Location = new Point(0, 0);
					// Converts inches to pixels at 96 per inch, e.g. 2.5 x 1.25 inches becomes 240
					// x 120 pixels, truncated.
					winControl.Size = new Size((int)(size.Width * 96), (int)(size.Height * 96));
				});
			}
			return controlInstance;
		}

		/// <summary>
		/// Releases all resources used by the object.
		/// </summary>
		/// <param name="control">The control instance to dispose of.</param>
		public void DestroyControl(object control)
		{
			Control c = control as Control;
			if (c != null)
			{
				// The control is detached from this thread's parking form before disposal; other
				// disposables have their exceptions swallowed, and other objects are ignored.
				ParkingWindow.Controls.Remove(c);
				c.Dispose();
			}
			else
			{
				IDisposable d = control as IDisposable;
				if (d != null)
				{
					try
					{
						d.Dispose();
					}
					catch
					{
					}
				}
			}
		}

		private delegate void ParentSetter(Control parent, Control child);

		private Form ParkingWindow
		{
			get
			{
				if (_parkingWindow == null)
				{
					_parkingWindow = ParkingForm.Create();
				}
				return _parkingWindow;
			}
		}

		/// <summary>
		/// Renders the WinForms control on the image.
		/// </summary>
		/// <param name="winControl">The instance of the WinForms control.</param>
		/// <param name="image">The target image.</param>
		/// <param name="bounds">Rectangle in which to draw winControl. If winControl is bigger than rectangle, it will be clipped.</param>
		public void RenderControlOnImage(object winControl, Image image, Rectangle bounds)
		{
			Control control = winControl as Control;
			if (control == null)
			{
				return;
			}
			if (!control.IsHandleCreated)
			{
				control.CreateControl();
			}
			control.PerformLayout();

			// Clips to the smaller of the control and the bounds, e.g. a 300x200 control in
			// 250x400 bounds draws 250x200.
			int width = Math.Min(control.Width, bounds.Width);
			int height = Math.Min(control.Height, bounds.Height);

			Graphics g = Graphics.FromImage(image);
			try
			{
				Rectangle resRect = new Rectangle(0, 0, width, height);
				PaintEventArgs paintEventArgs = new PaintEventArgs(g, resRect);
				// Default lookup finds only public methods, so OnPaint is called only when the
				// control's type exposes a public one.
				System.Reflection.MethodInfo OnPaintMethodInfo = control.GetType().GetMethod("OnPaint");
				if (OnPaintMethodInfo != null)
				{
					OnPaintMethodInfo.Invoke(control, new object[] { paintEventArgs });
				}

				IntPtr hdc = g.GetHdc();
				RenderControlInternal(control, hdc, resRect);
				g.ReleaseHdc(hdc);
			}
			finally
			{
				g?.Dispose();
			}
		}

		private static void RenderControlInternal(Control control, IntPtr hdc, Rectangle rect)
		{
			// Moves the drawing origin to this control's offset; the structure receives the
			// previous origin, which is discarded.
			SetViewportOrgEx(hdc, rect.X, rect.Y, new NativeSize(0, 0));
			DrawingOptions option = DrawingOptions.PRF_NONCLIENT | DrawingOptions.PRF_CLIENT | DrawingOptions.PRF_ERASEBKGND;
			// Children are drawn by the recursion below, each offset by its parent's location,
			// e.g. a child at (10,5) draws at (10,5) and its own child at (3,3) at (13,8).
			if (control.Controls == null || control.Controls.Count == 0)
			{
				option |= DrawingOptions.PRF_CHILDREN;
			}
			// The message is sent on the thread that owns the control's handle.
			if (control.InvokeRequired)
			{
				control.Invoke((MethodInvoker)delegate
				{
					SendMessage(new HandleRef(control, control.Handle), 0x0317, hdc, (IntPtr)(int)option);
				});
			}
			else
			{
				SendMessage(new HandleRef(control, control.Handle), 0x0317, hdc, (IntPtr)(int)option);
			}

			foreach (Control child in control.Controls)
			{
				if (!child.Visible)
				{
					continue;
				}
				Rectangle childRect = child.Bounds;
				childRect.Offset(rect.Location);
				RenderControlInternal(child, hdc, childRect);
			}
		}

		/// <summary>
		/// Flag values sent with the print message as its lParam to choose which parts of a control
		/// are drawn.
		/// </summary>
		[Flags]
		internal enum DrawingOptions
		{
			PRF_CHECKVISIBLE = 0x01,
			PRF_NONCLIENT = 0x02,
			PRF_CLIENT = 0x04,
			PRF_ERASEBKGND = 0x08,
			PRF_CHILDREN = 0x10,
			PRF_OWNED = 0x20
		}

		/// <summary>
		/// Sequential layout lets the class be marshalled by reference as the native out parameter.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class NativeSize
		{
			public int cx;
			public int cy;

			public NativeSize()
			{
			}

			public NativeSize(int cx, int cy)
			{
				this.cx = cx;
				this.cy = cy;
			}
		}

		private class ParkingForm : Form
		{
			private ParkingForm()
			{
			}

			internal static ParkingForm Create()
			{
				// Borderless, zero-sized and fully transparent, yet visible, so it has a live
				// window and message loop for hosting controls without showing anything.
				return new ParkingForm
				{
					FormBorderStyle = FormBorderStyle.None,
					Size = new Size(0, 0),
					Opacity = 0,
					ShowInTaskbar = false,
					Visible = true
				};
			}

			protected override CreateParams CreateParams
			{
				get
				{
					CreateParams createParams = base.CreateParams;
					createParams.ExStyle |= 0x80;
					return createParams;
				}
			}
		}
	}
}
