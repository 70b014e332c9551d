using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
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

    /// <summary>The state of a button part: pushed, checked, hot and so on; several combine.</summary>
    [Flags]
    internal enum ButtonState
    {
        Normal = 0,
        Inactive = 0x0100,
        Pushed = 0x0200,
        Checked = 0x0400,
        Over = 0x0800,
        Hover = 0x1000,
        Intermediate = 0x2000,
    }

    /// <summary>Whether typing inserts or overwrites, and whether the user may switch.</summary>
    internal enum EditMode
    {
        Insert,
        Overwrite,
        FixedInsert,
        FixedOverwrite,
        ForceInsert,
    }

    /// <summary>
    /// An element that behaves like a Windows control: text, font and colours inherited from its
    /// parent unless set, enabled state, padding, styles, preferred size, painting of its
    /// background and content, a click from the mouse, and an accessible object.
    /// </summary>
    internal class Control : View, IElementEnvironment, IArrangedElement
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

        private readonly ValueTable _environment = new ValueTable();
        private ControlStyles _styles = ControlStyles.UserPaint | ControlStyles.StandardClick | ControlStyles.Selectable | ControlStyles.UseTextForAccessibility;
        private string _text = string.Empty;
        private Padding _padding;
        private bool _autoSize;
        private bool _tabStop = true;
        private AccessibleObject _accessibilityObject;
        private Image _backgroundImage;
        private ImageLayout _backgroundImageLayout = ImageLayout.Tile;

        public Control()
        {
            _padding = DefaultPadding;
        }

        protected virtual Padding DefaultPadding => Padding.Empty;

        #region Styles

        protected void SetStyle(ControlStyles flag, bool value)
        {
            _styles = value ? _styles | flag : _styles & ~flag;
        }

        protected bool GetStyle(ControlStyles flag)
        {
            return (_styles & flag) == flag;
        }

        /// <summary>Whether the owner paints the control itself (the UserPaint style), so the control draws nothing of its own.</summary>
        protected bool UserPaint
        {
            get { return GetStyle(ControlStyles.UserPaint); }
        }

        #endregion

        #region Environment (values inherited from the parent unless set)

        object IElementEnvironment.this[ElementVariable variable]
        {
            get { return GetElementVariable(variable); }
            set { SetElementVariable(variable, value); }
        }

        void IElementEnvironment.Reset(ElementVariable variable)
        {
            ResetElementVariable(variable);
        }

        protected virtual object GetElementVariable(ElementVariable variable)
        {
            return _environment[variable.Id];
        }

        protected virtual void SetElementVariable(ElementVariable variable, object value)
        {
            _environment[variable.Id] = value;
        }

        protected virtual void ResetElementVariable(ElementVariable variable)
        {
            _environment[variable.Id] = null;
        }

        private T GetInherited<T>(ElementVariable variable)
        {
            return new ParentDependencyElementVariableGetter().Get<T>(this, variable);
        }

        /// <summary>Sets a value of the environment and reports whether what the control shows changed.</summary>
        private bool SetInherited<T>(ElementVariable variable, T value)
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
                    value = string.Empty;
                if (_text != value)
                {
                    _text = value;
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>Stores the text without raising TextChanged; the caller reports the change.</summary>
        protected void SetPureText(string text)
        {
            _text = text ?? string.Empty;
        }

        public virtual Font Font
        {
            get { return GetInherited<Font>(ElementEnvironment.Variables.Font) ?? Control.DefaultFont; }
            set
            {
                if (SetInherited(ElementEnvironment.Variables.Font, value))
                    OnFontChanged(EventArgs.Empty);
            }
        }

        public static Font DefaultFont => System.Windows.Forms.Control.DefaultFont;

        public virtual Color ForeColor
        {
            get
            {
                Color color = GetInherited<Color>(ElementEnvironment.Variables.ForeColor);
                return color.IsEmpty ? SystemColors.ControlText : color;
            }
            set
            {
                if (SetInherited(ElementEnvironment.Variables.ForeColor, value))
                    OnForeColorChanged(EventArgs.Empty);
            }
        }

        public virtual Color BackColor
        {
            get
            {
                Color color = GetInherited<Color>(ElementEnvironment.Variables.BackColor);
                return color.IsEmpty ? SystemColors.Control : color;
            }
            set
            {
                if (SetInherited(ElementEnvironment.Variables.BackColor, value))
                    OnBackColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>Enabled only while the control and all its parents are.</summary>
        public virtual bool Enabled
        {
            get
            {
                object own = GetElementVariable(ElementEnvironment.Variables.Enabled);
                if (own is bool && !(bool)own)
                    return false;
                Control parent = Element.GetParent<Control>(this);
                if (parent != null)
                    return parent.Enabled;
                IElementEnvironment container = Container as IElementEnvironment;
                object inherited = container != null && !(Container is CosmicalElementContainer) ? container[ElementEnvironment.Variables.Enabled] : null;
                return !(inherited is bool) || (bool)inherited;
            }
            set
            {
                if (Enabled != value || GetElementVariable(ElementEnvironment.Variables.Enabled) == null)
                {
                    bool old = Enabled;
                    SetElementVariable(ElementEnvironment.Variables.Enabled, value);
                    if (old != Enabled)
                        OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        public virtual Cursor Cursor
        {
            get { return GetInherited<Cursor>(ElementEnvironment.Variables.Cursor) ?? Cursors.Default; }
            set
            {
                Cursor old = Cursor;
                SetElementVariable(ElementEnvironment.Variables.Cursor, value);
                if (old != Cursor)
                    OnCursorChanged(EventArgs.Empty);
            }
        }

        public virtual RightToLeft RightToLeft
        {
            get
            {
                RightToLeft value = GetInherited<RightToLeft>(ElementEnvironment.Variables.RightToLeft);
                return value == RightToLeft.Inherit ? RightToLeft.No : value;
            }
            set { SetElementVariable(ElementEnvironment.Variables.RightToLeft, value); }
        }

        public virtual ContextMenuStrip ContextMenuStrip
        {
            get { return GetInherited<ContextMenuStrip>(ElementEnvironment.Variables.ContextMenuStrip); }
            set { SetElementVariable(ElementEnvironment.Variables.ContextMenuStrip, value); }
        }

        /// <summary>The system's standard menu for a touch press-and-hold; a control shows none unless it overrides this.</summary>
        protected virtual ContextMenuStrip SystemTouchContextMenuStrip
        {
            get { return null; }
        }

        public virtual FlatStyle FlatStyle
        {
            get { return GetInherited<FlatStyle>(ElementEnvironment.Variables.FlatStyle); }
            set
            {
                SetElementVariable(ElementEnvironment.Variables.FlatStyle, value);
                Invalidate();
            }
        }

        public virtual UITheme UITheme
        {
            get { return GetInherited<UITheme>(ElementEnvironment.Variables.UITheme) ?? UITheme.Default; }
            set
            {
                SetElementVariable(ElementEnvironment.Variables.UITheme, value);
                Invalidate();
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
                        SetSize(PreferredSize);
                }
            }
        }

        public Size PreferredSize => GetPreferredSize(Size.Empty);

        /// <summary>The area inside the control that its content uses, in its own coordinates.</summary>
        public virtual Rectangle ClientRectangle => new Rectangle(Point.Empty, Size);

        public Size ClientSize => ClientRectangle.Size;

        protected virtual Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        /// <summary>Sizes an auto-sized control again after what its preferred size rests on changed.</summary>
        protected virtual void OnPreferredSizeChanged(EventArgs e)
        {
            if (AutoSize)
                SetSize(PreferredSize);
        }

        public virtual Image BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                if (_backgroundImage != value)
                {
                    _backgroundImage = value;
                    Invalidate();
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
                    Invalidate();
                }
            }
        }

        public Padding Margin { get; set; }

        /// <summary>Sets the size without the fixed-size styles standing in the way.</summary>
        protected void SetSize(Size size)
        {
            Size = size;
        }

        public override Size Size
        {
            get { return base.Size; }
            set
            {
                if (GetStyle(ControlStyles.FixedWidth))
                    value.Width = base.Size.Width == 0 ? value.Width : base.Size.Width;
                if (GetStyle(ControlStyles.FixedHeight))
                    value.Height = base.Size.Height == 0 ? value.Height : base.Size.Height;
                base.Size = value;
            }
        }

        Rectangle IArrangedElement.Bounds
        {
            get { return Bounds; }
            set { Bounds = value; }
        }

        Size IArrangedElement.GetPreferredSize(Size proposedSize)
        {
            return GetPreferredSize(proposedSize);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PerformLayout();
            if (GetStyle(ControlStyles.ResizeRedraw))
                Invalidate();
        }

        #endregion

        #region Focus

        public bool TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        public bool CanFocus => Visible && Enabled && GetStyle(ControlStyles.Selectable);

        public bool CanSelect => CanFocus;

        /// <summary>The position of the mouse on the screen.</summary>
        public static Point MousePosition => System.Windows.Forms.Control.MousePosition;

        /// <summary>The Windows control that hosts the control's container, or null.</summary>
        private System.Windows.Forms.Control HostControl => (Container as Windows.IControlElementHost)?.Control;

        protected bool DesignMode => HostControl?.Site?.DesignMode ?? false;

        public bool InvokeRequired => HostControl != null && HostControl.InvokeRequired;

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            System.Windows.Forms.Control host = HostControl;
            if (host == null)
                throw new InvalidOperationException("The control is in no window.");
            return host.BeginInvoke(method, args);
        }

        public string Name { get; set; }

        public object Tag { get; set; }

        #endregion

        #region Painting

        public void Invalidate()
        {
            Refresh();
        }

        public void Invalidate(Rectangle rectangle)
        {
            Refresh(rectangle, false);
        }

        public void Update()
        {
            if (Parent != null)
                Container.Display.Update();
        }

        /// <summary>Fills the background (unless the control is transparent), then paints the content, then raises Paint.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!GetStyle(ControlStyles.Transparent))
            {
                Color backColor = GetRenderedBackColor();
                if (backColor.A > 0)
                {
                    using (SolidBrush brush = new SolidBrush(backColor))
                        e.Context.GdiplusGraphics.FillRectangle(brush, new Rectangle(Point.Empty, Size));
                }
            }
            OnPaintControl(e);
            base.OnPaint(e);
        }

        /// <summary>Whether the point (in this control's coordinates) lies on its frame rather than its content; none by default.</summary>
        protected virtual bool IsInNonClient(Point point)
        {
            return false;
        }

        protected virtual void OnPaintControl(PaintEventArgs e)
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

        protected virtual void OnTextChanged(EventArgs e)
        {
            Invalidate();
            (Events[EventTextChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnFontChanged(EventArgs e)
        {
            if (AutoSize)
                SetSize(PreferredSize);
            Invalidate();
            (Events[EventFontChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnForeColorChanged(EventArgs e)
        {
            Invalidate();
            (Events[EventForeColorChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnBackColorChanged(EventArgs e)
        {
            Invalidate();
            (Events[EventBackColorChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            (Events[EventEnabledChanged] as EventHandler)?.Invoke(this, e);
        }

        /// <summary>Raised when this control's own Cursor setting changes what Cursor returns.</summary>
        protected virtual void OnCursorChanged(EventArgs e)
        {
            (Events[EventCursorChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnPaddingChanged(EventArgs e)
        {
            PerformLayout();
            Invalidate();
            (Events[EventPaddingChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnClick(EventArgs e)
        {
            (Events[EventClick] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnDoubleClick(EventArgs e)
        {
            (Events[EventDoubleClick] as EventHandler)?.Invoke(this, e);
        }

        /// <summary>With the StandardClick style a mouse click inside the control raises Click.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (GetStyle(ControlStyles.StandardClick) && Enabled)
                OnClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (GetStyle(ControlStyles.StandardClick) && Enabled)
                OnDoubleClick(e);
        }

        #endregion

        #region Accessibility

        public AccessibleObject AccessibilityObject => _accessibilityObject ?? (_accessibilityObject = CreateAccessibleInstance());

        public string AccessibleName { get; set; }

        public string AccessibleDescription { get; set; }

        public AccessibleRole AccessibleRole { get; set; } = AccessibleRole.Default;

        protected virtual AccessibleObject CreateAccessibleInstance()
        {
            return new FrameworkControlAccessibleObject(this);
        }

        /// <summary>The accessible object of an element control: its name, role, screen bounds, state and children.</summary>
        internal class FrameworkControlAccessibleObject : AccessibleObject
        {
            private string _name;

            public FrameworkControlAccessibleObject(Control owner)
            {
                Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            }

            public Control Owner { get; }

            private AccessibleObject _assignedParent;

            /// <summary>Gives the object a parent other than the owner's parent control.</summary>
            public void AssignParent(AccessibleObject parent)
            {
                _assignedParent = parent;
            }

            public override string Name
            {
                get
                {
                    if (_name != null)
                        return _name;
                    if (Owner.AccessibleName != null)
                        return Owner.AccessibleName;
                    return Owner.GetStyle(ControlStyles.UseTextForAccessibility) ? Owner.Text : null;
                }
                set { _name = value; }
            }

            public override string Description => Owner.AccessibleDescription;

            public override AccessibleRole Role => Owner.AccessibleRole != AccessibleRole.Default ? Owner.AccessibleRole : AccessibleRole.Client;

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = AccessibleStates.None;
                    if (!Owner.Enabled)
                        state |= AccessibleStates.Unavailable;
                    if (!Owner.Visible)
                        state |= AccessibleStates.Invisible;
                    if (Owner.CanFocus)
                        state |= AccessibleStates.Focusable;
                    if (Owner.Focused)
                        state |= AccessibleStates.Focused;
                    return state;
                }
            }

            /// <summary>The element's rectangle on the screen, through the control that hosts its container.</summary>
            public override Rectangle Bounds
            {
                get
                {
                    Rectangle bounds = Owner.RectangleVisualToContainer(new Rectangle(Point.Empty, Owner.Size));
                    System.Windows.Forms.Control host = (Owner.Container as Windows.IControlElementHost)?.Control;
                    return host != null && host.IsHandleCreated ? host.RectangleToScreen(bounds) : bounds;
                }
            }

            public override AccessibleObject Parent
            {
                get
                {
                    if (_assignedParent != null)
                        return _assignedParent;
                    Control parent = Element.GetParent<Control>(Owner);
                    if (parent != null)
                        return parent.AccessibilityObject;
                    return (Owner.Container as Windows.IControlElementHost)?.Control.AccessibilityObject;
                }
            }

            public override int GetChildCount()
            {
                int count = 0;
                for (int i = 0; i < Owner.Children.Count; i++)
                {
                    if (Owner.Children[i] is Control)
                        count++;
                }
                return count;
            }

            public override AccessibleObject GetChild(int index)
            {
                return GetChildCore(index);
            }

            protected virtual AccessibleObject GetChildCore(int index)
            {
                for (int i = 0; i < Owner.Children.Count; i++)
                {
                    Control child = Owner.Children[i] as Control;
                    if (child != null && index-- == 0)
                        return child.AccessibilityObject;
                }
                return null;
            }
        }

        #endregion
    }
}
