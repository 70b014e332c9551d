/*
 * Turns a hosted Windows Forms control into an image and draws it onto a report page. Render sizes
 * the image from the control's dimensions and clips it when the control straddles a page break. It
 * then gets the image from CreateControlImage, and destroys the control afterwards if it had to
 * create a temporary one. CreateControlImage picks EMF or PNG, and both routes end in
 * DrawControlOnImage. That method paints the three listed chart types through a reflected Paint
 * method and any other control with WM_PRINT, children included, into the image's device context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Document;
using System.Runtime.CompilerServices;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;

namespace GrapeCity.QuaveRen.Win.Services
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class CustomControlRenderer : ICustomControlRenderer
	{
		public static readonly CustomControlRenderer Instance = new CustomControlRenderer();

		public void Render(DrawCanvas page, CustomControl control, PointF pageOffset, float startPos, float endPos, bool isFullTrust)
		{
			// Size is scaled by 96 and truncated, e.g. 2.5 × 1.25 gives 240 × 120 pixels; anything
			// below 1/96 becomes 0 and nothing is drawn.
			Size drawSize = new Size((int)(control.Size.Width * 96), (int)(control.Size.Height * 96));
			if (drawSize.Width <= 0 || drawSize.Height <= 0)
				return;

			var control1 = control.Control;

			// Without a live control instance a temporary one is built from the stored type and
			// size; the check after the using block destroys it only in this case.
			if (control1 == null)
			{
				control1 = WinFormsService.Instance.CreateControl(control.Type, control.Size);
			}
			Rectangle drawRect = new Rectangle(0, 0, drawSize.Width, drawSize.Height);
			bool needRestoreClip = false;
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				RectangleF locRect = new RectangleF(control.Location.X, control.Location.Y,
					control.Size.Width, control.Size.Height);
				locRect.Offset(pageOffset);
				// Trace with Y = 1, startPos = 2, endPos = 3: the clip spans Y 3 to 4 while the
				// image is still drawn from Y = 1, so only the control's slice between startPos
				// and endPos shows.
				if (startPos > 0)
				{
					//some part shall be cut off since control starts on previous page
					page.SaveClip();
					locRect.Offset(0, startPos);
					page.IntersectClip(locRect.X, locRect.Y, locRect.Width, endPos - startPos);
					locRect.Y = locRect.Y - startPos;
					needRestoreClip = true;
				}
				else if (endPos < control.Size.Height)
				{
					//some part shall be cut off since control ends on next page
					page.SaveClip();
					page.IntersectClip(locRect.X, locRect.Y, locRect.Width, endPos - startPos);
					needRestoreClip = true;
				}

				Document.Drawing.Image img = CreateControlImage(control1, control.CompatibilityMode,
					g, control.ImageType, drawRect, isFullTrust);
				page.DrawImage(img, locRect, "", "", "");
				if (needRestoreClip)
					page.RestoreClip();
			}
			if (control.Control == null && control1 != null)
				WinFormsService.Instance.DestroyControl(control1);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawControlOnImage(object winControl, System.Drawing.Image image, Rectangle rect)
		{
			// Dispatch is on the full type name. Every type not listed must be a Control, since
			// the fallback casts to it.
			string controlType = winControl.GetType().ToString();
			switch (controlType)
			{
				case "ChartFX.WinForms.Chart":
				case "SoftwareFX.ChartFX.Chart":
				case "SoftwareFX.ChartFX.Lite.Chart":
					{
						Graphics g = Graphics.FromImage(image);
						g.DrawRectangle(Pens.Transparent, rect);
						Type control = winControl.GetType();
						Type objectType = control;
						// The style parameter type is looked up in the control's own assembly; if
						// no matching Paint overload exists, nothing is painted.
						MethodInfo info = objectType.GetMethod("Paint", new Type[] { typeof(Graphics), typeof(Rectangle), objectType.Assembly.GetType("ChartFX.WinForms.PaintStyles") });
						if (info != null)
						{
							// The enum type comes from the found method's third parameter; the
							// first listed type gets the Metafile style, the other two get Normal.
							Type paintStyleType = info.GetParameters()[2].ParameterType;
							string paintStyle = "Normal";
							if (controlType.CompareTo("ChartFX.WinForms.Chart") == 0)
								paintStyle = "Metafile";
							object style = Enum.Parse(paintStyleType, paintStyle, true);
							info.Invoke(winControl, new object[] { g, rect, style });
						}
						g.Dispose();
						break;
					}
				default:
					RenderControlOnImage(winControl, image, rect);
					break;
			}
		}

		private void RenderControlOnImage(object winControl, System.Drawing.Image image, Rectangle bounds)
		{
			Control control = (Control)winControl;

			// WM_PRINT is sent to the window handle, so the handle is created first, and
			// PerformLayout positions the children before they are printed.
			if (!control.IsHandleCreated)
			{
				control.CreateControl();
			}
			control.PerformLayout();
			// The painted area is the smaller of control and target, e.g. a 300×200 control into
			// 250×400 bounds gives 250×200.
			int width = Math.Min(control.Width, bounds.Width);
			int height = Math.Min(control.Height, bounds.Height);
			Graphics g = Graphics.FromImage(image);

			try
			{
				Rectangle rect = new Rectangle(0, 0, width, height);
				g.DrawRectangle(Pens.Transparent, rect);
				PaintEventArgs pea = new PaintEventArgs(g, rect);

				// GetMethod with only a name finds public methods, so OnPaint runs here only when
				// the control's type exposes it publicly.
				System.Reflection.MethodInfo info = control.GetType().GetMethod("OnPaint");
				if (info != null)
					info.Invoke(control, new object[] { pea });
				IntPtr hDC = g.GetHdc();
				RenderControlInternal(control, hDC, rect);
				g.ReleaseHdc(hDC);
			}
			finally
			{
				if (g != null)
					g.Dispose();
			}
		}

		/// <summary>
		/// Two sequential ints matching the native point that SetViewportOrgEx fills with the
		/// previous viewport origin.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class NativeSize
		{
			public int Width;
			public int Height;

			public NativeSize()
			{
			}

			public NativeSize(int width, int height)
			{
				this.Width = width;
				this.Height = height;
			}
		}

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		private static extern bool SetViewportOrgEx(
											IntPtr hDC, int x, int y, [In, Out] NativeSize size);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Moves the device-context origin to rect's location so the control paints there, then
		/// sends WM_PRINT on the control's UI thread. Each visible child is printed recursively,
		/// offset by its parent's location: a child at (5, 5) in a parent at (10, 20) lands at (15,
		/// 25).
		/// </summary>
		private static void RenderControlInternal(Control control, IntPtr hdc, Rectangle rect)
		{
			PaintContext vi = new PaintContext() { control = control, hdc = hdc };
			NativeSize cs = new NativeSize(0, 0);
			bool success = SetViewportOrgEx(vi.hdc, rect.X, rect.Y, cs);

			vi.option = DrawingOptions.PRF_NONCLIENT | DrawingOptions.PRF_CLIENT | DrawingOptions.PRF_ERASEBKGND;
			// The children flag is set only when there are no child controls; otherwise the loop
			// below prints each visible child separately.
			if (vi.control.Controls == null || vi.control.Controls.Count == 0)
				vi.option |= DrawingOptions.PRF_CHILDREN;
			if (vi.control.InvokeRequired)
				vi.control.Invoke(new MethodInvoker(vi.SendPrintClientMessage));
			else
				vi.SendPrintClientMessage();

			foreach (Control c in vi.control.Controls)
			{
				if (!c.Visible)
					continue;
				Rectangle childRect = c.Bounds;
				childRect.Offset(rect.Location);
				RenderControlInternal(c, vi.hdc, childRect);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Document.Drawing.Image RenderToMetafile(object winControl, Graphics g,	Rectangle drawRect)
		{
			MemoryStream emfs = new MemoryStream();
			// The reference HDC is needed only by the Metafile constructor and is released before
			// anything is drawn into the metafile.
			lock (DocumentBase<Page>.MetafileLockObject)
			{
				IntPtr hdc = g.GetHdc();
				using (Metafile mf = new Metafile(emfs, hdc, EmfType.EmfPlusDual))
				{
					g.ReleaseHdc(hdc);
					DrawControlOnImage(winControl, mf, drawRect);
				}
			}

			emfs.Position = 0;

			return Document.Drawing.Image.FromStream(emfs, ImageFormat.Emf, drawRect.Width, drawRect.Height, 96f, 96f);
		}

		private Document.Drawing.Image CreateControlImage(object winControl, CompatibilityModes mode,
			Graphics g, ImageTypes imageType, Rectangle drawRect, bool isFullTrust)
		{
			// Without full trust, or in cross-platform mode, PNG is used whatever type was
			// requested.
			if (!isFullTrust || mode == CompatibilityModes.CrossPlatform)
				imageType = ImageTypes.Png;

			switch (imageType)
			{
				case ImageTypes.Metafile:
					try
					{
						return RenderToMetafile(winControl, g, drawRect);
					}
					catch
					{
						using (Bitmap image = new Bitmap(drawRect.Size.Width, drawRect.Size.Height))
						{
							DrawControlOnImage(winControl, image, drawRect);
							MemoryStream ms = new MemoryStream();
							image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
							ms.Position = 0;
							return Document.Drawing.Image.FromStream(ms);
						}
					}
				case ImageTypes.Png:
					using (Bitmap image = new Bitmap(drawRect.Size.Width, drawRect.Size.Height))
					{
						DrawControlOnImage(winControl, image, drawRect);
						MemoryStream ms = new MemoryStream();
						image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
						ms.Position = 0;
						return Document.Drawing.Image.FromStream(ms);
					}
				default:
					throw new InvalidOperationException("Unsupported image type: " + imageType);
			}
		}

		/// <summary>
		/// Carries the control, HDC and flags into a parameterless method, so WM_PRINT can be
		/// marshalled to the control's thread through a MethodInvoker.
		/// </summary>
		private sealed class PaintContext
		{
			public Control control;
			public IntPtr hdc;
			public DrawingOptions option;

			internal void SendPrintClientMessage()
			{
				SendMessage(new HandleRef(control, control.Handle), PmsgConstants.WM_PRINT, hdc, (IntPtr)option);
			}
		}
	}
}
