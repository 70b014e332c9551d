using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Util.Win;
using C1.Util;
using C1.Util.Licensing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;

/// <summary>
/// Represents a Windows radio button (option button) control.
/// </summary>
[C1Description("C1RadioButton", "Represents a Windows radio button (option button) control.")]
[DefaultProperty("Checked")]
[DefaultEvent("CheckedChanged")]
[DefaultBindingProperty("Checked")]
[EditorBrowsable(EditorBrowsableState.Always)]
#region ToolboxItems
[ToolboxItem(true)]
[System.Drawing.ToolboxBitmap(typeof(RadioButtonControl), "C1RadioButton.png")]
[Designer("C1.Win.Input.Design.C1RadioButtonDesigner")]
#endregion
internal class RadioButtonControl : C1ButtonBase, ICheckBoxBase
{
    private const int VK_TAB = 0x09;

    private bool _checkedValue = false;
    private IExpandableButton _element;
    // check buttons
    private bool _allowClearing = true;
    private bool _autoCheck = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="RadioButtonControl"/> class.
    /// </summary>
    public RadioButtonControl() : base(new RadioButtonThemeProvider())
    {
        ProviderInfo2.RequestLicense(typeof(RadioButtonControl), this);

        // StandardClick is off so the base does not raise Click on its own; OnMouseUp raises
        // OnClick and OnMouseClick itself when theme styles are used.
        SetStyle(ControlStyles.StandardClick, false);
        TextAlign = ContentAlignment.MiddleLeft;
        // Radio buttons start outside the tab order; CheckAutomatically later makes the checked
        // button the tab stop of its group.
        this.TabStop = false; // by default the radio button doesn't tab stoped
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

        // The constructor syncs the visual element with Checked here; _element is expected to be
        // already created through Visual during base construction, otherwise this line would
        // throw.
        _element.SetExpanded(this.Checked);
        this.Appearance = Appearance.Normal;

        // checkbox
        this.CheckAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// Lazily creates the visual element on first access, so any read of Visual, including one
    /// made by the base constructor, guarantees _element is non-null.
    /// </summary>
    internal override StyledInputPanel Visual
    {
        get
        {
            if (_element == null)
            {
                _element = new DefaultButtonState();
            }
            return (StyledInputPanel)_element;
        }
    }

    #region Themes
    /// <summary>
    /// Gets default size for control
    /// </summary>
    protected override Size DefaultSize
    {
        get
        {
            return UiMetrics.WideButtonSize;
        }
    }
    #endregion

    #region TabStop
    /// <summary>
    /// Indicates whether the user can give the focus to this control using 
    /// the TAB key.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1RadioButton.TabStop", "Indicates whether the user can give the focus to this control using the TAB key.")]
    [DefaultValue(false)]
    public new bool TabStop
    {
        get
        {
            return base.TabStop;
        }
        set
        {
            base.TabStop = value;
        }
    }
    #endregion

    #region ToString

    public override string ToString()
    {
        return string.Format("{0}, CheckState: {1}", base.ToString(), Checked);
    }
    #endregion

    #region ProcessMnemonic
    protected override bool ProcessMnemonic(char charCode)
    {
        // check if alt key is pressed.
        if ((this.UseMnemonic
            && System.Windows.Forms.Control.IsMnemonic(charCode, this.Text)
            && CanSelect))
        {
            // The first mnemonic press only moves focus, and OnEnter may then check the button; a
            // press while already focused clicks it.
            if (!Focused)
                Focus();
            else
                PerformClick();
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// This is internal method called when the theme has changed.
    /// </summary>
    /// <param name="newTheme">New theme file.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void ThemeChanged(object newTheme)
    {
        base.ThemeChanged(newTheme);

        // A null theme still goes to the base, but icons are only replaced when the theme holds a
        // value for each key, so missing keys keep the current icons.
        if (newTheme == null) return;
        ThemeValueReader resManager = new ThemeValueReader(newTheme);

        string controlId = "C1Input\\C1RadioButton\\";

        string id = controlId + "CheckedIcon";
        if (resManager.HasValue(id))
            this.CheckedIcon = (resManager.GetC1Icon(id) as C1.Framework.C1Icon);

        id = controlId + "UncheckedIcon";
        if (resManager.HasValue(id))
            this.UncheckedIcon = (resManager.GetC1Icon(id) as C1.Framework.C1Icon);
    }

    /// <summary>
    /// Gets C1RadioButton custom styles.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RadioButton.Styles", "The C1RadioButton styles.")]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RadioButtonStyles Styles
    {
        get
        {
            return ThemeProvider.CurrentTheme as RadioButtonStyles;
        }
        set
        {
            // Copying into the current theme keeps the provider's instance; assigning the same
            // object is skipped so it is not copied onto itself.
            if (ThemeProvider.CurrentTheme != value)
                ThemeProvider.CurrentTheme.Copy(value);
        }
    }

    #region Events

    [C1Category("Property Changed")]
    [C1Description("C1CheckBox.CheckedChanged", "Occurs when the value of the Checked property changes.")]
    public event EventHandler CheckedChanged;

    [C1Category("Property Changed")]
    [C1Description("C1CheckBox.AppearanceChanged", "Occurs when the value of the Appearance property changes.")]
    public event EventHandler AppearanceChanged;

    #endregion

    #region Events invoking

    protected virtual void OnCheckedChanged(EventArgs e)
    {
        if (CheckedChanged != null)
            CheckedChanged(this, e);
    }

    protected virtual void OnAppearanceChanged(EventArgs e)
    {
        if (AppearanceChanged != null)
            AppearanceChanged(this, e);
    }

    #endregion

    /// <summary>
    /// Event that fires when control is clicked
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClick(EventArgs e)
    {
        // With AutoCheck off, a click raises Click but never changes Checked; the owner must set
        // it.
        if (this.AutoCheck)
        {
            this.Checked = true;
        }
        base.OnClick(e);
    }

    #region Mouse down/mouse up

    /// <summary>
    /// Handle a mouse up event for the control.
    /// </summary>
    /// <param name="e">Event parameter that specifies what the state of the mouse is.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Only left-button releases under theme styles count as clicks, which replaces the
        // standard click turned off in the constructor.
        if (e.Button == MouseButtons.Left && ((IStyledComponent)this.Visual).UseThemeStyles)
        {
            this.OnClick(e);
            this.OnMouseClick(e);
        }
        base.OnMouseUp(e);
    }
    #endregion

    #region OnEnter

    // Override the OnEnter event handler so that we can check the checked property on 
    // focus changes.
    protected override void OnEnter(EventArgs e)
    {
        // Focus gained by mouse is ignored here because the mouse path checks the button through
        // OnMouseUp.
        if (Control.MouseButtons == MouseButtons.None)
        {
            // GetKeyState sets the high bit while the key is down, so casting to short makes a
            // pressed key negative.
            bool tabKeyDown = (short)Win32.GetKeyState(VK_TAB) < 0;

            // Entering by any key other than TAB checks the button.
            if (!tabKeyDown)
            {
                OnClick(e);
            }
            else
            {
                // Tabbing in does not check the button; it only refreshes the group's tab stops
                // and keeps this one reachable.
                CheckAutomatically(true);
                TabStop = true;
            }
        }
        base.OnEnter(e);
    }
    #endregion

    #region CheckAutomatically

    /// <summary>
    /// prev is true when called on focus entry and false after a change to Checked or AutoCheck;
    /// only the false case clears TabStopSync on siblings.
    /// </summary>
    private void CheckAutomatically(bool prev)
    {
        // not allow to change checked state
        if (!AutoCheck) return;

        // check with other radio buttons
        if (_allowClearing)
            AllowClear(prev);

        // update tab stop 
        this.TabStop = Checked;

        // allow only one check
        Control parent = this.Parent;
        // Siblings are the RadioButtonControl children of the same parent; only those with
        // AutoCheck on are cleared, so a manual button may stay checked alongside. ToList
        // snapshots the set before the setters run, since each setter re-enters
        // CheckAutomatically.
        if (Checked && parent != null)
        {
            parent.Controls.OfType<RadioButtonControl>()
                .Where(x => x != this && x.AutoCheck && x.Checked)
                .ToList()
                .ForEach(x => x.Checked = false);
        }
    }
    #endregion

    #region _AllowClear
    /// <summary>
    /// Removes every AutoCheck sibling, this one included, from the tab order before the caller
    /// restores TabStop on the checked one.
    /// </summary>
    private void AllowClear(bool prev)
    {
        Control parent = this.Parent;
        if (parent != null)
            foreach (RadioButtonControl rb_ in parent.Controls.OfType<RadioButtonControl>().ToList())
        {
            if (!prev)
            {
                // Turning TabStopSync off on every sibling stops later calls from running this
                // clearing pass again for them until it is set back.
                rb_.TabStopSync = false;
            }
            if (rb_.AutoCheck)
            {
                rb_.TabStop = false;
            }
        }
    }
    #endregion

    #region Misc Properties
    internal bool TabStopSync
    {
        get { return _allowClearing; }
        set { _allowClearing = value; }
    }
    #endregion

    #region Checked
    /// <summary>
    /// A value indicating whether the C1RadioButton is in the checked state.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RadioButton.Checked", "A value indicating whether the C1RadioButton is in the checked state.")]
    [DefaultValue(false)]
    public bool Checked
    {
        get { return _checkedValue; }
        set
        {
            // Unchanged values raise nothing; a change updates the visual, reconciles the group,
            // then raises CheckedChanged, so handlers already see siblings unchecked.
            if (_checkedValue != value)
            {
                _checkedValue = value;
                _element.SetExpanded(value);
                CheckAutomatically(false);
                OnCheckedChanged(EventArgs.Empty);
            }
        }
    }
    #endregion

    #region CheckAlign
    /// <summary>
    /// Determines the horizontal and vertical alignment of the check mark on a C1RadioButton control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RadioButton.CheckAlign", "The horizontal and vertical alignment of the check mark on a C1RadioButton control.")]
    [DefaultValue(ContentAlignment.MiddleLeft)]
    public ContentAlignment CheckAlign
    {
        get
        {
            return _element.ContentAlign;
        }
        set
        {
            _element.ContentAlign = value;
        }
    }
    #endregion

    #region TextAlign
    /// <summary>
    /// Determines the horizontal and vertical alignment of the text on a C1RadioButton control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RadioButton.CheckAlign", "The alignment of the text on the button control.")]
    [DefaultValue(ContentAlignment.MiddleLeft)]
    public override ContentAlignment TextAlign
    {
        get
        {
            return base.TextAlign;
        }
        set
        {
            base.TextAlign = value;
        }
    }
    #endregion

    #region Appearance
    /// <summary>
    /// Determines the appearance of a C1RadioButton control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RadioButton.Appearance", "A value that determines the appearance of a C1RadioButton control.")]
    [DefaultValue(Appearance.Normal)]
    public Appearance Appearance
    {
        get { return _element.ButtonAppearance; }
        set
        {
            if (_element.ButtonAppearance != value)
            {
                _element.ButtonAppearance = value;
                ApplyStyle();
                OnAppearanceChanged(EventArgs.Empty);
            }
        }
    }
    #endregion

    #region AutoCheck
    /// <summary>
    /// Determines whether the Checked value and the appearance are automatically changed when the control is clicked.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1RadioButton.AutoCheck", "A value indicating whether the Checked value and the appearance are automatically changed when the control is clicked.")]
    [DefaultValue(true)]
    public bool AutoCheck
    {
        get { return _autoCheck; }
        set
        {
            if (_autoCheck != value)
            {
                _autoCheck = value;
                // Switching AutoCheck re-runs group reconciliation, which may uncheck siblings if
                // this button is checked.
                CheckAutomatically(false);
            }
        }
    }
    #endregion

    #region CheckedIcon
    /// <summary>
    /// Gets or sets the icon displayed when the control is checked.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public C1.Framework.C1Icon CheckedIcon
    {
        get { return _element.UpIcon; }
        set
        {
            if (_element.UpIcon != value)
            {
                _element.UpIcon = value;
                // Icon size can change the control's automatic size, so it is recomputed after a
                // new icon.
                UpdateAutoSize();
            }
        }
    }
    #endregion

    #region UncheckedIcon
    /// <summary>
    /// Gets or sets the icon displayed when the control is unchecked.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public C1.Framework.C1Icon UncheckedIcon
    {
        get { return _element.DownIcon; }
        set
        {
            if (_element.DownIcon != value)
            {
                _element.DownIcon = value;
                UpdateAutoSize();
            }
        }
    }
    #endregion

    #region Misc Methods
    /// <summary>
    /// The PerformClick method causes a Click event to be raised for a C1RadioButton control as if it was clicked with 
    /// the mouse.
    /// </summary>
    public void PerformClick()
    {
        // Does nothing for a control that cannot be selected, such as a hidden or disabled one.
        if (this.CanSelect)
        {
            this.OnClick(EventArgs.Empty);
        }
    }
    #endregion

    #region ** ICheckBoxBase impl
    event MouseEventHandler ICheckBoxBase.MouseDoubleClick
    {
        add { base.MouseDoubleClick += value; }
        remove { base.MouseDoubleClick -= value; }
    }

    event EventHandler ICheckBoxBase.DoubleClick
    {
        add { base.DoubleClick += value; }
        remove { base.DoubleClick -= value; }
    }

    #endregion

    #region ** UIAutomation
    protected override UiaControl CreateUiaControl()
    {
        return new RadioButtonProvider(this);
    }
    #endregion
}
