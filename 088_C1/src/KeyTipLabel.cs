/*
 * Shows one key tip as a small topmost popup window that never takes activation. TryPlace measures
 * the caption, sizes the window and positions it from its target's screen bounds. Show then
 * displays it without moving focus, and OnPaint draws the caption in the ribbon's style colors.
 * When CornerMasks.IsGlass holds, the window is layered and disabled targets are drawn translucent
 * instead of in the disabled box colors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;

internal class KeyTipLabel : Control
{
	private readonly IProductRegistration _ribbon;
	/// <summary>
	/// Set only when CreateParams adds the layered style. TryPlace and OnPaint both read it.
	/// </summary>
	private bool _transparentOverall;
	private IPopupLocator _ownerControl;
	private string _keyString;
	private bool _isEnabled;

	public KeyTipLabel(IProductRegistration ribbon)
	{
		this._ribbon = ribbon;

		this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		this.SetStyle(ControlStyles.Opaque, true);
		this.SetStyle(ControlStyles.UserPaint, true);
		Font = SystemFonts.MessageBoxFont;
	}

	#region Properties

	internal IPopupLocator KeyTip
	{
		get { return _ownerControl; }
		private set { _ownerControl = value; }
	}

	internal string KeyTipText
	{
		get { return _keyString; }
		private set { _keyString = value; }
	}

	internal bool IsTargetEnabled
	{
		get { return _isEnabled; }
		private set { _isEnabled = value; }
	}

	#endregion

	/// <summary>
	/// Stores the target, caption and enabled state first. It returns false without moving the
	/// window when the target has no host view, so callers count the label as placed only on true.
	/// </summary>
	internal bool TryPlace(IPopupLocator keyTip, string text, bool isEnabled)
	{
		KeyTip = keyTip;
		KeyTipText = text;
		IsTargetEnabled = isEnabled;

		Size txtSize = Size.Empty;

		// CreateGraphics needs the window handle, so CreateParams has already run and
		// _transparentOverall is current before it is tested below.
		using (var graphics = CreateGraphics())
		{
			txtSize = TextRenderer.MeasureText(graphics, KeyTipText, Font, new Size(Int32.MaxValue, 0), TextFormatFlags.Default);
			// The size of "O" is a floor. For example, a caption "I" measuring 6x15 against "O" at
			// 10x15 becomes 10x15, then 11x17 after the border padding below.
			var minHeightSize = TextRenderer.MeasureText(graphics, "O", Font, new Size(Int32.MaxValue, 0), TextFormatFlags.Default);
			if (txtSize.Width < minHeightSize.Width)
			{
				txtSize.Width = minHeightSize.Width;
			}
			if (txtSize.Height < minHeightSize.Height)
			{
				txtSize.Height = minHeightSize.Height;
			}
		}

		if (_transparentOverall)
		{
			// A disabled target gets alpha 117 instead of 255; in layered mode this takes the
			// place of the disabled colors.
			Win32.SetLayeredWindowAttributes(Handle, -65281, (byte)(isEnabled ? 255 : 117), 
				/*LWA_COLORKEY|LWA_ALPHA*/3);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		// increase text size by borders
		txtSize = new Size(txtSize.Width + 1, txtSize.Height + 2);

		// Calculate an absolute location
		var element = (Element)KeyTip;
		var view = (XView)element.HostControl;

		if (view == null)
		{
			return false;
		}
		var rect = view.GetBounds(element);
		rect = view.RectangleToScreen(rect);

		Location = KeyTip.GetLocation(txtSize, rect);
		ClientSize = txtSize;
		return true;
	}

	internal new void Show()
	{
		// Shows the window without activating it and raises it to topmost, keeping the position
		// and size set by TryPlace.
		Win32.ShowWindow(Handle, /*SW_SHOWNOACTIVATE*/4);
		Win32.SetWindowPos(Handle, new IntPtr(/*HWND_TOPMOST*/-1), Left, Top, Width, Height, /*SWP_NOSIZE|SWP_NOMOVE|SWP_NOACTIVATE|SWP_NOOWNERZORDER*/0x0001 | 0x0002 | 0x0010 | 0x0200);
	}

	protected override System.Windows.Forms.CreateParams CreateParams
	{
		get
		{
			CreateParams cp = base.CreateParams;
			cp.Style = unchecked((int)(/*WS_POPUP*/0x80000000));
			cp.ExStyle = /*WS_EX_TOPMOST|WS_EX_NOACTIVATE|WS_EX_TOOLWINDOW*/0x00000008 | 0x08000000 | 0x00000080;
			if (CornerMasks.IsGlass)
			{
				cp.ExStyle |= /*WS_EX_LAYERED*/0x00080000;
				_transparentOverall = true;
			}
			return cp;
		}
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case /*WM_NCHITTEST*/0x0084:
				// -1 is HTTRANSPARENT, so mouse input over a key tip goes to the window beneath.
				m.Result = (IntPtr)(-1);
				break;
			default:
				base.WndProc(ref m);
				break;
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Rectangle rect = ClientRectangle;
		Color fore;

		var graphics = e.Graphics;
		var styleCollection = _ribbon.RibbonStyle;
		if (IsTargetEnabled || _transparentOverall)
		{
			fore = styleCollection.ColorSet[StyleColor.KeyTipText];
			graphics.Clear(DisplayHelpers.MakeOpaque(styleCollection.ColorSet[StyleColor.KeyTipBackground]));
		}
		else
		{
			fore = styleCollection.ColorSet[StyleColor.BoxDisabledText];
			graphics.Clear(styleCollection.ColorSet[StyleColor.BoxDisabledBackground]);
			using (var pen = new Pen(styleCollection.ColorSet[StyleColor.BoxDisabledBorder]))
			{
				// Subtracting one from width and height keeps the one-pixel border inside the
				// client area.
				graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
			}
		}
		// shift by border
		rect = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 1, rect.Height - 1);
		TextRenderer.DrawText(e.Graphics, KeyTipText, Font, rect, fore, TextFormatFlags.HorizontalCenter);
	}
}
