using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Windows;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>The behaviours an element control can switch on (the element counterpart of System.Windows.Forms.ControlStyles).</summary>
    [Flags]
    internal enum ControlStyles
    {
        UserPaint = 0x0002,
        Opaque = 0x0004,
        ResizeRedraw = 0x0010,
        FixedWidth = 0x0020,
        FixedHeight = 0x0040,
        StandardClick = 0x0100,
        Selectable = 0x0200,
        AllPaintingInWmPaint = 0x2000,
        DoubleBuffer = 0x10000,
        OptimizedDoubleBuffer = 0x20000,
        UseTextForAccessibility = 0x40000,
        EraseBackground = 0x80000,
        Transparent = 0x100000,
    }

    /// <summary>
    /// The base of the element controls (labels, editors, scroll bars, buttons, panels): an input
    /// element that behaves like a Windows control. Text, font, colours, cursor, enabled state and
    /// theme are environment values inherited from the parent unless set; it has padding, styles,
    /// a preferred size, paints its background and then its content, and raises Click from a
    /// mouse click. Written from its subclasses and callers.
    /// </summary>
    internal class ControlBase : ContextMenuContainer, IElementEnvironment, GrapeCity.Framework.Views.Layout.IArrangedElement
    {
        private static readonly object EventTextChanged = new object();
        private static readonly object EventFontChanged = new object();
        private static readonly object EventForeColorChanged = new object();
        private static readonly object EventBackColorChanged = new object();
        private static readonly object EventEnabledChanged = new object();
        private static readonly object EventClick = new object();
        private static readonly object EventDoubleClick = new object();
        private static readonly object EventPaddingChanged = new object();
        private static readonly object EventCursorChanged = new object();

        private readonly ElementEnvironment _environment = new ElementEnvironment();
        private ControlStyles _styles = ControlStyles.UserPaint | ControlStyles.StandardClick | ControlStyles.Selectable | ControlStyles.UseTextForAccessibility;
        private string _text = string.Empty;
        private Padding _padding;
        private bool _autoSize;
        private bool _tabStop = true;
        private Image _backgroundImage;
        private ImageLayout _backgroundImageLayout = ImageLayout.Tile;

        public ControlBase()
        {
            _padding = DefaultPadding;
        }

        protected virtual Padding DefaultPadding
        {
            get { return Padding.Empty; }
        }

        #region Styles

        protected void SetStyle(ControlStyles flag, bool value)
        {
            _styles = value ? _styles | flag : _styles & ~flag;
        }

        protected bool GetStyle(ControlStyles flag)
        {
            return (_styles & flag) == flag;
        }

        #endregion

        #region Environment (values inherited from the parent unless set)

        object IElementEnvironment.this[EnvironmentVariable variable]
        {
            get { return GetElementVariable(variable); }
            set { SetElementVariable(variable, value); }
        }

        void IElementEnvironment.Reset(EnvironmentVariable variable)
        {
            ResetElementVariable(variable);
        }

        protected virtual object GetElementVariable(EnvironmentVariable variable)
        {
            return _environment[variable];
        }

        protected virtual void SetElementVariable(EnvironmentVariable variable, object value)
        {
            _environment[variable] = value;
        }

        protected virtual void ResetElementVariable(EnvironmentVariable variable)
        {
            _environment.Reset(variable);
        }

        private T GetInherited<T>(EnvironmentVariable variable)
        {
            return new ParentValueLookup().Get<T>(this, variable);
        }

        /// <summary>Sets a value of the environment and reports whether what the control shows changed.</summary>
        private bool SetInherited<T>(EnvironmentVariable variable, T value)
        {
            T old = GetInherited<T>(variable);
            SetElementVariable(variable, value);
            return !Equals(old, GetInherited<T>(variable));
        }

        #endregion

        #region Appearance

        public virtual string Text
        {
            get { return _text; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_text != value)
                {
                    _text = value;
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        public virtual Font Font
        {
            get { return GetInherited<Font>(ElementEnvironment.StandardVariables.FontVariable) ?? System.Windows.Forms.Control.DefaultFont; }
            set
            {
                if (SetInherited(ElementEnvironment.StandardVariables.FontVariable, value))
                {
                    OnFontChanged(EventArgs.Empty);
                }
            }
        }

        public virtual Color ForeColor
        {
            get
            {
                Color color = GetInherited<Color>(ElementEnvironment.StandardVariables.ForeColorVariable);
                return color.IsEmpty ? SystemColors.ControlText : color;
            }
            set
            {
                if (SetInherited(ElementEnvironment.StandardVariables.ForeColorVariable, value))
                {
                    OnForeColorChanged(EventArgs.Empty);
                }
            }
        }

        public virtual Color BackColor
        {
            get
            {
                Color color = GetInherited<Color>(ElementEnvironment.StandardVariables.BackColorVariable);
                return color.IsEmpty ? SystemColors.Control : color;
            }
            set
            {
                if (SetInherited(ElementEnvironment.StandardVariables.BackColorVariable, value))
                {
                    OnBackColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>Enabled only while the control and all its parents (and its container) are.</summary>
        public virtual bool Enabled
        {
            get
            {
                object own = GetElementVariable(ElementEnvironment.StandardVariables.EnabledVariable);
                if (own is bool && !(bool)own)
                {
                    return false;
                }
                ControlBase parent = ViewElement.GetParent<ControlBase>(this);
                if (parent != null)
                {
                    return parent.Enabled;
                }
                System.Windows.Forms.Control host = Container as System.Windows.Forms.Control;
                return host == null || host.Enabled;
            }
            set
            {
                bool old = Enabled;
                SetElementVariable(ElementEnvironment.StandardVariables.EnabledVariable, value);
                if (old != Enabled)
                {
                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The cursor shown while the mouse is over this element; the hosting control shows it
        /// when this element is its hot element. Unset, the parent's cursor, else the default.
        /// </summary>
        public virtual Cursor Cursor
        {
            get { return GetInherited<Cursor>(ElementEnvironment.StandardVariables.CursorVariable) ?? Cursors.Default; }
            set
            {
                if (SetInherited(ElementEnvironment.StandardVariables.CursorVariable, value))
                {
                    OnCursorChanged(EventArgs.Empty);
                }
            }
        }

        public virtual RightToLeft RightToLeft
        {
            get
            {
                RightToLeft value = GetInherited<RightToLeft>(ElementEnvironment.StandardVariables.RightToLeftVariable);
                return value == RightToLeft.Inherit ? RightToLeft.No : value;
            }
            set { SetElementVariable(ElementEnvironment.StandardVariables.RightToLeftVariable, value); }
        }

        public virtual ContextMenuStrip ContextMenuStrip
        {
            get { return GetInherited<ContextMenuStrip>(ElementEnvironment.StandardVariables.ContextMenuStripVariable); }
            set { SetElementVariable(ElementEnvironment.StandardVariables.ContextMenuStripVariable, value); }
        }

        private ContextMenuStrip _systemContextMenuStrip;

        /// <summary>A menu of the control's own commands, built for a context-menu request when no ContextMenuStrip is set; none by default.</summary>
        protected virtual ContextMenuStrip CreateSystemContextMenuStrip
        {
            get { return null; }
        }

        /// <summary>The control's own menu (one instance, filled by the subclasses); shown when it has items and no other menu is set.</summary>
        protected virtual ContextMenuStrip SystemContextMenuStrip
        {
            get { return _systemContextMenuStrip ?? (_systemContextMenuStrip = new ContextMenuStrip()); }
        }

        public virtual FlatStyle FlatStyle
        {
            get { return GetInherited<FlatStyle>(ElementEnvironment.StandardVariables.FlatStyleVariable); }
            set
            {
                SetElementVariable(ElementEnvironment.StandardVariables.FlatStyleVariable, value);
                Refresh();
            }
        }

        /// <summary>The factory of the theme the control paints with.</summary>
        public virtual ThemeFactory UITheme
        {
            get { return GetInherited<ThemeFactory>(ElementEnvironment.StandardVariables.UiThemeVariable) ?? ThemeFactory.Default; }
            set
            {
                SetElementVariable(ElementEnvironment.StandardVariables.UiThemeVariable, value);
                Refresh();
            }
        }

        protected virtual Color GetRenderedBackColor()
        {
            return BackColor;
        }

        protected virtual Color GetRenderedForeColor()
        {
            return Enabled ? ForeColor : SystemColors.GrayText;
        }

        #endregion

        #region Layout

        public virtual Padding Padding
        {
            get { return _padding; }
            set
            {
                if (_padding != value)
                {
                    _padding = value;
                    OnPaddingChanged(EventArgs.Empty);
                }
            }
        }

        public virtual bool AutoSize
        {
            get { return _autoSize; }
            set
            {
                if (_autoSize != value)
                {
                    _autoSize = value;
                    if (value)
                    {
                        Size = PreferredSize;
                    }
                }
            }
        }

        public Size PreferredSize
        {
            get { return GetPreferredSize(Size.Empty); }
        }

        /// <summary>The area inside the control that its content uses, in its own coordinates.</summary>
        public virtual Rectangle ClientRectangle
        {
            get { return new Rectangle(Point.Empty, Size); }
        }

        public Size ClientSize
        {
            get { return ClientRectangle.Size; }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(Location, Size); }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }

        protected virtual Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        Size GrapeCity.Framework.Views.Layout.IArrangedElement.GetPreferredSize(Size proposedSize)
        {
            return GetPreferredSize(proposedSize);
        }

        public virtual Image BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                if (_backgroundImage != value)
                {
                    _backgroundImage = value;
                    Refresh();
                }
            }
        }

        public virtual ImageLayout BackgroundImageLayout
        {
            get { return _backgroundImageLayout; }
            set
            {
                if (_backgroundImageLayout != value)
                {
                    _backgroundImageLayout = value;
                    Refresh();
                }
            }
        }

        public Padding Margin { get; set; }

        /// <summary>Sets the size without the fixed-size styles standing in the way.</summary>
        protected void SetSize(Size size)
        {
            base.Size = size;
        }

        /// <summary>Sizes an auto-sized control again after what its preferred size rests on changed.</summary>
        protected virtual void OnPreferredSizeChanged(EventArgs e)
        {
            if (AutoSize)
            {
                Size = PreferredSize;
            }
        }

        public override Size Size
        {
            get { return base.Size; }
            set
            {
                if (GetStyle(ControlStyles.FixedWidth) && base.Size.Width != 0)
                {
                    value.Width = base.Size.Width;
                }
                if (GetStyle(ControlStyles.FixedHeight) && base.Size.Height != 0)
                {
                    value.Height = base.Size.Height;
                }
                base.Size = value;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PerformLayout();
            if (GetStyle(ControlStyles.ResizeRedraw))
            {
                Refresh();
            }
        }

        #endregion

        #region Focus

        public bool TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        /// <summary>Whether the control can take the selection: the same test as CanFocus.</summary>
        public bool CanSelect => CanFocus;

        /// <summary>Stores the text without raising TextChanged; the caller reports the change.</summary>
        protected void SetPureText(string text)
        {
            _text = text ?? string.Empty;
        }

        public bool CanFocus
        {
            get { return Visible && Enabled && GetStyle(ControlStyles.Selectable); }
        }

        public string Name { get; set; }

        /// <summary>The Windows control that hosts the control's container, or null.</summary>
        private System.Windows.Forms.Control HostControl
        {
            get
            {
                IHostControl host = Container as IHostControl;
                return host != null ? host.Control : null;
            }
        }

        protected bool DesignMode
        {
            get
            {
                System.Windows.Forms.Control host = HostControl;
                return host != null && host.Site != null && host.Site.DesignMode;
            }
        }

        public bool InvokeRequired
        {
            get
            {
                System.Windows.Forms.Control host = HostControl;
                return host != null && host.InvokeRequired;
            }
        }

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            System.Windows.Forms.Control host = HostControl;
            if (host == null)
            {
                throw new InvalidOperationException("The control is in no window.");
            }
            return host.BeginInvoke(method, args);
        }

        public object Tag { get; set; }

        #endregion

        #region Painting

        /// <summary>Invalidates the control; with erase, its area is repainted at once.</summary>
        public void Refresh(bool erase)
        {
            Refresh(new Rectangle(Point.Empty, Size), erase);
        }

        public void Invalidate()
        {
            Refresh();
        }

        /// <summary>Fills the background (unless the control is transparent), then paints the content, then raises Paint.</summary>
        protected override void OnPaint(ClipPaintEventArgs e)
        {
            if (!GetStyle(ControlStyles.Transparent))
            {
                Color backColor = GetRenderedBackColor();
                if (backColor.A > 0)
                {
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(backColor))
                    {
                        e.Context.GdiplusGraphics.FillRectangle(brush, new Rectangle(Point.Empty, Size));
                    }
                }
            }
            OnPaintControl(e);
            base.OnPaint(e);
        }

        protected virtual void OnPaintControl(ClipPaintEventArgs e)
        {
        }

        #endregion

        #region Events

        public event EventHandler TextChanged
        {
            add { Events.AddHandler(EventTextChanged, value); }
            remove { Events.RemoveHandler(EventTextChanged, value); }
        }

        public event EventHandler FontChanged
        {
            add { Events.AddHandler(EventFontChanged, value); }
            remove { Events.RemoveHandler(EventFontChanged, value); }
        }

        public event EventHandler ForeColorChanged
        {
            add { Events.AddHandler(EventForeColorChanged, value); }
            remove { Events.RemoveHandler(EventForeColorChanged, value); }
        }

        public event EventHandler BackColorChanged
        {
            add { Events.AddHandler(EventBackColorChanged, value); }
            remove { Events.RemoveHandler(EventBackColorChanged, value); }
        }

        public event EventHandler EnabledChanged
        {
            add { Events.AddHandler(EventEnabledChanged, value); }
            remove { Events.RemoveHandler(EventEnabledChanged, value); }
        }

        public event EventHandler Click
        {
            add { Events.AddHandler(EventClick, value); }
            remove { Events.RemoveHandler(EventClick, value); }
        }

        public event EventHandler DoubleClick
        {
            add { Events.AddHandler(EventDoubleClick, value); }
            remove { Events.RemoveHandler(EventDoubleClick, value); }
        }

        public event EventHandler CursorChanged
        {
            add { Events.AddHandler(EventCursorChanged, value); }
            remove { Events.RemoveHandler(EventCursorChanged, value); }
        }

        public event EventHandler PaddingChanged
        {
            add { Events.AddHandler(EventPaddingChanged, value); }
            remove { Events.RemoveHandler(EventPaddingChanged, value); }
        }

        private void Raise(object key, EventArgs e)
        {
            EventHandler handler = Events[key] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            Refresh();
            Raise(EventTextChanged, e);
        }

        protected virtual void OnFontChanged(EventArgs e)
        {
            if (AutoSize)
            {
                Size = PreferredSize;
            }
            Refresh();
            Raise(EventFontChanged, e);
        }

        protected virtual void OnForeColorChanged(EventArgs e)
        {
            Refresh();
            Raise(EventForeColorChanged, e);
        }

        protected virtual void OnBackColorChanged(EventArgs e)
        {
            Refresh();
            Raise(EventBackColorChanged, e);
        }

        protected virtual void OnEnabledChanged(EventArgs e)
        {
            Refresh();
            Raise(EventEnabledChanged, e);
        }

        /// <summary>Raised when what Cursor returns changed; the hosting control shows the new cursor at once.</summary>
        protected virtual void OnCursorChanged(EventArgs e)
        {
            ElementContainerControl host = Container as ElementContainerControl;
            if (host != null)
            {
                host.SetCursor();
            }
            Raise(EventCursorChanged, e);
        }

        protected virtual void OnPaddingChanged(EventArgs e)
        {
            PerformLayout();
            Refresh();
            Raise(EventPaddingChanged, e);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Raise(EventClick, e);
        }

        protected virtual void OnDoubleClick(EventArgs e)
        {
            Raise(EventDoubleClick, e);
        }

        /// <summary>With the StandardClick style a mouse click inside the control raises Click.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (GetStyle(ControlStyles.StandardClick) && Enabled)
            {
                OnClick(e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (GetStyle(ControlStyles.StandardClick) && Enabled)
            {
                OnDoubleClick(e);
            }
        }

        /// <summary>Shows the control's context menu (or its system menu) where it was asked for.</summary>
        protected override void OnContextMenuPopup(ContextMenuEventArgs e)
        {
            base.OnContextMenuPopup(e);
            ContextMenuStrip menu = ContextMenuStrip ?? CreateSystemContextMenuStrip;
            if (menu == null && SystemContextMenuStrip.Items.Count > 0)
            {
                menu = SystemContextMenuStrip;
            }
            IHostControl host = Container as IHostControl;
            if (menu != null && host != null && host.Control != null)
            {
                menu.Show(host.Control, e.Location);
                e.Handled = true;
            }
        }

        #endregion
    }
}
