/*
 * Shows a native tooltip window for the calendar that paints its text on a single centered line
 * over the system info colors, framed by a one-pixel border. Setting Text invalidates the whole
 * window, and the paint message that follows is drawn off-screen into a bitmap of the stored size
 * and then copied to the window in one step. Size is fixed at construction. The window is
 * destroyed by Destory or when message 28 arrives.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using Bitmap = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Bitmap;
using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;


namespace GrapeCity.Win.Views
{
	/// <summary>
	/// カレンダーのツールチップ
	/// </summary>
	internal class CalendarToolTip : NativeWindow
	{
		private string _text = "";
		private Size _size = new Size(0, 0);

		#region プロパティ

		/// <summary>
		/// ツールチップのサイズを取得します
		/// </summary>
		public Size Size
		{
			get { return _size; }
		}

		/// <summary>
		/// 表示するテキストを取得または設定します。
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				// No drawing happens here; the window is only invalidated, so the new text appears
				// when the next paint message is handled.
				Refresh();
			}
		}

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CalendarToolTip(string text, Size size)
		{
			_text = text;
			_size = size;
		}

		/// <summary>
		/// ツールチップを破棄します
		/// </summary>
		public void Destory()
		{
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.DestroyWindow(base.Handle);
			base.DestroyHandle();
		}

		/// <summary>
		/// Windowsメッセージを処理します
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			switch (m.Msg)
			{
				// Message 15 is WM_PAINT: drawing goes to a bitmap selected into a memory context
				// compatible with the window, so the finished tooltip reaches the screen in a
				// single copy.
				case 15:
					{
						Graphics graphics = Graphics.FromGdiplusGraphics(System.Drawing.Graphics.FromHwnd(Handle));

						var deviceContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.CompatibleDeviceContext(graphics.DeviceContext);
						var g32 = new Graphics(deviceContext);

						var bitmap = new Bitmap(graphics, _size.Width, _size.Height);
						IntPtr previousObj = GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(g32.DeviceContext.Handle, bitmap.Handle);

						g32.SetClip(new Rectangle(0, 0, _size.Width, _size.Height));
						Paint(g32);

						graphics.Copy(g32, new Rectangle(0, 0, _size.Width, _size.Height), new Point(0, 0));

						// The previous object is put back before the bitmap is disposed, so the
						// bitmap is no longer selected into the context when it is freed.
						GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(g32.DeviceContext.Handle, previousObj);

						bitmap.Dispose();
						g32.Dispose();
						graphics.Dispose();
					}
					break;
				case 28:
					// Message 28 is WM_ACTIVATEAPP, so the tooltip is destroyed when that message
					// arrives, for example when the user switches to another application.
					Destory();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// ツールチップを描画します
		/// </summary>
		private void Paint(Graphics g32)
		{
			Rectangle rect = new Rectangle(0, 0, Size.Width, Size.Height);
			g32.FillRectangle(new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(System.Drawing.SystemColors.Info), rect);
			CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rect, System.Windows.Forms.BorderStyle.FixedSingle, System.Drawing.SystemColors.InfoText);

			// This steps inside the one-pixel border, and the text box then shrinks by UNIT_MARGIN
			// more on every side. For a 100×20 tooltip and a margin of 2, the text area is 94×14
			// at (3,3).
			rect.Inflate(-1, -1);
			Font font = new FontBuilder(SystemInformationEx.SystemTipFont).Create();
			CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle, Text, font,
				Rectangle.Inflate(rect, -CalendarUnitView.UNIT_MARGIN, -CalendarUnitView.UNIT_MARGIN),
				AlignHorizontal.Center, AlignVertical.Middle, TextEffect.Flat,
				System.Drawing.SystemColors.InfoText);
			font.Dispose();
		}

		/// <summary>
		/// ツールチップを再描画します
		/// </summary>
		protected void Refresh()
		{
			var rc = new GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.RECT(0, 0, _size.Width, _size.Height);
			// The full client rectangle of the stored size is marked, and true also requests a
			// background erase, so the next paint redraws everything.
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.InvalidateRect(Handle, ref rc, true);
		}
	}
}
