/*
 * Hosts four window buttons, help, minimize, maximize and close, as children at fixed indices 0 to
 * 3, which the button accessors read. SetButtonStates and SetWindowState only store flags.
 * ApplyStyleRecursive later uses them to show, size, enable and label the buttons, and UpdateStyle
 * uses them to pick each glyph and color. The OnNc methods turn non-client mouse messages into
 * mouse calls on the maximize button alone, driving the host view's capture and hover, and return
 * true when they handled the message. A click releases mouse capture, clears the button's state
 * and calls a window host method.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

internal sealed class WindowButtonsElement : XRibbonElement
{
	/// <summary>
	/// One window button with its own accessibility data and a path-icon renderer, used when the
	/// style's glyph set has no cached colored image.
	/// </summary>
	private class WindowButton2 : ButtonElement, IAccessibleElement2, IDisposable
	{
		internal FormButtonStyle ButtonStyle;

		private ElementAccessibleObject2 _accessibleObject;
		/// <summary>
		/// Set by a left press on an enabled, hot button and cleared on left release or lost
		/// capture; it gates both pressed tracking and the click.
		/// </summary>
		private bool _captured;
		private C1PathIcon _icon;
		private PathIconRenderer _renderer;
		private StyleGlyph _glyph;
		private bool _isDisposed;

		internal WindowButton2(FormButtonStyle style)
			: base((Style)null, (object[])null)
		{
			ButtonStyle = style;
		}

		Element IAccessibleElement2.Element
		{
			get { return this; }
		}

		AccessibleObject IAccessibleElement2.AccessibilityObject
		{
			get
			{
				// Created on first request and reused afterwards.
				if (_accessibleObject == null)
				{
					_accessibleObject = new ElementAccessibleObject2(this);
				}
				return _accessibleObject;
			}
		}

		AccessibleRole IAccessibleElement2.AccessibilityRole
		{
			get { return AccessibleRole.PushButton; }
		}

		string IAccessibleElement2.Name
		{
			// The enum name, for example "Close", serves as the accessible name.
			get { return this.ButtonStyle.ToString(); }
		}

		string IAccessibleElement2.Value
		{
			get { return string.Empty; }
			set { }
		}

		AccessibleStates IAccessibleElement2.AccessibilityStates
		{
			get
			{
				AccessibleStates state = AccessibleStates.None;
				if (!this.IsEnabled) state |= AccessibleStates.Unavailable;
				return state;
			}
		}

		ArrayList IAccessibleElement2.AccessibleChildren
		{
			get { return null; }
		}

		string IAccessibleElement2.KeyboardShortcut
		{
			get { return "Click"; }
		}

		void IAccessibleElement2.DoDefaultAction()
		{
			this.OnClick();
		}

		void IAccessibleElement2.SetFocusToElement()
		{
		} 

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this._captured)
			{
				// While captured, hot and pressed both follow the pointer, so dragging off shows
				// the button released and dragging back shows it pressed again.
				this.IsHot = this.IsPressed = RibbonHelpers.IsMouseOver(this);
			}
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			// A press on a disabled or non-hot button is ignored entirely. Only the left button
			// starts capture, but the base handler sees any button.
			if (this.IsEnabled && this.IsHot)
			{
				if (e.Button == MouseButtons.Left)
				{
					this._captured = true;
				}
				base.OnMouseDown(e);
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// A click needs every condition at once. Releasing outside the button ends capture
			// without a click, which cancels the press.
			if (this.IsEnabled && this.IsPressed && e.Button == MouseButtons.Left && this._captured && RibbonHelpers.IsMouseOver(this))
			{
				this.OnClick();
			}
			if (e.Button == MouseButtons.Left)
			{
				this._captured = false;
			}
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			this._captured = false;
		}

		public void UpdateGlyph(StyleGlyph glyph, RibbonThemeStyle ribbonStyle, Color color)
		{
			// The icon and renderer are rebuilt only when the glyph changes, and the old renderer
			// is disposed; color, DPI and direction are refreshed on every call. GetImage returns
			// null until this has run once.
			if(this._glyph != glyph)
			{ 
				this._glyph = glyph;
				this._icon = ribbonStyle.GlyphSet.CreateIcon(glyph);
				this._renderer?.Dispose();
				this._renderer = new PathIconRenderer(this._icon, 96);
			}
			this._renderer.Color = color;
			this._renderer.DeviceDpi = GetDeviceDPI();
			this._renderer.RightToLeft = RightToLeft;
		}

		public Image GetImage()
		{  
			return this._renderer?.GetImage();
		}

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing. Resetting the glyph to None makes the next UpdateGlyph
			// with a real glyph build a fresh renderer.
			if (this._isDisposed)
			{
				return;
			}

			if (disposing)
			{
				this._renderer?.Dispose();
				this._glyph = StyleGlyph.None;
			}
			this._isDisposed = true;
		}

		#endregion
	}

	/// <summary>
	/// The show flags decide visibility. The -able flags decide the enabled state and, in
	/// UpdateStyle, whether the glyph gets the active or the disabled color.
	/// </summary>
	private bool _help;
	private bool _minimize;
	private bool _minimizable;
	private bool _maximize;
	private bool _maximizable;
	private bool _close;
	private bool _closable;

	/// <summary>
	/// Set by SetWindowState: _isMinimized for a minimized window and _isRestored for a maximized
	/// one. Each swaps the matching button's glyph and tooltip to a restore form.
	/// </summary>
	private bool _isMinimized;
	private bool _isRestored;

	/// <summary>
	/// When set, ResetButtonImages disposes that button's images and clears the flag; the digits
	/// match the child indices.
	/// </summary>
	private bool _isImageDirty0;
	private bool _isImageDirty1;
	private bool _isImageDirty2;
	private bool _isImageDirty3;

	internal WindowButtonsElement(IRibbonItem item)
		: base(item)
	{
		// Add order fixes the indices the accessors read. Minimize and maximize tooltips depend on
		// window state, so ApplyStyleRecursive sets them.
		ButtonElement helpButton = new WindowButton2(FormButtonStyle.Help);
		helpButton.ToolTipText = Strings.WindowButtons.Help;
		helpButton.Click += new EventHandler(_helpButton_Click);
		this.Children.Add(helpButton);

		ButtonElement minimizeButton = new WindowButton2(FormButtonStyle.Minimize);
		minimizeButton.Click += new EventHandler(_minimizeButton_Click);
		this.Children.Add(minimizeButton);

		ButtonElement maximizeButton = new WindowButton2(FormButtonStyle.Maximize);
		maximizeButton.Click += new EventHandler(_maximizeButton_Click);
		this.Children.Add(maximizeButton);

		ButtonElement closeButton = new WindowButton2(FormButtonStyle.Close);
		closeButton.ToolTipText = Strings.WindowButtons.Close;
		closeButton.Click += new EventHandler(_closeButton_Click);
		this.Children.Add(closeButton);
	}

	public override bool IsDraggable
	{
		get { return false; }
	}

	internal ButtonElement HelpButton
	{
		get { return (ButtonElement)this.Children[0]; }
	}

	internal ButtonElement MinimizeButton
	{
		get { return (ButtonElement)this.Children[1]; }
	}

	internal ButtonElement MaximizeButton
	{
		get { return (ButtonElement)this.Children[2]; }
	}

	internal ButtonElement CloseButton
	{
		get { return (ButtonElement)this.Children[3]; }
	}

	internal void SetButtonStates(bool help, bool minimize, bool minimizable, bool maximize, bool maximizable, bool close, bool closable)
	{
		_help = help;
		_minimize = minimize;
		_minimizable = minimizable;
		_maximize = maximize;
		_maximizable = maximizable;
		_close = close;
		_closable = closable;
	}

	internal void SetWindowState(FormWindowState windowState)
	{
		this._isMinimized = windowState == FormWindowState.Minimized;
		this._isRestored = windowState == FormWindowState.Maximized;
	}

	internal bool OnNcLeftButtonDown(ref Message m)
	{
		// LParam carries screen coordinates, which match ButtonContainsPoint, since it tests
		// against the button's screen rectangle.
		Point p = new Point(Win32.GET_X_LPARAM(m.LParam), Win32.GET_Y_LPARAM(m.LParam));
		ButtonElement maximizeButton = this.MaximizeButton;
		XView rh = (XView)this.HostControl;

		// The message stays unhandled unless a visible, enabled maximize button lies under the
		// point.
		if (maximizeButton.Visible == false || maximizeButton.Enabled == false || !this.ButtonContainsPoint(maximizeButton, p.X, p.Y))
		{
			return false;
		}

		MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 1);

		// bring a non-active ribbon to front
		if (rh.ContainsFocus == false)
		{
			bool leftWasDown = false;
			// If a left button held before focusing is no longer down afterwards, the press was
			// consumed elsewhere, so the message ends as handled without pressing.
			if (((int)Control.MouseButtons & (int)MouseButtons.Left) == (int)MouseButtons.Left)
			{
				leftWasDown = true; // file menu might pressed a button and captured it
			}
			Focus();
			if (leftWasDown && ((int)Control.MouseButtons & (int)MouseButtons.Left) != (int)MouseButtons.Left)
			{
				m.Result = IntPtr.Zero;
				return true;
			}
		}

		// The view captures the maximize button so that later moves and the release reach it. The
		// press then goes to whatever element holds capture after focusing.
		rh.CapturedElement = maximizeButton;
		rh.Focus(maximizeButton);
		if (rh.CapturedElement != null)
		{
			rh.CapturedElement.OnMouseDown(e);
			if (maximizeButton.IsDirty)
			{
				Invalidate();
			}
		}

		maximizeButton.OnMouseDown(e);

		// A zero result together with true marks the message handled.
		m.Result = IntPtr.Zero;
		return true;
	}

	internal bool OnNcLeftButtonUp(ref Message m)
	{
		Point p = new Point(Win32.GET_X_LPARAM(m.LParam), Win32.GET_Y_LPARAM(m.LParam));
		ButtonElement maximizeButton = this.MaximizeButton;

		if (maximizeButton.Visible == false || maximizeButton.Enabled == false || !this.ButtonContainsPoint(maximizeButton, p.X, p.Y))
		{
			return false;
		}

		MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 1);

		// The button itself decides whether this completes a click; capture is released and hover
		// rechecked either way.
		maximizeButton.OnMouseUp(e);
		if (maximizeButton.IsDirty)
		{
			Invalidate();
		}

		XView rh = (XView)this.HostControl;
		rh.CapturedElement = null;
		rh.CheckHover();

		m.Result = IntPtr.Zero;
		return true;
	}

	internal bool OnNcMouseMove(ref Message m)
	{
		Point p = new Point(Win32.GET_X_LPARAM(m.LParam), Win32.GET_Y_LPARAM(m.LParam));
		ButtonElement maximizeButton = this.MaximizeButton;
		XView rh = this.HostControl as XView;
		if (rh == null)
		{
			return false;
		}

		// Off the button, only the view's hover is rechecked and the message stays unhandled.
		if (!(maximizeButton.Visible && ButtonContainsPoint(maximizeButton, p.X, p.Y)))
		{
			rh.CheckHover();
			return false;
		}

		// Enter is raised once per hover; then a move with no buttons updates the hot and pressed
		// state.
		if (!maximizeButton.IsHot)
		{
			maximizeButton.OnMouseEnter(EventArgs.Empty);
		}
		maximizeButton.OnMouseMove(new MouseEventArgs((MouseButtons)0, 0, p.X, p.Y, 0));
		if (maximizeButton.IsDirty)
		{
			Invalidate();
		}

		// With no element hovered yet, the view is told the pointer arrived: the ribbon raises its
		// mouse-enter event, or a drop-down view gets OnAutomationAttached.
		if (rh.HoveredElement == null)
		{
			RibbonControl2 rp = rh as RibbonControl2;
			if (rp != null)
			{
				rp.RaiseMouseEnter();
			}
			else
			{
				RibbonDropDownPanel.DropDownView dropDownView = rh as RibbonDropDownPanel.DropDownView;
				if (dropDownView != null)
				{
					dropDownView.OnAutomationAttached();
				}
			}
		}

		rh.CheckHover();
		m.Result = IntPtr.Zero;
		return true;
	}

	internal bool OnNcMouseLeave(ref Message m)
	{
		Point p = new Point(Win32.GET_X_LPARAM(m.LParam), Win32.GET_Y_LPARAM(m.LParam));
		ButtonElement maximizeButton = this.MaximizeButton;

		// Still over the button: it is repainted and the message is handled with result 9.
		// Otherwise the hot and pressed states are left.
		if (maximizeButton.Visible && ButtonContainsPoint(maximizeButton, p.X, p.Y))
		{
			maximizeButton.Invalidate();
			m.Result = new IntPtr(9);
			return true;
		}
		if (maximizeButton.IsHot)
		{
			maximizeButton.OnMouseLeave(EventArgs.Empty);
		}
		if (maximizeButton.IsPressed)
		{
			maximizeButton.OnMouseLeaveHover(EventArgs.Empty);
		}
		return false;
	}

	private bool ButtonContainsPoint(Element element, int x, int y)
	{
		RibbonControl2 ribbon = (RibbonControl2)this.RibbonItem.RibbonControl;
		Rectangle rBtn = ribbon.GetBounds(element);
		// Trims one pixel at the top and bottom: bounds at Y 0 with height 30 become Y 1 with
		// height 28 before conversion to screen coordinates.
		rBtn.Y += 1;
		rBtn.Height -= 2;
		return ribbon.RectangleToScreen(rBtn).Contains(x, y);
	}

	public override void RenderChildren(Graphics graphics, Rectangle clipRect)
	{
		RibbonControl2 ctrl = (RibbonControl2)this.RibbonItem.RibbonControl;

		// When the ribbon is disabled the buttons are not drawn. If any button is shown, the
		// window host draws its content at the ribbon's position instead.
		if(ctrl.Enabled)
		{
			base.RenderChildren(graphics, clipRect);
		}
		else if (_help || _maximize || _minimize || _close)
		{
			IProductLicensing bgr = ctrl.WindowHost;
			if (bgr != null)
			{
				bgr.DrawContent(graphics, ctrl.Left, ctrl.Top);
			}
		}
	}

	protected override bool UpdateStyle(DynamicStyle style, Element element)
	{
		XStyleSet styleSet = (XStyleSet)style.Owner;
		RibbonThemeStyle ribbonStyle = styleSet.RibbonStyle;
		StyleColorSet color = ribbonStyle.ColorSet;

		StyleGlyph glyph = StyleGlyph.None;
		bool active = true;

		WindowButton2 wb = element as WindowButton2;
		FormButtonStyle buttonStyle = wb.ButtonStyle;

		// Help is always active; the others follow their -able flags. Minimize shows restore-down
		// when minimized, and maximize shows it when _isRestored is set.
		switch (buttonStyle)
		{
			case FormButtonStyle.Help:
				glyph = StyleGlyph.HelpButton;
				break;
			case FormButtonStyle.Close:
				glyph = StyleGlyph.CloseButton;
				active = _closable;
				break;
			case FormButtonStyle.Minimize:
				glyph = _isMinimized ? StyleGlyph.RestoreDown : StyleGlyph.MinimizePlay;
				active = _minimizable;
				break;
			case FormButtonStyle.Maximize:
				glyph = _isRestored ? StyleGlyph.RestoreDown : StyleGlyph.MaximizePlay;
				active = _maximizable;
				break;
		}

		Color c;
		// Pressed takes precedence over hot, and hot over normal. Inside an app menu or backstage,
		// non-close buttons use app-menu colors, while close keeps its own pressed and hot colors.
		// Hot colors fall back to disabled variants when IsDesignerEnabled is false.
		if (element.IsPressed)
		{
			if (_isInsideAppMenu || _isInsideBackstage)
			{
				if (buttonStyle == FormButtonStyle.Close)
				{
					c = color[StyleColor.FormPressedCloseButton];
					style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
				}
				else
				{
					// appmenu
					c = color[StyleColor.FormAppMenuPressedGlyph];
					style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormAppMenuPressedButton);
				}
			}
			else if (buttonStyle == FormButtonStyle.Close)
			{
				c = color[StyleColor.FormPressedCloseButton];
				style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
			}
			else
			{
				c = color[StyleColor.FormPressedGlyph];
				style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
			}
		}
		else if (element.IsHot)
		{
			if (_isInsideAppMenu || _isInsideBackstage)
			{
				if (buttonStyle == FormButtonStyle.Close)
				{
					c = color[IsDesignerEnabled ? StyleColor.FormHotCloseButton : StyleColor.FormDisabledCloseButton];
					style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotCloseButton : StyleBrush.FormDisabledCloseButton);
				}
				else
				{
					// appmenu
					c = color[StyleColor.FormAppMenuHotGlyph];
					style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormAppMenuHotButton);
				}
			}
			else if (buttonStyle == FormButtonStyle.Close)
			{
				c = color[IsDesignerEnabled ? StyleColor.FormHotCloseButton : StyleColor.FormDisabledCloseButton];
				style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotCloseButton : StyleBrush.FormDisabledCloseButton);
			}
			else
			{
				c = color[IsDesignerEnabled ? StyleColor.FormHotButton : StyleColor.FormDisabledButton];
				style.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotButton : StyleBrush.FormDisabledButton);
			}
		}
		else
		{
			// Normal state: inactive buttons get the disabled glyph color, and active ones pick
			// between two colors by root.IsLayoutAllowed.
			ILicenseStatus root = ((RibbonControl2)this.RibbonItem.RibbonControl).RootElement;
			if (_isInsideAppMenu || _isInsideBackstage)
			{
				c = color[active ? (root.IsLayoutAllowed ? StyleColor.FormContextHeaderGlyph : StyleColor.FormAppMenuGlyph) : StyleColor.FormAppMenuDisabledGlyph];
			}
			else
			{
				c = color[active ? (root.IsLayoutAllowed ? StyleColor.FormContextGlyph : StyleColor.FormGlyph) : StyleColor.FormDisabledGlyph];
			}
		}
		// gets cached glyph from ribbon style
		style.BackImage = ribbonStyle.GlyphSet.GetColored(glyph, c, style.RightToLeft);
		// A cached colored glyph is preferred; only when the glyph set returns none does the
		// button's own renderer produce the image.
		if (style.BackImage == null)
		{
			// Any color
			wb.UpdateGlyph(glyph, ribbonStyle, c);
			Image customGlyph = wb.GetImage();
			if (customGlyph != null)
			{
				style.BackImage = customGlyph;
			}
		}

		// The top border equals the button offset, matching the extra height added in
		// ApplyStyleRecursive, so the glyph sits below it.
		style.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, ribbonStyle.ConstSet[StyleConst.FormButtonOffsetY], 0, 0);

		return true;
	}

	internal override void ApplyStyleRecursive(XStyleSet styleSet)
	{
		// Old images are released before new styles are assigned.
		this.ResetButtonImages();
		RibbonThemeStyle ribbonStyle = styleSet.RibbonStyle;

		Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]);
		Style = styleSet[XFormAreaStyles.WindowButtonArea];

		// Height is the offset plus the button height: width 46, offset 2 and height 30 give a
		// logical 46×32 before DPI scaling.
		Size buttonSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(new Size(ribbonStyle.ConstSet[StyleConst.FormButtonWidth],
			ribbonStyle.ConstSet[StyleConst.FormButtonOffsetY] + ribbonStyle.ConstSet[StyleConst.FormButtonHeight]));

		ButtonElement btn = this.HelpButton;
		// A hidden button only loses visibility; its size, style and enabled state keep their
		// previous values.
		if (_help == false)
		{
			btn.Visible = false;
		}
		else
		{
			btn.Size = buttonSize;
			btn.Style = styleSet[XFormAreaStyles.WindowButton];
			btn.Visible = true;
		}

		btn = MinimizeButton; // minimize button
		if (_minimize == false)
		{
			btn.Visible = false;
		}
		else
		{
			btn.Enabled = _minimizable;
			btn.Size = buttonSize;
			btn.Style = styleSet[XFormAreaStyles.WindowButton];
			btn.Visible = true;
			if (!this._isMinimized)
			{
				btn.ToolTipText = Strings.WindowButtons.Minimize;
			}
			else
			{
				btn.ToolTipText = Strings.WindowButtons.RestoreUp;
			}
		}

		btn = this.MaximizeButton;
		if (_maximize == false)
		{
			btn.Visible = false;
		}
		else
		{
			btn.Enabled = _maximizable;
			btn.Size = buttonSize;
			btn.Style = styleSet[XFormAreaStyles.WindowButton];
			btn.Visible = true;
			if (!_isRestored)
			{
				btn.ToolTipText = Strings.WindowButtons.Maximize;
			}
			else
			{
				btn.ToolTipText = Strings.WindowButtons.RestoreDown;
			}
		}

		btn = CloseButton;
		if (_close == false)
		{
			btn.Visible = false;
		}
		else
		{
			btn.Enabled = _closable;
			btn.Size = buttonSize;
			btn.Style = styleSet[XFormAreaStyles.WindowButton];
			btn.Visible = true;
		}
	}

	private void ResetButtonImages()
	{
		// Each block disposes the normal, hot and pressed images and the button's renderer, then
		// clears all three references.
		if (_isImageDirty0)
		{
			_isImageDirty0 = false;
			Style style = HelpButton.Style;
			style.BackImage.Dispose();
			style.Hot.BackImage.Dispose();
			style.Pressed.BackImage.Dispose();
			((IDisposable)HelpButton)?.Dispose();
			style.BackImage = style.Hot.BackImage = style.Pressed.BackImage = null;
		}
		if (_isImageDirty1)
		{
			_isImageDirty1 = false;
			Style style = MinimizeButton.Style;
			style.BackImage.Dispose();
			style.Hot.BackImage.Dispose();
			style.Pressed.BackImage.Dispose();
			((IDisposable)MinimizeButton)?.Dispose();
			style.BackImage = style.Hot.BackImage = style.Pressed.BackImage = null;
		}
		if (_isImageDirty2)
		{
			_isImageDirty2 = false;
			Style style = MaximizeButton.Style;
			style.BackImage.Dispose();
			style.Hot.BackImage.Dispose();
			style.Pressed.BackImage.Dispose();
			((IDisposable)MaximizeButton)?.Dispose();
			style.BackImage = style.Hot.BackImage = style.Pressed.BackImage = null;
		}
		if (_isImageDirty3)
		{
			_isImageDirty3 = false;
			Style style = CloseButton.Style;
			style.BackImage.Dispose();
			style.Hot.BackImage.Dispose();
			style.Pressed.BackImage.Dispose();
			((IDisposable)CloseButton)?.Dispose();
			style.BackImage = style.Hot.BackImage = style.Pressed.BackImage = null;
		}
	}

	/// <summary>
	/// Both are recomputed on each read by searching the parent chain.
	/// </summary>
	private bool _isInsideAppMenu => this.GetParentOfType(typeof(AppMenuDropDownPane)) != null;

	private bool _isInsideBackstage => this.GetParentOfType(typeof(RibbonBackstagePane)) != null;

	#region Event   

	/// <summary>
	/// Each click handler works the same way: when a window host exists, it releases mouse capture
	/// and clears pressed and hot so the button doesn't stay lit, then calls one host method.
	/// </summary>
	private void _helpButton_Click(object sender, EventArgs e)
	{
		IProductLicensing bg = ((RibbonControl2)this.RibbonItem.RibbonControl).WindowHost;
		if (bg != null)
		{
			Win32.ReleaseCapture();
			HelpButton.IsPressed = false;
			HelpButton.IsHot = false;
			bg.BeginUpdate2();
		}
	}

	private void _minimizeButton_Click(object sender, EventArgs e)
	{
		IProductLicensing bg = ((RibbonControl2)this.RibbonItem.RibbonControl).WindowHost;
		if (bg != null)
		{
			Win32.ReleaseCapture();
			MinimizeButton.IsPressed = false;
			MinimizeButton.IsHot = false;
			bg.EndUpdate2();
		}
	}

	private void _maximizeButton_Click(object sender, EventArgs e)
	{
		IProductLicensing bg = ((RibbonControl2)this.RibbonItem.RibbonControl).WindowHost;
		if (bg != null)
		{
			Win32.ReleaseCapture();
			MaximizeButton.IsPressed = false;
			MaximizeButton.IsHot = false;
			bg.Invalidate2();
		}
	}

	/// <summary>
	/// Close calls RefreshLayout; help, minimize and maximize call BeginUpdate2, EndUpdate2 and
	/// Invalidate2.
	/// </summary>
	private void _closeButton_Click(object sender, EventArgs e)
	{
		IProductLicensing bg = ((RibbonControl2)this.RibbonItem.RibbonControl).WindowHost;
		if (bg != null)
		{
			Win32.ReleaseCapture();
			CloseButton.IsPressed = false;
			CloseButton.IsHot = false;
			bg.RefreshLayout();
		}
	}

	#endregion
}
