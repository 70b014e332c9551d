/*
 * Draws the label text as a hyperlink and raises LinkClicked when it is activated by a single
 * click or by Enter. The _linkState flags drive the behavior: OnMouseMove sets Hover while the
 * pointer is inside LinkBounds, and OnMouseDown on a hovered link adds Active and captures the
 * mouse. OnMouseUp then clears Active, releases capture and raises the event, while OnMouseLeave
 * clears both flags. OnPaintControl picks the color from these flags and asks IeLinkSettings for a
 * font underlined according to LinkBehavior. Colors left empty fall back to values that
 * IeLinkSettings reads once from the current user's registry and caches in static fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using LinkClickedHandler = GrapeCity.Framework.Views.Controls.LinkClickedHandler;

internal class LinkLabel : TextLabel
{
    /// <summary>
    /// Defaults to SystemDefault, which CreateLinkFonts resolves from the registry on every paint.
    /// </summary>
    private LinkBehavior _linkBehavior;
    /// <summary>
    /// Bit flags: Hover, Active and Visited are set, cleared and tested independently of each
    /// other.
    /// </summary>
    private LinkState _linkState;
    private object _linkData;
    /// <summary>
    /// Static cache for the disabled color, shared by every LinkLabel: DefaultInactiveLinkColor
    /// computes it from the BackColor of the first instance that asks and never recomputes it, even
    /// if BackColor changes.
    /// </summary>
    private static Color	mInactiveColor = Color.Empty;
    /// <summary>
    /// Key under which LinkClicked handlers are stored in this control's Events list.
    /// </summary>
    private static readonly object EventLinkClicked = new object();
    
    /// <summary>
    /// Color.Empty in these fields means use the default from IeLinkSettings, or
    /// DefaultInactiveLinkColor for the disabled color; any other value overrides it.
    /// </summary>
    private Color _activeLinkColor = Color.Empty;
	private Color _linkColor = Color.Empty;
	private Color _disabledLinkColor = Color.Empty;
	private Color _visitedLinkColor = Color.Empty;

    /// <summary>
    /// 单击链接时发生
    /// </summary>
    public event LinkClickedHandler LinkClicked
    {
        add
        {
            Events.AddHandler(EventLinkClicked, value);
        }
        remove
        {
            Events.RemoveHandler(EventLinkClicked, value);
        }
    }

    public LinkLabel()
	{
		SetStyle( ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw 
			    |ControlStyles.StandardClick, true );
	}
    #region 公共属性

    [DefaultValue(null), EditorBrowsable(EditorBrowsableState.Advanced)]
    public object LinkData
    {
        get
        {
            return _linkData;
        }
        set
        {
            _linkData = value;
        }
    }

    [DefaultValue(LinkBehavior.SystemDefault)]
    public LinkBehavior LinkBehavior
    {
        get
        {
            return _linkBehavior;
        }
        set
        {
            // Undefined enum values throw InvalidEnumArgumentException before anything is stored.
            if (!Enum.IsDefined(typeof(LinkBehavior), value))
            {
                throw new InvalidEnumArgumentException("LinkBehavior", (int)value, typeof(LinkBehavior));
            }
            if (value != this._linkBehavior)
            {
                this._linkBehavior = value;
                this.Refresh();
            }
        }
    }

    public Color ActiveLinkColor
	{
		get
		{
			// The fallback is read on every get, so an unset color keeps following the cached
			// system value.
			if( _activeLinkColor.IsEmpty )
				return IeLinkSettings.IEActiveLinkColor;
			else
				return _activeLinkColor;
		}
		set
		{
			if (_activeLinkColor != value)
			{
				_activeLinkColor = value;

				Refresh();
			}
		}
	}

    public Color DisabledLinkColor
	{
		get
		{
			if( _disabledLinkColor.IsEmpty )
				return DefaultInactiveLinkColor;
			else
				return _disabledLinkColor;
		}
		set
		{
			if (_disabledLinkColor != value)
			{
				_disabledLinkColor = value;

				Refresh();
			}
		}
	}

    public Color LinkColor
	{
		get
		{
			if( _linkColor.IsEmpty )
				return IeLinkSettings.IELinkColor;
			else
				return _linkColor;
		}
		set
		{
			if (_linkColor != value)
			{
				_linkColor = value;

				Refresh();
			}
		}
	}

    public Color VisitedLinkColor
	{
		get
		{
			if( _visitedLinkColor.IsEmpty )
				return IeLinkSettings.IEVisitedLinkColor;
			else
				return _visitedLinkColor;
		}
		set
		{
			if (_visitedLinkColor != value)
			{
				_visitedLinkColor = value;

				Refresh();
			}
		}
	}

    [DefaultValue(false)]
    public bool LinkVisited
    {
        get
        {
            return((this._linkState & LinkState.Visited) == LinkState.Visited);
        }
        set
        {
            // Compares the flag before and after so a repaint happens only when the visited bit
            // flips; the other state bits are preserved.
            bool linkVisited = this.LinkVisited;
            if (value)
            {
                this._linkState |= LinkState.Visited;
            }
            else
            {
                this._linkState &= ~LinkState.Visited;
            }
            if (linkVisited != this.LinkVisited)
            {
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// Gives subclasses raw access to the flags without a repaint, so a caller that changes them
    /// has to refresh the control itself.
    /// </summary>
    protected LinkState LinkState
    {
        get
        {
            return this._linkState;
        }
        set
        {
            this._linkState = value;
        }
    }

    /// <summary>
    /// Hit area for hover detection: the text is measured within the control's Size using the
    /// wrapping and mnemonic options that painting also uses, then placed in the client area by
    /// TextAlignment.
    /// </summary>
    protected virtual Rectangle LinkBounds
    {
        get
        {
            TextRenderOptions format = TextRenderOptions.Default;
            format.AutoEllipsis = this.AutoEllipsis;
            format.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            format.Multiline = true;
            format.WordWrap = true;

            Rectangle textRect = new Rectangle(Point.Empty,
                TextPainter.Measure(this.Text, this.Font, this.Size, format));

            textRect.Offset(Padding.Left, Padding.Top);
            textRect = AlignmentHelper.Align(this.ClientRectangle, textRect, TextAlignment);
            return textRect;
        }
    }
    #endregion

    #region 绘制与度量

    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
        // Runs after base.OnPaintControl and draws the link text within the client area minus
        // Padding.
        base.OnPaintControl(e);
        Rectangle bounds = AlignmentHelper.DeflateRectangle(ClientRectangle, Padding);
        if (BoundsHelper.IsValidBounds(bounds))
        {
            Color linkColor = Color.Empty;
            // Color priority is disabled, then Active, then Visited, then normal, so a pressed
            // visited link shows the active color.
            if (!Enabled)
            {
                linkColor = DisabledLinkColor;
            }
            else if ((this._linkState & LinkState.Active) == LinkState.Active)
            {
                linkColor = this.ActiveLinkColor;
            }
            else if ((this._linkState & LinkState.Visited) == LinkState.Visited)
            {
                linkColor = this.VisitedLinkColor;
            }
            else
            {
                linkColor = this.LinkColor;
            }

            // The font is built per paint from the current link state and disposed by the using
            // block once the text is drawn.
            using(Font font = IeLinkSettings.CreateLinkFonts(this.Font, this.LinkBehavior, this._linkState))
            {                    
                TextRenderOptions format = TextRenderOptions.Default;
                format.AutoEllipsis = this.AutoEllipsis;
                format.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                format.Multiline = true;
                format.WordWrap = true;
                format.Effect = TextEffect;
                format.TextArt = TextArt;

                TextPainter.Draw(e.Context.GdiplusGraphics, Text, font, bounds, TextAlignment, format, linkColor);
            }
        }
    }
    #endregion

    #region 交互
    /// <summary>
    /// 处理KeyDown事件
    /// </summary>
    /// <param name="e">KeyEventArgs 数据</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Enter activates the link like a click; the event carries MouseButtons.None through the
        // one-argument constructor.
        if ((e.KeyCode == Keys.Enter) && Enabled)
        {
			OnLinkClicked( new LinkLabelEventArgs( LinkData ) );
        }
    }

    /// <summary>
    /// 处理MouseDown事件
    /// </summary>
    /// <param name="e">MouseEventArgs 数据</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Only a single press on a hovered link arms it: Active is set, focus is taken, and
        // capture keeps the mouse-up coming to this control.
        if (Enabled && e.Clicks == 1 && (this._linkState & LinkState.Hover) == LinkState.Hover)
        {
            this._linkState |= LinkState.Active;
            if (!this.Focused)
            {
                this.Focus();
            }
            this.Refresh(true);
            base.Capture = true;
        }
    }

    /// <summary>
    /// 处理MouseLeave事件
    /// </summary>
    /// <param name="e">EventArgs 数据</param>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // If neither Hover nor Active is set there is nothing to undo, so no repaint happens.
        if (((this._linkState & LinkState.Hover) != LinkState.Hover) && ((this._linkState & LinkState.Active) != LinkState.Active))
        {
            return;
        }
        // Clearing Active here means a later mouse-up no longer raises LinkClicked.
        this._linkState &= ~(LinkState.Hover | LinkState.Active);
        this.Refresh();
        this.SetToolCursor(null);
    }

    /// <summary>
    /// 处理MouseUp事件
    /// </summary>
    /// <param name="e">MouseEventArgs 数据</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // Fires only while Active is still set, meaning the press started on the hovered link and
        // was not cancelled by leaving; the release position itself is not checked.
        if ( Enabled && e.Clicks == 1 && (this._linkState & LinkState.Active) == LinkState.Active)
        {
            this._linkState &= ~LinkState.Active;
            this.Refresh(true);
            base.Capture = false;
			OnLinkClicked( new LinkLabelEventArgs( 
                this.LinkData, e.Button ) );
        }
    }

    /// <summary>
    /// 处理MouseMove事件
    /// </summary>
    /// <param name="e">MouseEventArgs 数据</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (Enabled)
        {
            // Hover follows the measured text rectangle rather than the whole control, and the
            // hand cursor appears only there.
            if (LinkBounds.Contains(e.Location))
            {
                this._linkState |= LinkState.Hover;
                this.SetToolCursor(Cursors.Hand);
            }
            else
            {
                this._linkState &= ~LinkState.Hover;
                this.SetToolCursor(null);
            }
            // Repaints on every move, including moves that do not change the state.
            this.Refresh();
        }
    }

    /// <summary>
    /// Looks up the handler in Events and invokes it; if nobody has subscribed, nothing happens.
    /// </summary>
    protected virtual void OnLinkClicked( 
        LinkLabelEventArgs e )
    {
		LinkClickedHandler handler = 
            (LinkClickedHandler)Events[EventLinkClicked];
		if (handler != null)
			handler(this, e);
    }       
    #endregion

    #region 私有方法
    private Color DefaultInactiveLinkColor
	{
		get 
		{
			if( mInactiveColor.IsEmpty )
				mInactiveColor = System.Windows.Forms.ControlPaint.Dark( this.BackColor );
			return mInactiveColor;
		}
	} 


    /// <summary>
    /// The cursor is set on the hosting Container's mouse object; null restores this control's own
    /// Cursor.
    /// </summary>
    private void SetToolCursor( Cursor cursor )
	{
		if( cursor != null ) 
			Container.Mouse.Cursor = cursor;
		else
			Container.Mouse.Cursor = Cursor;
	}
    #endregion

    /// <summary>
    /// 从 Internet Explorer 的注册表设置读取链接的颜色和下划线方式
    /// </summary>
    internal static class IeLinkSettings
    {
        private const string AnchorColorName = "Anchor Color";
        private const string AnchorColorHoverName = "Anchor Color Hover";
        private const string AnchorColorVisitedName = "Anchor Color Visited";
        private const string MainKeyPath = "Software\\Microsoft\\Internet Explorer\\Main";
        private const string SettingsKeyPath = "Software\\Microsoft\\Internet Explorer\\Settings";

        /// <summary>
        /// Lazy caches: Color.Empty means not read yet, so each color is fetched from the registry
        /// at most once per process and later registry changes go unseen.
        /// </summary>
        private static Color _activeLinkColor = Color.Empty;
        private static Color _linkColor = Color.Empty;
        private static Color _visitedLinkColor = Color.Empty;

        /// <summary>
        /// 按链接行为和状态创建链接字体
        /// </summary>
        public static Font CreateLinkFonts(Font font, LinkBehavior behavior, LinkState state)
        {
            // These defaults give AlwaysUnderline if the switch matches no case.
            bool underline = true;
            bool underlineOnHover = true;
            if (behavior == LinkBehavior.SystemDefault)
            {
                behavior = GetIELinkBehavior();
            }
            switch (behavior)
            {
                case LinkBehavior.AlwaysUnderline:
                    underline = true;
                    underlineOnHover = true;
                    break;
                case LinkBehavior.HoverUnderline:
                    underline = false;
                    underlineOnHover = true;
                    break;
                case LinkBehavior.NeverUnderline:
                    underline = false;
                    underlineOnHover = false;
                    break;
            }

            // Only the Underline bit changes and the other style bits of the source font are kept:
            // HoverUnderline in a non-hovered state removes underline even from an underlined
            // font.
            FontStyle style = font.Style;
            if ((state & LinkState.Hover) == LinkState.Hover)
            {
                if (underlineOnHover)
                {
                    style |= FontStyle.Underline;
                }
                else
                {
                    style &= ~FontStyle.Underline;
                }
            }
            else if (underline)
            {
                style |= FontStyle.Underline;
            }
            else
            {
                style &= ~FontStyle.Underline;
            }
            // The caller owns the new Font; OnPaintControl disposes it after drawing.
            return new Font(font, style);
        }

        private static Color GetColor(string name)
        {
            // Values are comma-separated components such as "0,0,255": up to three parts are
            // parsed, and missing or unparsable parts stay 0, so "255" gives (255,0,0).
            RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKeyPath);
            if (key != null)
            {
                string value = (string)key.GetValue(name);
                if (value != null)
                {
                    string[] parts = value.Split(new char[] { ',' });
                    int[] rgb = new int[3];
                    for (int i = 0; i < Math.Min(rgb.Length, parts.Length); i++)
                    {
                        int.TryParse(parts[i], out rgb[i]);
                    }
                    return Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                }
            }

            // Without a key or value, fixed colors apply: Blue for the normal name, Purple for
            // visited, and Red for hover and for any other name.
            if (string.Equals(name, AnchorColorName, StringComparison.OrdinalIgnoreCase))
            {
                return Color.Blue;
            }
            if (string.Equals(name, AnchorColorVisitedName, StringComparison.OrdinalIgnoreCase))
            {
                return Color.Purple;
            }
            if (string.Equals(name, AnchorColorHoverName, StringComparison.OrdinalIgnoreCase))
            {
                return Color.Red;
            }
            return Color.Red;
        }

        /// <summary>
        /// 获取 Internet Explorer 设置的链接下划线方式
        /// </summary>
        public static LinkBehavior GetIELinkBehavior()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(MainKeyPath);
            if (key != null)
            {
                string value = (string)key.GetValue("Anchor Underline");
                key.Close();
                // Matching is case-insensitive: "no" and "hover" select those behaviors, and any
                // other value, or a missing key or value, means AlwaysUnderline.
                if (value != null && string.Compare(value, "no", true, CultureInfo.InvariantCulture) == 0)
                {
                    return LinkBehavior.NeverUnderline;
                }
                if (value != null && string.Compare(value, "hover", true, CultureInfo.InvariantCulture) == 0)
                {
                    return LinkBehavior.HoverUnderline;
                }
                return LinkBehavior.AlwaysUnderline;
            }
            return LinkBehavior.AlwaysUnderline;
        }

        public static Color IEActiveLinkColor
        {
            get
            {
                if (_activeLinkColor.IsEmpty)
                {
                    // The active color is read from the hover registry value.
                    _activeLinkColor = GetColor(AnchorColorHoverName);
                }
                return _activeLinkColor;
            }
        }

        public static Color IELinkColor
        {
            get
            {
                if (_linkColor.IsEmpty)
                {
                    _linkColor = GetColor(AnchorColorName);
                }
                return _linkColor;
            }
        }

        public static Color IEVisitedLinkColor
        {
            get
            {
                if (_visitedLinkColor.IsEmpty)
                {
                    _visitedLinkColor = GetColor(AnchorColorVisitedName);
                }
                return _visitedLinkColor;
            }
        }
    }
}
