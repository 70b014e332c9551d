using C1.Framework.Html;
using C1.Framework;
using C1.Win.SuperTooltip;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System;
using HtmlElement = C1.Framework.Html.HtmlElement;

internal class TooltipWindow 
	: Control
{
	#region WndProc flags (for transparency)

	/// <summary>
	/// Padding used when the window has no stem.
	/// </summary>
	const int PaddingSize = 3;

	/// <summary>
	/// Padding used when the window has a stem.
	/// </summary>
	const int StemPadding = 8;

	/// <summary>
	/// Height of the stem and size of the corner arcs of a stemmed window.
	/// </summary>
	const int StemEdge = 16;

	/// <summary>
	/// Minimum width of a stemmed window.
	/// </summary>
	const int MinStemWidth = 48;

	/// <summary>
	/// Opacity change applied on each fade timer tick.
	/// </summary>
	const double FadeStep = 0.1;

	/// <summary>
	/// Interval of the fade timer in milliseconds.
	/// </summary>
	const int FadeInterval = 15;

	/// <summary>
	/// The WS_BORDER window style creates a window that has a thin-line border.
	/// </summary>
	const int WS_BORDER = 0x800000;

	/// <summary>
	/// The WS_EX_TOPMOST window style specifies that a window created with this style
	/// should be placed above all non-topmost windows and should stay above them,
	/// even when the window is deactivated. To add or remove this style, use the
	/// ShowWindow function.
	/// </summary>
	const int WS_EX_TOPMOST = 0x8;

	/// <summary>
	/// The WS_EX_TOOLWINDOW window style creates a tool window; that is, a window
	/// intended to be used for floating toolbars. A tool window has a title bar
	/// that is shorter than a normal title bar, and the window title is drawn using
	/// a smaller font. A tool window does not appear in the taskbar or in the
	/// dialog that appears when the user presses ALT+TAB. If a tool window has a
	/// system menu, its icon is not displayed on the title bar. However, you can
	/// display the system menu by right-clicking or by typing ALT+SPACE.
	/// </summary>
	const int WS_EX_TOOLWINDOW = 0x80;
	/// <summary>
	/// The WS_EX_LAYERED window style creates a layered window.
	/// SetLayeredWindowAttributes specifies how the window blends with the windows below it.
	/// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/windowing/windows/windowfeatures.asp
	/// </summary>
	const int WS_EX_LAYERED = 0x00080000;

	/// <summary>
	/// Width of the stem base.
	/// </summary>
	const int StemWidth = 32;

	/// <summary>
	/// The CS_DROPSHADOW class style enables the drop shadow effect on a window.
	/// </summary>
	const int CS_DROPSHADOW = 0x20000;

	const int WM_NCHITTEST = 0x84;

	const int WM_CREATE = 0x0001;

	const int LWA_ALPHA = 0x2;

	const int HTTRANSPARENT = -1;

	const int GWL_EXSTYLE = -20;

	const uint WS_POPUP = 0x80000000;

	[DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
	public static extern int SetWindowLong(
		/// <summary>
		/// A handle to the window and, indirectly, the class to which the
		/// window belongs.
		/// </summary>
		IntPtr hWnd,
		/// <summary>
		/// The zero-based offset to the value to be set. Valid values
		/// are in the range zero through the number of bytes of extra
		/// window memory, minus the size of an integer. To set any
		/// other value, specify one of the following values: GWL_EXSTYLE,
		/// GWL_HINSTANCE, GWL_ID, GWL_STYLE, GWL_USERDATA, GWL_WNDPROC
		/// </summary>
		int nIndex,
		/// <summary>
		/// The replacement value.
		/// </summary>
		int dwNewLong);

	[DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
	public static extern int GetWindowLong(
		/// <summary>
		/// A handle to the window and, indirectly, the class to which the
		/// window belongs.
		/// </summary>
		IntPtr hWnd,
		/// <summary>
		/// The zero-based offset to the value to be set. Valid values
		/// are in the range zero through the number of bytes of extra
		/// window memory, minus the size of an integer. To set any
		/// other value, specify one of the following values: GWL_EXSTYLE,
		/// GWL_HINSTANCE, GWL_ID, GWL_STYLE, GWL_USERDATA, GWL_WNDPROC
		/// </summary>
		int nIndex);

	[DllImport("user32.dll", EntryPoint = "SetLayeredWindowAttributes", CharSet = CharSet.Auto)]
	public static extern bool SetLayeredWindowAttributes(
		/// <summary>
		/// Handle to the layered window
		/// </summary>
		IntPtr hwnd,
		/// <summary>
		/// Specifies the color key for the layered window
		/// </summary>
		int crKey,
		/// <summary>
		/// Alpha value used to describe the opacity of the layered window. Use 
		/// <see cref="LWA_ALPHA"/> in dwFlags to use this.
		/// </summary>
		byte bAlpha,
		/// <summary>
		/// Specifies the action to be performed.
		/// </summary> 
		int dwFlags);

	[DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
	public static extern int SetWindowPos(
		/// <summary>
		/// Handle to the window.
		/// </summary>
		IntPtr hWnd,
		/// <summary>
		/// Placement-order handle.
		/// </summary>
		int hWndInsertAfter,
		/// <summary>
		/// New x position.
		/// </summary>
		int x,
		/// <summary>
		/// New y position.
		/// </summary>
		int y,
		/// <summary>
		/// New width.
		/// </summary>
		int cx,
		/// <summary>
		/// New height.
		/// </summary>
		int cy,
		/// <summary>
		/// New window state.
		/// </summary>
		int wFlags);

	#endregion

	#region Fields

	C1SuperTooltipBase _superTooltip;
	HtmlElement htmlLayout;
	Image _backImage;
	BackgroundImageLayout backImageLayout;
	BackgroundGradient backGradient;
	int maxWidth;
	Timer htmlTimer;
	int animateCounter;
	bool stem;
	GraphicsPath borderShape;
	bool stripAmpersands;
	bool roundCorner;
	Timer fadeTimer;
	bool interactive;

	Pen borderPen = SystemPens.InfoText;
	bool overlap = true;
	bool drawBorder = true;
	Point position = C1SuperTooltipBase.offscreenPoint;
	bool tipAbove = true;
	bool tipLeft = true;
	
	double minTransparency = 1;
	double activeTransparency = 1;
	bool fade = true;
	int swpNoSize = 0x0001;
	int swpNoMove = 0x0002;
	int swpNoActivate = 0x0010;
	int swpNoOwnerZOrder = 0x0200;

	#endregion

	#region Nested defintion


	[Flags]
	enum RefreshFlags
	{
		None = 0,
		Background = 0x0001,
		Foreground = 0x0002,
		Font = 0x0004,
		BackImage = 0x0008,
		BackImageLayout = 0x0010,
		Layout = 0x0020,
		Opacity = 0x0040,
		Padding = 0x0080,
		GradientImage = 0x0100,
		Border = 0x0200,
		All = -1,
	}

	#endregion

	#region Constructors
	public TooltipWindow(C1SuperTooltipBase superTooltip)
	{
		this._superTooltip = superTooltip;
		this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		this.SetStyle(ControlStyles.Selectable, false);
		this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		this.SetStyle(ControlStyles.Opaque, true);
		this.Font = new Font("Tahoma", 8f);
		this.BackColor = SystemColors.Info;
		this.ForeColor = SystemColors.InfoText;
		this.Visible = false;
	}
	#endregion

	#region Disposing
	protected override void Dispose(bool disposing)
	{
		// The timers are stopped and released after the base dispose so that no tick runs on a
		// disposed control.
		base.Dispose(disposing);
		if (this.fadeTimer != null)
		{
			this.fadeTimer.Stop();
			this.fadeTimer.Dispose();
			this.fadeTimer = null;
		}
		if (this.htmlTimer != null)
		{
			this.htmlTimer.Stop();
			this.htmlTimer.Dispose();
			this.htmlTimer = null;
		}
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets whether the window casts a drop shadow.
	/// </summary>
	public bool Shadow
	{
		get
		{
			return this.overlap;
		}
		set
		{
			if (this.overlap != value)
			{
				this.overlap = value;
				// The new class style applies only to a new handle.
				this.RecreateHandle();
				this.MakeDirty(RefreshFlags.None);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the window draws a border.
	/// </summary>
	public bool Border
	{
		get
		{
			return this.drawBorder;
		}
		set
		{
			if (this.drawBorder != value)
			{
				this.drawBorder = value;
				this.MakeDirty(RefreshFlags.Border);
			}
		}
	}
	/// <summary>
	/// Gets or sets the border color.
	/// </summary>
	public Color BorderColor
	{
		get
		{
			return this.borderPen.Color;
		}
		set
		{
			if (this.borderPen == null || this.borderPen.Color != value)
			{
				this.borderPen = new Pen(value);
				this.MakeDirty(RefreshFlags.Border);
			}
		}
	}
	/// <summary>
	/// Gets or sets the background image of the tooltip.
	/// </summary>
	public new Image BackgroundImage
	{
		get
		{
			return this._backImage;
		}
		set
		{
			if (value != this._backImage)
			{
				this._backImage = value;
				this.MakeDirty(RefreshFlags.BackImage | RefreshFlags.BackImageLayout);
				this.OnBackgroundImageChanged(EventArgs.Empty);
			}
		}
	}
	/// <summary>
	/// Gets or sets the background image clipping mode and alignment within the content area.
	/// </summary>
	public new BackgroundImageLayout BackgroundImageLayout
	{
		get
		{
			return this.backImageLayout;
		}
		set
		{
			if (value != this.backImageLayout)
			{
				this.backImageLayout = value;
				this.MakeDirty(RefreshFlags.BackImageLayout);
			}
		}
	}
	/// <summary>
	/// Gets or sets the background gradient of the tooltip.
	/// </summary>
	public BackgroundGradient BackgroundGradient
	{
		get
		{
			return this.backGradient;
		}
		set
		{
			if (value != this.backGradient)
			{
				this.backGradient = value;
				this.MakeDirty(RefreshFlags.Background | RefreshFlags.GradientImage);
			}
		}
	}
	/// <summary>
	/// Gets or sets whether the window has a stem.
	/// </summary>
	public bool IsBalloon
	{
		get
		{
			return this.stem;
		}
		set
		{
			if (value != this.stem)
			{
				this.stem = value;
				this.MakeDirty(RefreshFlags.Padding);
				if (this.stem)
				{
					this.MakeDirty(RefreshFlags.Border);
				}
			}
		}
	}
	/// <summary>
	/// Gets or sets whether the window has rounded corners.
	/// </summary>
	public bool RoundedCorners
	{
		get
		{
			return this.roundCorner;
		}
		set
		{
			if (value != this.roundCorner)
			{
				this.roundCorner = value;
				this.MakeDirty(RefreshFlags.Padding);
				if (this.roundCorner)
				{
					this.MakeDirty(RefreshFlags.Border);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets whether ampersand entities are removed from the displayed text.
	/// </summary>
	public bool StripAmpersands
	{
		get
		{
			return this.stripAmpersands;
		}
		set
		{
			if (value != this.stripAmpersands)
			{
				this.stripAmpersands = value;
				this.MakeDirty(RefreshFlags.None);
			}
		}
	}

	/// <summary>
	/// Gets or sets the screen point the window is placed at. When set to the
	/// offscreen point, the mouse position is used instead.
	/// </summary>
	public Point AnchorPoint
	{
		get { return position; }
		set { position = value; }
	}

	/// <summary>
	/// Gets or sets whether the window fades in when shown and fades out when hidden.
	/// </summary>
	public bool UseFading
	{
		get
		{
			return this.fade;
		}
		set
		{
			this.fade = value;
		}
	}
	/// <summary>
	/// Gets or sets the opacity of the fully shown window (a value from zero
	/// [0%, transparent] to one [100%, opaque]).
	/// </summary>
	public double Opacity
	{
		get
		{
			return this.activeTransparency;
		}
		set
		{
			// Ensure that the specified transparency value is from 0 to 1.
			value = Math.Max(0, Math.Min(value, 1));
			
			// Change transparency if value changed.
			if (value != this.minTransparency)
			{
				this.activeTransparency = value;
				this.CurrentOpacity = value;
			}
		}
	}
	/// <summary>
	/// Gets or sets the current opacity (a value from zero
	/// [0%, transparent] to one [100%, opaque]).
	/// </summary>
	public double CurrentOpacity
	{
		get
		{
			return this.minTransparency;
		}
		set
		{
			// Ensure that the specified transparency value is from 0 to 1.
			value = Math.Max(0, Math.Min(value, 1));

			// Change transparency if value changed.
			if (value != this.minTransparency)
			{
				this.minTransparency = value;

				// Opacity from 0 to 1 is mapped to alpha from 0 to 255. For example, 0.5 gives
				// (byte)127.5 = 127.
				byte nValue = (byte)(this.minTransparency * 0xFF);
				if (this.IsLayeredWindowSupported())
				{
					int nCurVal = GetWindowLong(Handle, GWL_EXSTYLE);
					int nNewVal = nValue == 1 ? nCurVal & ~WS_EX_LAYERED : nCurVal | WS_EX_LAYERED;
					if (nNewVal != nCurVal)
					{
						SetWindowLong(Handle, GWL_EXSTYLE, nNewVal);
					}
					// The alpha only takes effect while WS_EX_LAYERED is set on the window, so the
					// style is adjusted first.
					SetLayeredWindowAttributes(Handle, 0, nValue, LWA_ALPHA);
				}

			}
		}
	}
	/// <summary>
	/// Gets or sets the maximum width as a number of pixels.
	/// </summary>
	public int MaximumWidth
	{
		get
		{
			return this.maxWidth;
		}
		set
		{
			this.maxWidth = value;
		}
	}

	/// <summary>
	/// Gets or sets whether the window responds to the mouse; when false,
	/// mouse input passes through to the windows below.
	/// </summary>
	public bool HitTestVisible
	{
		get { return interactive; }
		set { interactive = value; }
	}
	#endregion

	#region Overriden members

	/// <summary>
	/// Overriden to add/modify window style bits in the 
	/// <see cref="System.Windows.Forms.Control.CreateParams"/> structure.
	/// </summary>
	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams parameters = base.CreateParams;
			if (!this.DesignMode)
			{
				// Popup window without caption or borders.
				parameters.Style = unchecked((int)WS_POPUP);
				// Tool window that stays on top.
				parameters.ExStyle = WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
				// Class styles are read only when the handle is created. This is why the
				// Shadow setter recreates the handle.
				if (this.overlap && this.IsDropShadowSupported())
				{
					parameters.ClassStyle |= CS_DROPSHADOW;
				}
			}
			return parameters;
		}
	}

	/// <summary>
	/// Handles the window messages.
	/// </summary>
	/// <seealso cref="Control.WndProc"/>
	protected override void WndProc(ref Message m)
	{
		int message = m.Msg;
		if (message == WM_CREATE)
		{
			// WM_CREATE is passed to the base procedure so handle creation completes normally.
			base.WndProc(ref m);
		}
		else if (message == WM_NCHITTEST && !this.HitTestVisible)
		{
			// let the mouse pass through
			m.Result = (IntPtr)HTTRANSPARENT;
		}
		else
		{
			// carry on normally...
			base.WndProc(ref m);
		}
	}

	/// <summary>
	/// Overriden to handles the TextChanged event.
	/// </summary>
	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged(e);
		this.AdjustRendering();
	}
	/// <summary>
	/// Overriden to handle HTML rendering.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		this.htmlLayout.Render(e.Graphics, this.ClientRectangle);
		if (this.Border && borderShape != null && this.borderPen != null)
		{
			e.Graphics.DrawPath(this.borderPen, borderShape);
		}
	}
	/// <summary>
	/// Overriden to handle BackColor property changes.
	/// </summary>
	protected override void OnBackColorChanged(EventArgs e)
	{
		this.MakeDirty(RefreshFlags.Background);
	}
	/// <summary>
	/// Overriden to handle ForeColor property changes.
	/// </summary>
	protected override void OnForeColorChanged(EventArgs e)
	{
		this.MakeDirty(RefreshFlags.Foreground);
	}
	/// <summary>
	/// Overriden to handle Font property changes.
	/// </summary>
	protected override void OnFontChanged(EventArgs e)
	{
		this.MakeDirty(RefreshFlags.Font);
	}
	#endregion

	#region State management
	/// <summary>
	/// Shows or hides the window without disposing of it.  
	/// </summary>
	public bool PopupVisible
	{
		get
		{
			return base.Visible;
		}
		set
		{
			if (value)
			{
				this.MoveWindow();
			}
			// The block also runs when the visibility already matches but a fade is still running.
			// This lets a fade-out be turned back into a fade-in, or the reverse, in mid-course.
			if (value != this.PopupVisible || this.fadeTimer != null && fadeTimer.Enabled)
			{
				if (this.fadeTimer != null)
				{
					this.fadeTimer.Enabled = false;
				}
				
				bool shouldFade = this.fade && IsLayeredWindowSupported();
				if (value)
				{
					// With no-move, no-size and no-activate, this only raises the window to the
					// top of the z-order, since an insert-after of 0 is HWND_TOP. Focus stays
					// where it was.
					SetWindowPos(Handle, 0, 0, 0, 0, 0, swpNoMove | swpNoSize | swpNoActivate | swpNoOwnerZOrder);
					if (shouldFade)
					{
						// The opacity is set to 0 before the window becomes visible, so there is
						// no single-frame flash at full opacity before the fade begins.
						this.CurrentOpacity = 0;
						this.Visible = true;
						if (this.fadeTimer == null)
						{
							this.CreateFadeTimer();
						}
						// The timer Tag carries the signed step per tick: plus for fading in,
						// minus for fading out.
						this.fadeTimer.Tag = FadeStep;
						this.fadeTimer.Enabled = true;
					}
					else
					{
						this.CurrentOpacity = this.Opacity;
						this.Visible = true;
					}
				}
				else
				{
					if (shouldFade)
					{
						if (this.fadeTimer == null)
						{
							this.CreateFadeTimer();
						}
						this.fadeTimer.Tag = -FadeStep;
						this.fadeTimer.Enabled = true;
					}
					else
					{
						this.CurrentOpacity = this.Opacity;
						this.Visible = false;
					}
				}
			}
		}
	}
	#endregion

	#region OnMouseEdvents
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (this.Enabled)
		{
			Element pickedElement = this.htmlLayout.HitTest(new Point(e.X, e.Y));

			if (pickedElement != null && pickedElement.Parent != null)
			{
				ElementList l = pickedElement.Parent.Children;
				// Siblings are walked backwards from the clicked element. The nearest hyperlink
				// marker decides the result: a start marker means the click lies inside that link,
				// and an end marker means it lies after a link, so nothing is reported.
				for (int n = l.IndexOf(pickedElement); n >= 0; n--)
				{
					HyperlinkElement hyperlink = l[n] as HyperlinkElement;
					if (hyperlink != null)
					{
						if (!hyperlink.Start)
						{
							break;
						}
						C1SuperLabelLinkClickedEventArgs args = new C1SuperLabelLinkClickedEventArgs(e.Button, hyperlink.HRef, hyperlink.Target);
						this._superTooltip.OnLinkClicked(args);
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Overriden to handle the Cursor property.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		Cursor cursor = null;
		if (this.Enabled && this.HitTestVisible)
		{
			// The cursor is taken from the nearest element, walking up through the parents, that
			// declares one. If none does, null restores the default cursor.
			for (Element element = this.htmlLayout.HitTest(new Point(e.X, e.Y)); element != null; element = element.Parent)
			{
				Cursor elementCursor = element.RenderStyle.Cursor;
				if (elementCursor != null)
				{
					cursor = elementCursor;
					break;
				}
			}
			this.Cursor = cursor;
		}
	}

	#endregion

	#region Fade timer
	private void CreateFadeTimer()
	{
		this.fadeTimer = new Timer();
		this.fadeTimer.Enabled = false;
		this.fadeTimer.Interval = FadeInterval;
		this.fadeTimer.Tick += new EventHandler(OnFadeTimer);
	}

	private void OnFadeTimer(object sender, EventArgs e)
	{
		double value = (double)this.fadeTimer.Tag;
		this.CurrentOpacity = value > 0 ? Math.Min(this.CurrentOpacity + value, this.Opacity) : this.CurrentOpacity + value;
		// CurrentOpacity clamps to 0..1 but Opacity may be lower than 1. The check uses >=
		// so the fade stops once it reaches or passes the maximum.
		if (value > 0 && this.CurrentOpacity >= this.Opacity)
		{
			this.fadeTimer.Enabled = false;
		}
		// Because CurrentOpacity clamps at 0, repeated negative steps reach exactly 0, so the
		// equality check ends the fade-out and hides the window.
		if (value < 0 && this.CurrentOpacity == 0)
		{
			this.fadeTimer.Enabled = false;
			this.Visible = false;
		}
	}
	#endregion

	#region HTML Rendering support

	/// <summary>
	/// Layout calculates extent rectangles of HTML elements and wraps HTML text
	/// as needed (because of the flow or layout settings). Because Layout forces
	/// a lot of font metric calculations, this function should be invoked only as
	/// needed. It gets invoked upon changing the text or the style of the window.
	/// This function updates the layout, the window size and shape, and invalidates
	/// the window, thus forcing a screen redraw.
	/// </summary>
	private void AdjustRendering()
	{
		if (!base.IsDisposed)
		{
			using (Graphics g = this.CreateGraphics())
			{
				HtmlElement he = this.htmlLayout;
				// -1 for width and height lets Layout measure the natural, unwrapped size of the
				// content.
				he.Width = he.Height = -1;

				// The image table is copied again on every pass, so images added to the owner
				// after the last render are picked up here.
				he.ImageDictionary = this._superTooltip.Images.ToDictionary();
				// Both the named and the numeric ampersand entity are removed, so either spelling
				// disappears from the displayed text.
				he.Html = this.StripAmpersands ? this.Text.Replace("&amp;", string.Empty).Replace("&#38;", string.Empty) : this.Text;

				if (this.htmlLayout.HasAnimatedImages)
				{
					if (this.htmlTimer == null)
					{
						this.htmlTimer = new Timer();
						// Animated images advance one frame every 80 ms. The tick passes an
						// ever-growing counter, and the element picks the frame from it.
						this.htmlTimer.Interval = 80;
						this.htmlTimer.Tick += new EventHandler(htmlTimer_Tick);
						this.htmlTimer.Start();
					}
				}
				else if (this.htmlTimer != null)
				{
					this.htmlTimer.Dispose();
					this.htmlTimer.Stop();
					this.htmlTimer = null;
				}

				he.Layout(g);

				// The first pass gives the natural width. If it exceeds maxWidth, the width is
				// fixed and the layout is run again so the text wraps inside it. A maxWidth of
				// zero or less means no limit.
				if (this.maxWidth > 0 && he.Width > maxWidth)
				{
					he.Width = maxWidth;
					he.Layout(g);
				}
				// 48 = StemEdge 16 + StemWidth 32. This gives the stem base, which starts 16 px in
				// from a side, room to fit without crossing the opposite corner arc.
				if (this.stem && he.Width < MinStemWidth)
				{
					he.Width = MinStemWidth;
				}

				// The client size must be set before the path is built, because both path builders
				// read ClientSize.
				this.ClientSize = he.Size;
				if (this.borderShape != null)
				{
					this.borderShape.Dispose();
					this.borderShape = null;
				}
				if (this.stem)
				{
					this.borderShape = this.CreateTooltipPath();
					// The region is the path plus its outline widened by one pen width. The border
					// drawn on the path edge in OnPaint therefore lies inside the window and is
					// not clipped off.
					using (GraphicsPath p = (GraphicsPath)this.borderShape.Clone())
					{
						p.Widen(Pens.Black);
						p.AddPath(this.borderShape, false);
						this.Region = new Region(p);
					}
				}
				else if (this.roundCorner)
				{
					this.borderShape = CreateRoundCornerPath();
					using (GraphicsPath p = (GraphicsPath)this.borderShape.Clone())
					{
						p.Widen(Pens.Black);
						p.AddPath(this.borderShape, false);
						this.Region = new Region(p);
					}
				}
				else
				{
					// With no stem and no rounded corners the window stays a plain rectangle, and
					// any border comes from the HTML style.
					this.Region = null;
				}
			}
			this.Invalidate();
		}
	}

	private void htmlTimer_Tick(object sender, EventArgs e)
	{
		htmlLayout.AnimateImages(this.animateCounter++);
		this.Invalidate();
	}
	#endregion

	#region Styling & drawing support

	/// <summary>
	/// Rebuilds the internal style of the window.
	/// </summary>
	internal void OnLocalizationChange()
	{
		this.MakeDirty(RefreshFlags.None);
	}
	/// <summary>
	/// Updates the parts of the internal style given by the flags and applies it.
	/// </summary>
	/// <param name="flags"></param>
	void MakeDirty(RefreshFlags flags)
	{
		// CanFocus stands in for "currently shown". The popup is hidden while the style and layout
		// are rebuilt, then shown again at the end, so the resize and reshape are never seen half
		// done.
		bool visible = this.CanFocus;
		if (visible)
		{
			this.Hide();
		}

		bool isNewStyle;
		Style style = GetOrCreateStyle(out isNewStyle);

		if (isNewStyle)
		{
			// A freshly created Style has none of its values set. Every flag is forced on so that
			// each property below is copied into it, not just the ones the caller asked for.
			flags = RefreshFlags.All;
		}

		if ((flags & RefreshFlags.Background) != 0)
		{
			style.BackColor = this.BackColor;
		}

		if ((flags & RefreshFlags.Foreground) != 0)
		{
			style.ForeColor = this.ForeColor;
		}

		if (BackgroundImage != null)
		{
			if ((flags & RefreshFlags.BackImage) != 0)
				style.BackImage = this.BackgroundImage;
			// The alignment is reset to LeftTop on every pass. Only the Center and Zoom layouts
			// change it below.
			style.BackImageAlignment = ImageAlignment.LeftTop;

			if ((flags & RefreshFlags.BackImageLayout) != 0)
			{
				switch (this.BackgroundImageLayout)
				{
					case C1.Win.SuperTooltip.BackgroundImageLayout.None:
						style.BackImageScaling = ImageScaling.Clip;
						break;
					case C1.Win.SuperTooltip.BackgroundImageLayout.Tile:
						style.BackImageScaling = ImageScaling.Tile;
						break;
					case C1.Win.SuperTooltip.BackgroundImageLayout.Center:
						style.BackImageAlignment = ImageAlignment.CenterCenter;
						style.BackImageScaling = ImageScaling.Clip;
						break;
					case C1.Win.SuperTooltip.BackgroundImageLayout.Stretch:
						style.BackImageScaling = ImageScaling.Stretch;
						break;
					case C1.Win.SuperTooltip.BackgroundImageLayout.Zoom:
						style.BackImageAlignment = ImageAlignment.CenterCenter;
						style.BackImageScaling = ImageScaling.Scale;
						break;
					case C1.Win.SuperTooltip.BackgroundImageLayout.TileStretch:
						style.BackImageScaling = ImageScaling.TileStretch;
						break;
				}
			}
		}
		else	// note: gradient uses the same place for the background
		{
			// Without a back image, the gradient image uses the same background slot and is
			// stretched over the whole area.
			if ((flags & RefreshFlags.GradientImage) != 0)
			{
				Image gradientBackImage = C1SuperTooltipBase.GetGradientImage(this.BackgroundGradient);
				if (gradientBackImage != null)
				{
					style.BackImage = gradientBackImage;
					style.BackImageAlignment = ImageAlignment.LeftTop;
					style.BackImageScaling = ImageScaling.TileStretch;
				}
				else
				{
					style.BackImage = null;
				}
			}
		}

		if ((flags & RefreshFlags.Font) != 0)
		{
			style.Font = this.Font;
		}

		if ((flags & RefreshFlags.Padding) != 0)
		{
			style.Padding = CreateHtmlPadding();
		}

		if ((flags & RefreshFlags.Border) != 0)
		{
			// A stemmed window draws its outline from borderShape in OnPaint, so the rectangular
			// HTML border is turned off to avoid drawing a second border.
			if (this.drawBorder && !this.stem)
			{
				style.Border = new Thickness(1);
				style.BorderBrush = new SolidBrush(this.BorderColor);
			}
			else
			{
				style.Border = new Thickness();
				style.BorderBrush = null;
			}
		}

		// apply new style
		this.ApplyStyle(style);

		if (visible)
		{
			this.PopupVisible = true;
		}
	}
	/// <summary>
	/// Gets the internal Style object guaranteeing that the value returned 
	/// is not null.
	/// </summary>
	internal Style GetOrCreateStyle()
	{
		Style ret;
		if (this.htmlLayout == null || this.htmlLayout.Style == null)
		{
			ret = new Style();
		}
		else
		{
			ret = this.htmlLayout.Style;
			ret.EnforceRtl = false;
		}
		return ret;
	}

	Style GetOrCreateStyle(out bool isNewObject)
	{
		Style ret;
		if (this.htmlLayout == null || this.htmlLayout.Style == null)
		{
			ret = new Style();
			isNewObject = true;
		}
		else
		{
			ret = this.htmlLayout.Style;
			ret.EnforceRtl = false;
			isNewObject = false;
		}
		return ret;
	}
	/// <summary>
	/// Updates internal style
	/// </summary>
	/// <param name="style"></param>
	internal void ApplyStyle(Style style)
	{
		// The layout element is rebuilt from scratch around the style on every change.
		// AdjustRendering must follow at once, because the new element has no HTML or size yet.
		this.htmlLayout = new HtmlElement(style, this._superTooltip.Rtl);
		this.AdjustRendering();
	}
	/// <summary>
	/// Creates a padding structure of the proper size.
	/// </summary>
	Thickness CreateHtmlPadding()
	{
		Thickness result;
		// Check for margins flow.
		if (this.stem)
		{
			// Padding is 8 px all round, plus the 16 px stem strip on whichever side the stem is
			// on.
			result = new Thickness(StemPadding);
			if (this.tipAbove)
			{
				result.Bottom = result.Bottom + StemEdge;
			}
			else
			{
				result.Top = result.Top + StemEdge;
			}
		}
		else
		{
			result = new Thickness(PaddingSize);
		}
		return result;
	}
	#endregion

	#region Layout support
	/// <summary>
	/// Creates a GraphicsPath with full window surface (outlined will be clipped).
	/// </summary>
	/// <returns></returns>
	GraphicsPath CreateTooltipPath()
	{
		Rectangle windowRect = new Rectangle(Point.Empty, this.ClientSize);
		// Width and height drop by one so lines on the Right and Bottom edges fall on the last
		// pixel inside the window, not one past it.
		windowRect.Width--;
		windowRect.Height--;
		// A 16 px strip is kept free for the stem: at the bottom when the tip is above the point,
		// at the top otherwise. CreateHtmlPadding adds the same 16 px on the same side, so content
		// never overlaps the stem.
		windowRect.Height -= StemEdge;
		if (!tipAbove)
		{
			windowRect.Y += StemEdge;
		}
		// The arcs are drawn in a 16x16 box, which gives corners of radius 8.
		int cornerOffset = StemEdge;
		Rectangle pathRect = new Rectangle(windowRect.X, windowRect.Y, cornerOffset, cornerOffset);

		Point[] points = new Point[3];

		GraphicsPath path = new GraphicsPath();
		path.StartFigure();

		// LT corner
		path.AddArc(pathRect, 180, 90);

		// Top side with stem
		if (!tipAbove)
		{
			if (this.tipLeft)
			{
				// The stem rises from 16 px to 32 px along the top edge. Its tip sits straight
				// above x = 16, which MoveWindow lines up with the anchor point.
				points[0] = new Point(windowRect.X + StemEdge, windowRect.Y);
				points[1] = new Point(windowRect.X + StemEdge, windowRect.Y - cornerOffset);
				points[2] = new Point(windowRect.X + StemWidth, windowRect.Y);
				path.AddLines(points);
			}
			else
			{
				points[0] = new Point(windowRect.Right - StemWidth, windowRect.Y);
				points[1] = new Point(windowRect.Right - StemEdge, windowRect.Y - cornerOffset);
				points[2] = new Point(windowRect.Right - StemEdge, windowRect.Y);
				path.AddLines(points);
			}
		}

		// RT corner
		pathRect.X = windowRect.Right - cornerOffset;
		path.AddArc(pathRect, 270, 90);

		// r-side
		pathRect.Y = windowRect.Bottom - cornerOffset;
		path.AddArc(pathRect, 0, 90);

		// Bottom side with stem
		if (tipAbove)
		{
			if (this.tipLeft)
			{
				// The points are listed right-to-left because the bottom edge is traced from right
				// to left. The tip sits 16 px below the body at x = 16 from the chosen side.
				points[0] = new Point(windowRect.X + StemWidth, windowRect.Bottom);
				points[1] = new Point(windowRect.X + StemEdge, windowRect.Bottom + cornerOffset);
				points[2] = new Point(windowRect.X + StemEdge, windowRect.Bottom);
				path.AddLines(points);
			}
			else
			{
				points[0] = new Point(windowRect.Right - StemEdge, windowRect.Bottom);
				points[1] = new Point(windowRect.Right - StemEdge, windowRect.Bottom + cornerOffset);
				points[2] = new Point(windowRect.Right - StemWidth, windowRect.Bottom);
				path.AddLines(points);
			}
		}

		// LB corner
		pathRect.X = windowRect.X;
		path.AddArc(pathRect, 90, 90);

		path.CloseFigure();

		return path;
	}

	/// <summary>
	/// Creates a rounded corner window
	/// </summary>
	/// <returns></returns>
	GraphicsPath CreateRoundCornerPath()
	{
		Rectangle windowRect = new Rectangle(Point.Empty, this.ClientSize);
		windowRect.Width--;
		windowRect.Height--;
		// The 6x6 arc box gives a 3 px corner radius, within the 3 px padding used without a stem.
		int cornerOffset = 6;
		Rectangle pathRect = new Rectangle(windowRect.X, windowRect.Y, cornerOffset, cornerOffset);

		GraphicsPath path = new GraphicsPath();
		path.StartFigure();

		// LT corner
		path.AddArc(pathRect, 180, 90);

		// RT corner
		pathRect.X = windowRect.Right - cornerOffset;
		path.AddArc(pathRect, 270, 90);

		// RB corner
		pathRect.Y = windowRect.Bottom - cornerOffset;
		path.AddArc(pathRect, 0, 90);

		// LB corner
		pathRect.X = windowRect.X;
		path.AddArc(pathRect, 90, 90);

		path.CloseFigure();

		return path;
	}

	/// <summary>
	/// Updates the window's position to the mouse or the anchor point.
	/// </summary>
	void MoveWindow()
	{
		bool hiddenUnderMouseCursor = false;
		Point position = this.position;
		// The offscreen point marks "no anchor set", so the popup follows the mouse instead.
		if (position == C1SuperTooltipBase.offscreenPoint)
		{
			position = Control.MousePosition;
			hiddenUnderMouseCursor = true;
		}

		// get screen rectangle from mouse position
		Rectangle screenRect = Screen.FromPoint(position).Bounds;
		if (this.stem)
		{
			// we have to take into account the window's height as well as width
			bool tipAboveMouse = position.Y > this.Height;
			bool tipLeftOfMouse = tipAboveMouse
				? (position.X < screenRect.Right - this.Width || !(this.Width < screenRect.Width))
				: position.X < this.Width;
			if (tipAboveMouse != this.tipAbove || tipLeftOfMouse != this.tipLeft)
			{
				this.tipAbove = tipAboveMouse;
				this.tipLeft = tipLeftOfMouse;
				// Flipping sides moves the 16 px stem padding and the stem outline, so both the
				// style and the shape are rebuilt. This also changes Width and Height before they
				// are used below.
				this.MakeDirty(RefreshFlags.Padding | RefreshFlags.Border);
				this.AdjustRendering();
			}
			position.Y -= tipAboveMouse ? this.Height : 0;
			// The window is shifted so the stem tip, 16 px in from the left or right edge, lands
			// on the point. For example, with a left stem and point X 500, the window's left edge
			// goes to X 484.
			position.X -= tipLeftOfMouse ? StemEdge : this.Width - StemEdge;
			// The window is clamped back onto the screen horizontally. This can move the stem tip
			// away from the point near a screen edge.
			if (position.X + Width > screenRect.Right)
			{
				position.X = screenRect.Right - Width;
			}
			if (position.X < screenRect.X)
			{
				position.X = screenRect.X;
			}
		}
		else	// simply make sure we place the tip window on the screen
		{
			if (hiddenUnderMouseCursor)
			{
				// make sure the tip window is totally visible
				position.Offset(0, 20);
				// The window starts 20 px below the cursor so the cursor does not cover it. If
				// that runs past the bottom of the screen, it is placed above the cursor with the
				// same 20 px gap.
				if (position.Y + Height > screenRect.Bottom)
				{
					position.Y = Math.Max(0, position.Y - 20 - Height);
				}
			}
			else
			{
				if (position.Y + Height > screenRect.Bottom)
				{
					position.Y = Math.Max(0, screenRect.Bottom - Height);
				}
			}
			if (position.X + Width > screenRect.Right)
			{
				position.X = Math.Max(0, screenRect.Right - Width);
			}
		}

		this.Location = position;
	}
	#endregion

	#region Platform support
	/// <summary>
	/// Returns true when the system supports the drop shadow class style (Windows XP or later).
	/// </summary>
	bool IsDropShadowSupported()
	{
		OperatingSystem os = Environment.OSVersion;
		// Drop shadow requires NT version 5.1 or later.
		return os.Platform == PlatformID.Win32NT && (os.Version.Major > 5 || os.Version.Major == 5 && !(os.Version.Minor < 1));
	}

	/// <summary>
	/// Returns true when the system supports layered windows (Windows 2000 or later).
	/// </summary>
	bool IsLayeredWindowSupported()
	{
		OperatingSystem os = Environment.OSVersion;
		// Layered windows require NT version 5.0 or later. Without them the fade is skipped and
		// the window simply shows or hides.
		return os.Platform == PlatformID.Win32NT && !(os.Version.Major < 5);
	}
	#endregion
}
