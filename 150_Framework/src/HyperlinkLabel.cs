/*
 * Draws a caption label's text as a hyperlink and raises LinkClicked on a single mouse click or
 * the Return key. Mouse handlers keep a LinkState flag set. OnMouseMove sets Hover while the
 * pointer is inside LinkBounds. OnMouseDown adds Active and captures the mouse. OnMouseUp clears
 * Active, releases capture and raises the event. OnPaint picks the colour and asks LinkDefaults
 * for a font underlined to suit the behaviour and hover state. Colours left unset fall back to
 * per-user registry values, which are read once and cached in static fields, or to fixed colours
 * when those values are missing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

internal class HyperlinkLabel : CaptionLabel {
	
	/// <summary>
	/// Key object for the handler entry in the base's Events list; add, remove and raise must all
	/// use this same instance to find the entry.
	/// </summary>
	private static readonly object LinkClickedEvent = new object();

	private LinkBehavior growLinkBehavior;
	/// <summary>
	/// Bit flags Hover, Active and Visited, combined with | and tested by masking, so several can
	/// be set at once.
	/// </summary>
	private LinkState linkState;

	/// <summary>
	/// Color.Empty here means "not set": each colour getter then returns the matching default, so
	/// assigning Color.Empty restores the default.
	/// </summary>
	private Color linkColor;
	private Color activeLinkColor;
	private Color visitedLinkColor;
	private Color disabledLinkColor;

	private object linkData;

	public event LinkClickedEventHandler LinkClicked {
		add {
			((AttachedProps)this).Events.AddHandler(LinkClickedEvent, value);
		}
		remove {
			((AttachedProps)this).Events.RemoveHandler(LinkClickedEvent, value);
		}
	}
	
	public HyperlinkLabel() : base() {
		linkColor = Color.Empty;
		activeLinkColor = Color.Empty;
		visitedLinkColor = Color.Empty;
		disabledLinkColor = Color.Empty;
		
		// Double buffering and ResizeRedraw make each Refresh and each resize repaint the whole
		// link without flicker.
		SetFlags(GrapeCity.Framework.Views.Controls.ControlStyles.DoubleBuffer | GrapeCity.Framework.Views.Controls.ControlStyles.ResizeRedraw | GrapeCity.Framework.Views.Controls.ControlStyles.StandardClick, true);		
	}

	[
	System.ComponentModel.DefaultValue(null), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)
	]
	public object LinkData {
		get {
			return linkData;
		}
		set {
			linkData = value;
		}
	}
	
	[
	System.ComponentModel.DefaultValue(LinkBehavior.SystemDefault)
	]
	public LinkBehavior UnderlineBehavior {
		get {
			return growLinkBehavior;
		}
		set {
			// The enum is checked as an integer range, so a cast value outside
			// SystemDefault..NeverUnderline throws before any state changes.
			if (!RangeValidator.IsInRange((int)value, (int) LinkBehavior.SystemDefault, (int) LinkBehavior.NeverUnderline)) {
				throw new InvalidEnumArgumentException("LinkBehavior", (int)value, typeof(LinkBehavior));
			}
			
			if (value != growLinkBehavior) {
				growLinkBehavior = value;
				Refresh();
			}
		}
	}
	
	public Color ActiveColor {
		get {
			if (activeLinkColor.IsEmpty)
				return ActiveLinkColorDefault;
			return activeLinkColor;
		}
		set {
			// Equals guards the repaint, so assigning the current colour does nothing.
			if (!activeLinkColor.Equals(value)) {
				activeLinkColor = value;
				Refresh();
			}
		}
	}
	
	public Color DisabledColor {
		get {
			if (disabledLinkColor.IsEmpty)
				return DisabledLinkColorDefault;
			return disabledLinkColor;
		}
		set {
			if (!disabledLinkColor.Equals(value)) {
				disabledLinkColor = value;
				Refresh();
			}
		}
	}
	
	public Color LinkColor {
		get {
			if (linkColor.IsEmpty)
				return LinkColorDefault;
			return linkColor;
		}
		set {
			if (!linkColor.Equals(value)) {
				linkColor = value;
				Refresh();
			}
		}
	}
	
	public Color VisitedColor {
		get {
			if (visitedLinkColor.IsEmpty)
				return VisitedLinkColorDefault;
			return visitedLinkColor;
		}
		set {
			if (!visitedLinkColor.Equals(value)) {
				visitedLinkColor = value;
				Refresh();
			}
		}
	}

	[
	DefaultValue(false)
	]
	public Boolean Visited {
		get {
			return((linkState & LinkState.Visited) == LinkState.Visited);
		}
		set {
			// The old value is read first so a repaint happens only when the Visited bit really
			// flips.
			Boolean oldValue = Visited;
			if (value)
				linkState = linkState | LinkState.Visited;
			else
				linkState = linkState & ~LinkState.Visited;

			if (oldValue != Visited)
				Refresh();
		}
	}

	protected LinkState StateFlags {
		get { 
			return linkState;
		}
		set {
			linkState = value;
		}
	}

	/// <summary>
	/// Hit-test area for OnMouseMove. It measures the text with the bold/italic/hotkey settings
	/// used when painting, offsets it by the padding and aligns it in the client area by TextAlign.
	/// </summary>
	protected virtual Rectangle LinkBounds {
		get {
			TextStyle textStyle = TextStyle.Default;
			textStyle.Italic = base.TextItalic;
			textStyle.HotkeyPrefix = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
			textStyle.Visible = true;
			textStyle.Bold = true;
			
			Rectangle textRect = new Rectangle(Point.Empty, TextRenderer2.MeasureText(this.Text, this.Font, this.Size, textStyle));

			textRect.Offset(ContentPadding.Left, ContentPadding.Top);
			textRect = RectangleHelper.Align(ClientRectangle, textRect, TextAlign); 
			return textRect;
		}
	}

	protected override void OnPaint(PaintContextEventArgs e) {
		base.OnPaint(e);
		// Text is laid out inside the client area minus ContentPadding; a rectangle too small to
		// draw skips all link painting.
		Rectangle rect = RectangleHelper.Deflate(ClientRectangle, ContentPadding);
		
		// quick check to see if we can do nothing
		if (BackgroundRenderer.IsDrawable(rect)) {

			Color foreColor = System.Drawing.Color.Empty;
			
			// Priority order: disabled beats active, active beats visited. For example, a visited
			// link being pressed paints in ActiveColor, and a disabled visited link paints in
			// DisabledColor.
			if (!IsEnabled) {
				foreColor = DisabledColor;
			}
			else if ((linkState & LinkState.Active) == LinkState.Active) {
				foreColor = ActiveColor;
			}
			else if ((linkState & LinkState.Visited) == LinkState.Visited) {
				foreColor = VisitedColor;
			}
			else {
				foreColor = LinkColor;
			}
			
			// GetLinkFont builds a new Font on every call, so the using block disposes each one
			// after the paint.
			using(var linkFont = LinkDefaults.GetLinkFont(Font, UnderlineBehavior, linkState)) {
				TextStyle textStyle = TextStyle.Default;
				textStyle.Italic = base.TextItalic;
				textStyle.HotkeyPrefix = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
				textStyle.Visible = true;
				textStyle.Bold = true;
				textStyle.Effect = base.TextEffect;
				textStyle.Format = base.TextFormat;
				TextRenderer2.DrawString(e.Context.Graphics, Text, linkFont, rect, TextAlign, textStyle, foreColor);
			}
		}
	}

	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		
		// Keyboard activation passes no button, so the event's Button is MouseButtons.None.
		if (e.KeyCode == Keys.Return && IsEnabled) {
			OnLinkClicked(new LinkClickEventArgs(linkData));
		}
	}

	protected override void OnMouseDown(MouseEventArgs e) {
		base.OnMouseDown(e);

		// A press starts a click only when it is a single click over the text (Hover set).
		// Capturing the mouse makes the matching OnMouseUp arrive here even if the pointer is
		// released elsewhere.
		if (IsEnabled && e.Clicks == 1 && (linkState & LinkState.Hover) == LinkState.Hover) {
			linkState |= LinkState.Active;
			if (!IsKeyboardFocused)
				Focus();
			Refresh(true);
			IsMouseCaptured = true;
		}
	}

	protected override void OnMouseLeave(EventArgs e) {
		base.OnMouseLeave(e);
		
		// Nothing to undo when neither Hover nor Active is set, so the repaint is skipped.
		if (((linkState & LinkState.Hover) != LinkState.Hover) && ((linkState & LinkState.Active) != LinkState.Active)) {
			return;
		}
		
		// Clearing Active here means a press followed by leaving the control never raises
		// LinkClicked on release.
		linkState = linkState & ~(LinkState.Hover | LinkState.Active);
		Refresh();
		
		SetCursor(null);
	}

	protected override void OnMouseUp(MouseEventArgs e) {
		base.OnMouseUp(e);
		// LinkClicked is raised only when an earlier OnMouseDown set Active. Active is cleared and
		// capture released before the handlers run.
		if (IsEnabled && e.Clicks == 1 && (linkState & LinkState.Active) == LinkState.Active) {
			linkState = linkState & ~LinkState.Active;
			Refresh(true);
			IsMouseCaptured = false;
			OnLinkClicked(new LinkClickEventArgs(linkData, e.Button));
		}
	}

	protected override void OnMouseMove(MouseEventArgs e) {
		base.OnMouseMove(e);
		
		if (IsEnabled) {
			// Each move while enabled updates Hover and the cursor, then repaints so the underline
			// can follow the hover state.
			if (LinkBounds.Contains(e.Location)) {
				linkState |= LinkState.Hover;
				SetCursor(Cursors.Hand);
			}
			else {
				linkState = linkState & ~LinkState.Hover;				
				SetCursor(null);
			}
			
			Refresh();
		}
	}

	/// <summary>
	/// Raise the LinkClicked event. Override this method to change the behavior when a link is
	/// clicked.
	/// </summary>
	protected virtual void OnLinkClicked(LinkClickEventArgs e) {
		// When no handler is attached the lookup yields null, the pattern fails and nothing is
		// raised.
		if (((AttachedProps)this).Events[LinkClickedEvent] is LinkClickedEventHandler handler) {
			handler(this, e);
		}
	}

	private Color ActiveLinkColorDefault {
		get {
			return LinkDefaults.DefaultHoverColor;
		}
	}
	
	private Color DisabledLinkColorDefault {
		get {
			// The first read darkens this instance's BackColor and stores the result in a static
			// field shared by every instance; later reads return that stored colour.
			if (controlForeColorDark.IsEmpty)
				controlForeColorDark = ControlPaint.Dark(BackColor);
			return controlForeColorDark;
		}
	}

	private Color LinkColorDefault {
		get {
			return LinkDefaults.DefaultLinkColor;
		}
	}

	private Color VisitedLinkColorDefault {
		get {
			return LinkDefaults.DefaultVisitedColor;
		}
	}
	
	/// <summary>
	/// Passing null restores the control's own Cursor on the container's mouse instead of the hand.
	/// </summary>
	private void SetCursor(Cursor cursor) {
		if (cursor != null) {
		    Container.Mouse.Cursor = cursor;
		}
		else {
			Container.Mouse.Cursor = Cursor;
		}
	}

	private static Color controlForeColorDark = Color.Empty;

	/// <summary>
	/// reads the system link colors and underline behavior
	/// </summary>
	internal static class LinkDefaults
	{
		/// <summary>
		/// Registry value names read by GetColor under settingsKey.
		/// </summary>
		private const string ANCHOR_COLOR = "Anchor Color";
		private const string ANCHOR_COLOR_HOVER = "Anchor Color Hover";
		private const string ANCHOR_COLOR_VISITED = "Anchor Color Visited";

		private const string infoKey = @"Software\Microsoft\Internet Explorer\Main";
		private const string settingsKey = @"Software\Microsoft\Internet Explorer\Settings";
		
		/// <summary>
		/// returns the font modified for the given link behavior and state
		/// </summary>
		/// <param name="font">Font</param>
		/// <param name="linkBehavior">LinkBehavior</param>
		/// <param name="state">LinkState</param>
		/// <returns>Font</returns>
		public static Font GetLinkFont(Font font, LinkBehavior linkBehavior, LinkState state) {
		
 			// sysDefAnchor decides the underline when the pointer is not over the link, and
 			// sysDefHover when it is.
 			Boolean sysDefAnchor = true;
			Boolean sysDefHover = true;

			// SystemDefault is resolved from the registry first, so the switch below only sees the
			// three concrete behaviours.
			if (linkBehavior == LinkBehavior.SystemDefault) {
				linkBehavior = GetUnderlineBehavior();
			}
			switch (linkBehavior) {
				case LinkBehavior.AlwaysUnderline:
					sysDefAnchor = true;
					sysDefHover = true;
					break;
				case LinkBehavior.HoverUnderline:
					sysDefAnchor = false;
					sysDefHover = true;
					break;
				case LinkBehavior.NeverUnderline:
					sysDefAnchor = false;
					sysDefHover = false;
					break;
			}

			// Starting from the font's own style keeps bold and italic; only the Underline bit is
			// added or removed. With HoverUnderline, a hovered link gains an underline and an idle
			// one loses it.
			FontStyle style = font.Style;
			if ((state & LinkState.Hover) == LinkState.Hover) {

				if (sysDefHover) {
					style |= FontStyle.Underline;
				} else {
					style &= ~FontStyle.Underline;
				}
			}
			else {
				if (sysDefAnchor) {
					style |= FontStyle.Underline;
				} else {
					style &= ~FontStyle.Underline;
				}

			}
			return new Font(font, style);
		}

		private static Color GetColor(String colorkey)
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(settingsKey);
			if (key != null) {
				String colorrgb = (String) key.GetValue(colorkey);
				if (colorrgb != null) {
					// The value is read as comma-separated red, green, blue. Missing or unparsable
					// parts stay 0 and extra parts are ignored, so "10,20" gives (10,20,0).
					String[] rgb = colorrgb.Split(new char[]{','});
					int[] colors = new int[3];
					for (int i = 0; i < Math.Min(colors.Length, rgb.Length); i++)
						Int32.TryParse(rgb[i], out colors[i]);
					return Color.FromArgb(colors[0], colors[1], colors[2]);
				}
			}

			// Used when the key or value is absent: blue for the normal link, purple for visited,
			// and red for hover or any other name.
			if (string.Equals(colorkey, ANCHOR_COLOR, StringComparison.OrdinalIgnoreCase))
				return Color.Blue;
			else if (string.Equals(colorkey, ANCHOR_COLOR_VISITED, StringComparison.OrdinalIgnoreCase))
				return Color.Purple;
			else if (string.Equals(colorkey, ANCHOR_COLOR_HOVER, StringComparison.OrdinalIgnoreCase))
				return Color.Red;
			else
				return Color.Red;
		}

		public static LinkBehavior GetUnderlineBehavior()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(infoKey);
			LinkBehavior linkBehavior = LinkBehavior.AlwaysUnderline;
			
			if (key != null) {
				String anchorUnderline = (String) key.GetValue("Anchor Underline");
				
				if (anchorUnderline != null) {
					// Case-insensitive invariant compare: "no" gives NeverUnderline, "hover" gives
					// HoverUnderline, and any other text, a missing value or a missing key gives
					// AlwaysUnderline.
					if (string.Compare(anchorUnderline, "no", true, CultureInfo.InvariantCulture) == 0)
						linkBehavior = LinkBehavior.NeverUnderline;
					else if (string.Compare(anchorUnderline, "hover", true, CultureInfo.InvariantCulture) == 0)
						linkBehavior = LinkBehavior.HoverUnderline;
					else
						linkBehavior = LinkBehavior.AlwaysUnderline;
				}
				else
					linkBehavior = LinkBehavior.AlwaysUnderline;
			}
			else
				linkBehavior = LinkBehavior.AlwaysUnderline;
			
			return linkBehavior;
		}
		
		public static Color DefaultHoverColor {
			get {
				// Empty marks "not yet read", so the registry is consulted once per process. Later
				// changes to the setting are not picked up.
				if (hoverColor.IsEmpty) {
					hoverColor = GetColor(ANCHOR_COLOR_HOVER);
				}
				return hoverColor;
			}
		}

		public static Color DefaultLinkColor {
			get {
				if (linkColor.IsEmpty) {
					linkColor = GetColor(ANCHOR_COLOR);
				}
				return linkColor;
			}
		}

		public static Color DefaultVisitedColor {
			get {
				if (visitedColor.IsEmpty) {
					visitedColor = GetColor(ANCHOR_COLOR_VISITED);
				}
				return visitedColor;
			}
		}

		private static Color hoverColor = Color.Empty;
		private static Color linkColor = Color.Empty;
		private static Color visitedColor = Color.Empty;

	}
}
