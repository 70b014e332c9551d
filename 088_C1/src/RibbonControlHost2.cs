using C1.Framework;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// This ribbon item hosts the specified control.
/// </summary>
public class RibbonControlHost2 : RibbonItem2
{
    // Need to maintain a storage for Width and Height properties, 
    // since they are used to calculate/cache size of the control host
    private int _width = -1;
    /// <summary>
    /// -1 in either field means automatic sizing. The Width and Height getters report -1 whenever
    /// the layout is automatic, whatever value is stored here.
    /// </summary>
    private int _height = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonControlHost2"/> class.
    /// </summary>
    public RibbonControlHost2() : this(new Control()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonControlHost2"/> class
    /// that hosts the specified control.
    /// </summary>
    /// <param name="control">The control to host.</param>
    /// <exception cref="ArgumentNullException">
    /// If someone tries to create a new RibbonControlHost2 with null control.
    /// </exception>
    public RibbonControlHost2(Control control)
    {
        // A host without content is rejected at once, because every property and event below
        // reaches straight into Control without its own null check.
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }

        // The content control is attached to the element before the events are wired, so Control
        // already returns this control when the first forwarded event fires.
        HostElement.ContentControl = control;
        SubscribeControlEvents(control);
        control.TabStop = false;                    // Control which added to Ribbon doesn't need tab stop
    }

    #region Overridden Methods

    internal override void InitializeItem()
    {
        // HostElement casts XRibbonElement to ControlHostRibbonElement, so this override must keep
        // creating that type.
        XRibbonElement = new ControlHostRibbonElement(this);
    }

    internal override void InitializeEvents()
    {
        // This runs after InitializeItem and wraps the element created there.
        SharedItem = new SharedItem(XRibbonElement);
    }

    internal override RibbonItem2 Clone()
    {
        // A non-cloneable control gives a null clone, and callers of Clone must expect that.
        if (Control is ICloneable)      // only if Control is cloneable, otherwise - do nothing
        {
            var clonedControl = ((ICloneable)Control).Clone() as Control;
            // The base clone does not carry over the event wiring. The cloned control is attached
            // to the new host and subscribed on its own, so its events reach the new host and not
            // this one.
            var rch = base.Clone() as RibbonControlHost2;
            rch.HostElement.ContentControl = clonedControl;
            rch.SubscribeControlEvents(clonedControl);
            clonedControl.TabStop = false;                      // Control which added to Ribbon doesn't need tab stop
            return rch;
        }
        return null;
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.ControlHost;
    }

    internal override string GetTextLabel()
    {
        // The ribbon shows the hosted control's own Text as this item's label.
        return Control.Text;
    }

    #endregion

    #region Serializing Support

    /// <summary>
    /// Gets the node name used by serialization.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string ControlHostNodeName
    {
        get
        {
            // An empty name makes Save write nothing. A derived host is persisted only if it
            // overrides this with a non-empty element name.
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns true if the control or any of its child controls currently has the input focus.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool Focused
    {
        get
        {
            return Control.Focused;
        }
    }

    /// <summary>
    /// When overridden in a derived class, when control host implementors override this method,
    /// serialization support for the control host should be implemented here.
    /// </summary>
    /// <param name="node">XmlNode containing serialized info.</param>
    protected virtual void LoadControlHostProperties(XmlNode node)
    {
        // Tag is replaced only when the attribute is present and not empty, so a missing tag
        // leaves the current Tag as it is.
        var tag = XmlUtil.Read(node, "tag", string.Empty);
        if (tag.Length > 0)
        {
            Tag = tag;
        }

        // RibbonControlHost
        ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
        Description = XmlUtil.Read(node, "description", string.Empty);
        Visible = XmlUtil.Read(node, "visible", true);
        Enabled = XmlUtil.Read(node, "enabled", true);
        CausesValidation = XmlUtil.Read(node, "causesValidation", true);
        Text = XmlUtil.Read(node, "text", string.Empty);

        // The value is an enum member name as written by RightToLeft.ToString() in Save.
        // Enum.Parse throws if the text is not a member of RightToLeft.
        tag = XmlUtil.Read(node, "rightToLeft", string.Empty);
        if (tag.Length > 0)
        {
            RightToLeft = (RightToLeft)Enum.Parse(typeof(RightToLeft), tag);
        }

        // Width and Height are only written when the layout is not automatic. A missing attribute
        // therefore leaves the current size untouched and does not force -1.
        tag = XmlUtil.Read(node, "width", string.Empty);
        if (tag.Length > 0)
        {
            Width = int.Parse(tag);
        }

        tag = XmlUtil.Read(node, "height", string.Empty);
        if (tag.Length > 0)
        {
            Height = int.Parse(tag);
        }

        tag = XmlUtil.Read(node, "font", string.Empty);
        if (tag.Length > 0)
        {
            // The font string is parsed with the invariant culture, the same culture Save uses
            // when formatting it, so a file round-trips between machines with different regional
            // settings.
            TypeConverter fc = TypeDescriptor.GetConverter(typeof(Font));
            Font = (Font)fc.ConvertFromString(null, CultureInfo.InvariantCulture, tag);
        }
        tag = XmlUtil.Read(node, "foreColor0x", string.Empty);
        if (tag.Length > 0)
        {
            // The value holds eight hex digits of ARGB. Parsing it with AllowHexSpecifier can give
            // a negative int, which FromArgb accepts. For example, "FF0000FF" parses to -16776961,
            // which is opaque blue.
            ForeColor = Color.FromArgb(int.Parse(tag, NumberStyles.AllowHexSpecifier));
        }
        tag = XmlUtil.Read(node, "backColor0x", string.Empty);
        if (tag.Length > 0)
        {
            BackColor = Color.FromArgb(int.Parse(tag, NumberStyles.AllowHexSpecifier));
        }

        tag = XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
        if (tag.Length > 0)
        {
            BackgroundImageLayout = (ImageLayout)Enum.Parse(typeof(ImageLayout), tag);
        }

        // This runs last, after BackgroundImageLayout has been restored.
        BackgroundImage = XmlUtil.ReadImage(node, "backgroundImage");
    }

    /// <summary>
    /// When overridden in a derived class, when control host implementors override this method,
    /// serialization support for the control host should be implemented here.
    /// </summary>
    /// <param name="writer">XmlWriter used to write in control host specific node.</param>
    protected virtual void SaveControlHostProperties(XmlWriter writer)
    {            
        // Only a string Tag is persisted. A Tag of any other type is dropped on save.
        if (Tag is string)
        {
            XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
        }

        //RibbonControlHost
        XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
        XmlUtil.Write(writer, "description", Description, string.Empty);
        XmlUtil.Write(writer, "visible", Visible, true);
        XmlUtil.Write(writer, "enabled", Enabled, true);
        XmlUtil.Write(writer, "causesValidation", CausesValidation, true);
        XmlUtil.Write(writer, "text", Text, string.Empty);

        // RightToLeft, Font, ForeColor and BackColor are written only when they differ from the
        // owner control's value (or the library default when there is no owner). An inherited
        // value is left out, and on load it stays whatever the control inherits.
        if (ShouldSerializeRightToLeft())
        {
            writer.WriteAttributeString("rightToLeft", RightToLeft.ToString());
        }

        // While the layout sizes itself, Width would read -1, so nothing is written and a later
        // load keeps automatic sizing.
        if (!ControlHostLayout.AutoWidth)
        {
            writer.WriteAttributeString("width", Width.ToString());
        }
        if (!ControlHostLayout.AutoHeight)
        {
            writer.WriteAttributeString("height", Height.ToString());
        }

        if (ShouldSerializeFont())
        {
            string font = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, Font);
            writer.WriteAttributeString("font", font);
        }

        if (ShouldSerializeForeColor())
        {
            // "X8" always pads to eight hex digits, including alpha, which is the form
            // LoadControlHostProperties parses back with AllowHexSpecifier.
            writer.WriteAttributeString("foreColor0x", ForeColor.ToArgb().ToString("X8"));
        }
        if (ShouldSerializeBackColor())
        {
            writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
        }
        // Tile is the declared default layout, so only other layouts are written.
        if (BackgroundImageLayout != ImageLayout.Tile)
        {
            writer.WriteAttributeString("backgroundImageLayout", BackgroundImageLayout.ToString());
        }
        if (BackgroundImage != null)
        {
            XmlUtil.WriteImage(writer, "backgroundImage", BackgroundImage);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        // The element name and id written by Save are not read here. Only the control-host
        // attributes are restored.
        LoadControlHostProperties(node);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // The node name is read once, so a derived class can switch serialization off by returning
        // an empty string.
        string nodeName = ControlHostNodeName;
        if (!string.IsNullOrEmpty(nodeName))
        {
            // Everything for this host goes inside its own element, with the id written first as
            // an attribute of that element.
            writer.WriteStartElement(nodeName);
            XmlUtil.Write(writer, "id", Name, string.Empty);
            SaveControlHostProperties(writer);
            writer.WriteEndElement();
        }
    }
    #endregion

    #region Public accessors

    /// <summary>
    /// Gets the underlying control hosted by the RibbonControlHost2.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control Control
    {
        get
        {
            return HostElement.ContentControl;
        }
    }

    /// <summary>
    /// Gets or sets the height of the hosted control.
    /// </summary>
    [C1Category("Layout")]
    [C1Description("RibbonControlHost.Height", "Gets or sets the height of the hosted control.")]
    [DefaultValue(-1)]
    public int Height
    {
        get
        {
            // Returns -1 while the layout sizes its height automatically, even if a height was
            // stored earlier.
            return ControlHostLayout.AutoHeight ? -1 : _height;
        }
        set
        {
            // The value is kept in _height as well as passed to the layout. The getter returns
            // this stored value whenever the layout is not automatic.
            _height = value;
            ControlHostLayout.Height = value;
        }
    }

    /// <summary>
    /// Gets or sets the width of the hosted control.
    /// </summary>
    [C1Category("Layout")]
    [C1Description("RibbonControlHost.Width", "Gets or sets the width of the hosted control.")]
    [DefaultValue(-1)]
    public int Width
    {
        get
        {
            // Returns -1 while the layout sizes its width automatically, even if a width was
            // stored earlier.
            return ControlHostLayout.AutoWidth ? -1 : _width;
        }
        set
        {
            // The value is kept in _width as well as passed to the layout. The getter returns this
            // stored value whenever the layout is not automatic.
            _width = value;
            ControlHostLayout.Width = value;
        }
    }

    #region Appearance

    #region BackColor
    /// <summary>
    /// Gets or sets the background color of the control on the container.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.BackColor", "The background color of the hosted control.")]
    public virtual Color BackColor
    {
        get
        {
            return Control.BackColor;
        }
        set
        {
            Control.BackColor = value;
        }
    }

    protected virtual bool ShouldSerializeBackColor()
    {
        Control control = OwnerControl;
        Color c = BackColor;

        // The owner's colour is the reference value, so a colour matching the surrounding ribbon
        // counts as the default. With no owner yet, Control.DefaultBackColor is used.
        return !c.Equals(control != null ? control.BackColor : Control.DefaultBackColor);
    }

    protected virtual void ResetBackColor()
    {
        Control.ResetBackColor();
    }
    #endregion

    #region BackgroundImage
    /// <summary>
    /// Gets or sets the background image of the control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.BackgroundImage", "The background image used for the hosted control.")]
    [DefaultValue(null)]
    [Localizable(true)]
    public virtual Image BackgroundImage
    {
        get
        {
            return Control.BackgroundImage;
        }
        set
        {
            Control.BackgroundImage = value;
        }
    }
    #endregion

    #region BackgroundImageLayout
    /// <summary>
    /// Gets or sets the background image layout as defined in the <see cref="ImageLayout"/>
    /// enumeration.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.BackgroundImageLayout", "The background image layout used for the hosted control.")]
    [DefaultValue(ImageLayout.Tile)]
    [Localizable(true)]
    public virtual ImageLayout BackgroundImageLayout
    {
        get
        {
            return Control.BackgroundImageLayout;
        }
        set
        {
            Control.BackgroundImageLayout = value;
        }
    }
    #endregion

    #region ForeColor
    /// <summary>
    /// Gets or sets the foreground color of the control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.ForeColor", "The foreground color of the hosted control, which is used to display text.")]
    public virtual Color ForeColor
    {
        get
        {
            return Control.ForeColor;
        }
        set
        {
            Control.ForeColor = value;
        }
    }
    
    protected virtual bool ShouldSerializeForeColor()
    {
        Control control = OwnerControl;
        Color c = ForeColor;

        // The owner's colour is the reference value, as for BackColor. With no owner yet,
        // Control.DefaultForeColor is used.
        return !c.Equals(control != null ? control.ForeColor : Control.DefaultForeColor);
    }

    protected virtual void ResetForeColor()
    {
        Control.ResetForeColor();

    }
    #endregion

    #region Focus

    /// <summary>
    /// Gets or sets whether the hosted control raises validation events.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.CausesValidation", "Indicates whether the hosted control raises validation events.")]
    [DefaultValue(true)]
    public bool CausesValidation
    {
        get
        {
            return Control.CausesValidation;
        }
        set
        {
            Control.CausesValidation = value;
        }
    }

	/// <summary>
    /// Gets a value indicating whether the control can receive focus.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanFocus
    {
        get
        {
            return Control.CanFocus;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the control can be selected.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanSelect
    {
        get
        {
            return Control.CanSelect;
        }
    }
    #endregion

    #region Font
    /// <summary>
    /// Gets or sets the font of the text displayed by the control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.Font", "The font used to display text in the hosted control.")]
    public virtual Font Font
    {
        get
        {
            return Control.Font;
        }
        set
        {
            Control.Font = value;
        }
    }

    protected virtual bool ShouldSerializeFont()
    {
        Control control = OwnerControl;
        Font f = Font;

		// The owner's font is the reference value. Without an owner, Control.DefaultFont decides
		// whether the font is written.
		return !f.Equals(control != null ? control.Font : Control.DefaultFont);
    }

    protected virtual void ResetFont()
    {
        Control.ResetFont();
    }
    #endregion

    #region RightToLeft

    /// <summary>
    /// Gets or sets a value indicating whether control's elements are aligned
    /// to support locales using right-to-left fonts.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.RightToLeft", "Indicates whether the hosted control should draw right-to-left for RTL languages.")]
    public virtual RightToLeft RightToLeft
    {
        get
        {
            return Control.RightToLeft;
        }
        set
        {
            Control.RightToLeft = value;
        }
    }

    protected virtual bool ShouldSerializeRightToLeft()
    {
        Control control = OwnerControl;
        RightToLeft rtol = RightToLeft;

        // Without an owner, RightToLeft.No is treated as the default.
        return !rtol.Equals((control != null ? control.RightToLeft : RightToLeft.No));
    }

    protected virtual void ResetRightToLeft()
    {
        Control.ResetRightToLeft();
    }

    #endregion

    #region Text
    /// <summary>
    /// Gets or sets the text associated with the control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.Text", "Gets or sets the text associated with the hosted control.")]
	[DefaultValue("")]
	[Localizable(true)]
    public virtual string Text
    {
        get 
        { 
			return Control.Text; 
		}
        set 
        { 
			Control.Text = value; 
		}
    }
    #endregion

    #endregion

    #region Behavior

    /// <summary>
    /// Gets or sets a value indicating if this RibbonItem can be
    /// shown in drop down part of the More button when ribbon is simplified.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
    [DefaultValue(true)]
    public bool ShowInMore
    {
        get
        {
            // The flag lives on the ribbon element, which reads it when the ribbon is simplified.
            return HostElement._isShowInMore;
        }
        set
        {
            HostElement._isShowInMore = value;
        }
    }

    /// <summary>
    /// Gets or sets current state of RibbonElement.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override SupportedGroupSizing SupportedGroupSizing
    {
        get 
        {
            // A hosted control accepts every group sizing. The setter ignores assigned values, so
            // this property never changes.
            return SupportedGroupSizing.Any;
        }
        set 
        {
        }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Sets input focus to the control or the first child 
    /// control contained in the hosted control.
    /// </summary>
    public bool Focus()
    {
        // Returns the result of Control.Focus, which is false when the control cannot take focus.
        return Control.Focus();
    }
    #endregion

    #endregion // Public accessors 

    #region Private and Protected Methods

    /// <summary>
    /// Every handler added here must be removed in OnUnsubscribeControlEvents. An override that
    /// adds events must remove them there too, or the control keeps a reference to this host.
    /// </summary>
    protected virtual void OnSubscribeControlEvents(Control control)
    {
        control.Click += XControlHostElement_OnClick;
        control.BackColorChanged += XControlHostElement_OnBackColorChanged;
        control.DoubleClick += XControlHostElement_OnDoubleClick;
        control.DragDrop += XControlHostElement_OnDragDrop;
        control.DragEnter += XControlHostElement_OnDragEnter;
        control.DragLeave += XControlHostElement_OnDragLeave;
        control.DragOver += XControlHostElement_OnDragOver;
        control.Enter += XControlHostElement_OnEnter;
        control.EnabledChanged += XControlHostElement_OnEnabledChanged;
        control.ForeColorChanged += XControlHostElement_OnForeColorChanged;
        control.GiveFeedback += XControlHostElement_OnGiveFeedback;
        control.GotFocus += XControlHostElement_OnGotFocus;
        control.Leave += XControlHostElement_OnLeave;
        control.LostFocus += XControlHostElement_OnLostFocus;
        control.KeyDown += XControlHostElement_OnKeyDown;
        control.KeyPress += XControlHostElement_OnKeyPress;
        control.KeyUp += XControlHostElement_OnKeyUp;
        control.MouseDown += XControlHostElement_OnMouseDown;
        control.MouseEnter += XControlHostElement_OnMouseEnter;
        control.MouseHover += XControlHostElement_OnMouseHover;
        control.MouseLeave += XControlHostElement_OnMouseLeave;
        control.MouseMove += XControlHostElement_OnMouseMove;
        control.MouseUp += XControlHostElement_OnMouseUp;
        control.Paint += XControlHostElement_OnPaint;
        control.QueryContinueDrag += XControlHostElement_OnQueryContinueDrag;
        // Resize also updates the host's height layout before it is forwarded, so a subclass must
        // keep this subscription.
        control.Resize += XControlHostElement_OnResize;
        control.RightToLeftChanged += XControlHostElement_OnRightToLeftChanged;
        control.TextChanged += XControlHostElement_OnTextChanged;
        control.VisibleChanged += XControlHostElement_OnVisibleChanged;
        control.Validating += XControlHostElement_OnValidating;
        control.Validated += XControlHostElement_OnValidated;
    }

    /// <summary>
    /// This must mirror OnSubscribeControlEvents exactly. Removing a handler that was never added
    /// is harmless, but a missed one stays attached.
    /// </summary>
    protected virtual void OnUnsubscribeControlEvents(Control control)
    {
        control.Click -= XControlHostElement_OnClick;
        control.BackColorChanged -= XControlHostElement_OnBackColorChanged;
        control.DoubleClick -= XControlHostElement_OnDoubleClick;
        control.DragDrop -= XControlHostElement_OnDragDrop;
        control.DragEnter -= XControlHostElement_OnDragEnter;
        control.DragLeave -= XControlHostElement_OnDragLeave;
        control.DragOver -= XControlHostElement_OnDragOver;
        control.Enter -= XControlHostElement_OnEnter;
        control.EnabledChanged -= XControlHostElement_OnEnabledChanged;
        control.ForeColorChanged -= XControlHostElement_OnForeColorChanged;
        control.GiveFeedback -= XControlHostElement_OnGiveFeedback;
        control.GotFocus -= XControlHostElement_OnGotFocus;
        control.Leave -= XControlHostElement_OnLeave;
        control.LostFocus -= XControlHostElement_OnLostFocus;
        control.KeyDown -= XControlHostElement_OnKeyDown;
        control.KeyPress -= XControlHostElement_OnKeyPress;
        control.KeyUp -= XControlHostElement_OnKeyUp;
        control.MouseDown -= XControlHostElement_OnMouseDown;
        control.MouseEnter -= XControlHostElement_OnMouseEnter;
        control.MouseHover -= XControlHostElement_OnMouseHover;
        control.MouseLeave -= XControlHostElement_OnMouseLeave;
        control.MouseMove -= XControlHostElement_OnMouseMove;
        control.MouseUp -= XControlHostElement_OnMouseUp;
        control.Paint -= XControlHostElement_OnPaint;
        control.QueryContinueDrag -= XControlHostElement_OnQueryContinueDrag;
        control.Resize -= XControlHostElement_OnResize;
        control.RightToLeftChanged -= XControlHostElement_OnRightToLeftChanged;
        control.TextChanged -= XControlHostElement_OnTextChanged;
        control.VisibleChanged -= XControlHostElement_OnVisibleChanged;
        control.Validating -= XControlHostElement_OnValidating;
        control.Validated -= XControlHostElement_OnValidated;
    }
    #endregion

    #region XControlHostElement's Virtual Methods Production
    /// <summary>
    /// Occurs when the control is validating.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.Validating", "Fires to validate the contents of the hosted control before it loses focus.")]
    public event CancelEventHandler Validating;

    /// <summary>
    /// Every forwarded event is raised with this host as sender, not the hosted control, so
    /// handlers see the ribbon item.
    /// </summary>
    protected virtual void OnValidating(CancelEventArgs e)
    {
        if (Validating != null)
        {
            Validating(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is finished validating.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.Validated", "Fires after the contents of the hosted control have been validated.")]
    public event EventHandler Validated;

    protected virtual void OnValidated(EventArgs e)
    {
        if (Validated != null)
        {
            Validated(this, e);
        }
    }

    /// <summary>
    /// Occurs when a key is pressed while focus is on this control.
    /// </summary>
    [C1Category("Key")]
    [C1Description("RibbonControlHost.KeyDown", "Fires when a key is pressed while the hosted control has focus.")]
    public event KeyEventHandler KeyDown;

    protected virtual void OnKeyDown(KeyEventArgs e)
    {
        if (KeyDown != null)
        {
            KeyDown(this, e);
        }
    }

    /// <summary>
    /// Occurs when a key is pressed while focus is on this control.
    /// </summary>
    [C1Category("Key")]
    [C1Description("RibbonControlHost.KeyPress", "Fires when a key is pressed while the hosted control has focus.")]
    public event KeyPressEventHandler KeyPress;

    protected virtual void OnKeyPress(KeyPressEventArgs e)
    {
        if (KeyPress != null)
        {
            KeyPress(this, e);
        }
    }

    /// <summary>
    /// Occurs when a key is released while focus is on this control.
    /// </summary>
    [C1Category("Key")]
    [C1Description("RibbonControlHost.KeyUp", "Fires when a key is released while the hosted control has focus.")]
    public event KeyEventHandler KeyUp;

    protected virtual void OnKeyUp(KeyEventArgs e)
    {
        if (KeyUp != null)
        {
            KeyUp(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control receives the focus.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.GotFocus", "Fires when the hosted control receives the focus.")]
    public event EventHandler GotFocus;

    protected virtual void OnGotFocus(EventArgs e)
    {
        if (GotFocus != null)
        {
            GotFocus(this, e);
        }
    }

    /// <summary>
    /// Occurs when the focus is off the control.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.LostFocus", "Fires when the hosted control loses the focus.")]
    public event EventHandler LostFocus;

    protected virtual void OnLostFocus(EventArgs e)
    {
        if (LostFocus != null)
        {
            LostFocus(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is clicked.
    /// </summary>
    [C1Category("Action")]
    [C1Description("RibbonControlHost.Click", "Fires when the hosted control is clicked.")]
    public event EventHandler Click;

    protected virtual void OnClick(EventArgs e)
    {
        if (Click != null)
        {
            Click(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is double-clicked.
    /// </summary>
    [C1Category("Action")]
    [C1Description("RibbonControlHost.DoubleClick", "Fires when the hosted control is double-clicked.")]
    public event EventHandler DoubleClick;

    protected virtual void OnDoubleClick(EventArgs e)
    {
        if (DoubleClick != null)
        {
            DoubleClick(this, e);
        }
    }

    /// <summary>
    /// Occurs when the Text property has been changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.TextChanged", "Fires when the value of the Text property changes.")]
    public event EventHandler TextChanged;

    protected virtual void OnTextChanged(EventArgs e)
    {
        if (TextChanged != null)
        {
            TextChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the control and a mouse button is pressed.
    /// </summary>
    [C1Category("Mouse")]
    [C1Description("RibbonControlHost.MouseDown", "Fires when the user presses a mouse button on the hosted control.")]
    public event MouseEventHandler MouseDown;

    protected virtual void OnMouseDown(MouseEventArgs e)
    {
        if (MouseDown != null)
        {
            MouseDown(this, e);
        }
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over the control.
    /// </summary>
    [C1Category("Mouse")]
    [C1Description("RibbonControlHost.MouseMove", "Fires when the user moves the mouse over the hosted control.")]
    public event MouseEventHandler MouseMove;

    protected virtual void OnMouseMove(MouseEventArgs e)
    {
        if (MouseMove != null)
        {
            MouseMove(this, e);
        }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the control and a mouse button is released.
    /// </summary>
    [C1Category("Mouse")]
    [C1Description("RibbonControlHost.MouseUp", "Fires when the user releases a mouse button over the hosted control.")]
    public event MouseEventHandler MouseUp;

    protected virtual void OnMouseUp(MouseEventArgs e)
    {
        if (MouseUp != null)
        {
            MouseUp(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is resized.
    /// </summary>
    [C1Category("Layout")]
    [C1Description("RibbonControlHost.Resize", "Fires when the hosted control is resized.")]
    public event EventHandler Resize;

    protected virtual void OnResize(EventArgs e)
    {
        if (Resize != null)
        {
            Resize(this, e);
        }
    }

    /// <summary>
    /// Occurs when the BackColor property value has changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.BackColorChanged", "Fires when the value of the BackColor property changes.")]
    public event EventHandler BackColorChanged;

    protected virtual void OnBackColorChanged(EventArgs e)
    {
        if (BackColorChanged != null)
        {
            BackColorChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the ForeColor property value has changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.ForeColorChanged", "Fires when the value of the ForeColor property changes.")]
    public event EventHandler ForeColorChanged;

    protected virtual void OnForeColorChanged(EventArgs e)
    {
        if (ForeColorChanged != null)
        {
            ForeColorChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the RightToLeft property value changes.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.RightToLeftChanged", "Fires when the value of the RightToLeft property changes.")]
    public event EventHandler RightToLeftChanged;

    protected virtual void OnRightToLeftChanged(EventArgs e)
    {
        if (RightToLeftChanged != null)
        {
            RightToLeftChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is entered.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.Enter", "Fires when the hosted control is entered.")]
    public event EventHandler Enter;

    protected virtual void OnEnter(EventArgs e)
    {
        if (Enter != null)
        {
            Enter(this, e);
        }
    }

    /// <summary>
    /// Occurs while the focus is leaving the control.
    /// </summary>
    [C1Category("Focus")]
    [C1Description("RibbonControlHost.Leave", "Fires when the input focus leaves the hosted control.")]
    public event EventHandler Leave;
    protected virtual void OnLeave(EventArgs e)
    {
        if (Leave != null)
        {
            Leave(this, e);
        }
    }

    /// <summary>
    /// Occurs when the mouse pointer hovers over the control.
    /// </summary>
    [C1Category("Mouse")]
    [C1Description("RibbonControlHost.MouseHover", "Fires when the mouse pointer hovers over the hosted control.")]
    public event EventHandler MouseHover;

    protected virtual void OnMouseHover(EventArgs e)
    {
        if (MouseHover != null)
        {
            MouseHover(this, e);
        }
    }

    /// <summary>
    /// Occurs when the control is redrawn.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonControlHost.Paint", "Fires when the hosted control is redrawn.")]
    public event PaintEventHandler Paint;

    protected virtual void OnPaint(PaintEventArgs e)
    {
        if (Paint != null)
        {
            Paint(this, e);
        }
    }

    /// <summary>
    /// Occurs when the visible property has been changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.VisibleChanged", "Fires when the value of the Visible property changes.")]
    public event EventHandler VisibleChanged;
    protected virtual void OnVisibleChanged(EventArgs e)
    {
        if (VisibleChanged != null)
        {
            VisibleChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the Enabled property value has changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonControlHost.EnabledChanged", "Fires when the value of the Enabled property changes.")]
    public event EventHandler EnabledChanged;

    protected virtual void OnEnabledChanged(EventArgs e)
    {
        if (EnabledChanged != null)
        {
            EnabledChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when a drag-and-drop operation completes.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.DragDrop", "Fires when the user drags an item and the user releases the mouse button, indicating that the item should be dropped into the hosted control.")]
    public event DragEventHandler DragDrop;

    protected virtual void OnDragDrop(DragEventArgs e)
    {
        if (DragDrop != null)
        {
            DragDrop(this, e);
        }
    }

    /// <summary>
    /// Occurs when an object is dragged into the control's bounds.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.DragEnter", "Fires when the user drags an item into the client area of the hosted control.")]
    public event DragEventHandler DragEnter;

    protected virtual void OnDragEnter(DragEventArgs e)
    {
        if (DragEnter != null)
        {
            DragEnter(this, e);
        }
    }

    /// <summary>
    /// Occurs when an object is dragged out of the control's bounds.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.DragLeave", "Fires when the user drags an item and the mouse pointer is no longer over the client area of the hosted control.")]
    public event EventHandler DragLeave;

    protected virtual void OnDragLeave(EventArgs e)
    {
        if (DragLeave != null)
        {
            DragLeave(this, e);
        }
    }

    /// <summary>
    /// Occurs when an object is dragged over the control's bounds.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.DragOver", "Fires when the user drags an item over the client area of the hosted control.")]
    public event DragEventHandler DragOver;

    protected virtual void OnDragOver(DragEventArgs e)
    {
        if (DragOver != null)
        {
            DragOver(this, e);
        }
    }

    /// <summary>
    /// Occurs during a drag-and-drop operation and enables the drag source
    /// to determine whether the drag-and-drop operation should be canceled.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.QueryContinueDrag", "Fires during a drag-and-drop operation and allows the drag source to determine whether the drag-and-drop operation should be canceled.")]
    public event QueryContinueDragEventHandler QueryContinueDrag;

    protected virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e)
    {
        if (QueryContinueDrag != null)
        {
            QueryContinueDrag(this, e);
        }
    }

    /// <summary>
    /// Raised during a drag so subscribers can change the cursor feedback.
    /// </summary>
    [C1Category("DragDrop", "Drag Drop")]
    [C1Description("RibbonControlHost.GiveFeedback", "Fires during a drag operation.")]
    public event GiveFeedbackEventHandler GiveFeedback;

    protected virtual void OnGiveFeedback(GiveFeedbackEventArgs e)
    {
        if (GiveFeedback != null)
        {
            GiveFeedback(this, e);
        }
    }
    #endregion

    #region XControlHostElement Control's Events Handlers
    /// <summary>
    /// These handlers stay attached to the control, which can outlive this item. Each one ignores
    /// events once the item is disposed.
    /// </summary>
    private void XControlHostElement_OnClick(Object sender, EventArgs e) 
	{
		if (IsDisposed) return;
		// A control that cannot be selected cannot take the click itself, so the click is also
		// passed up to the ribbon element. This happens before subscribers are notified.
		if (!Control.CanSelect) XRibbonElement.OnClickInternal();
        OnClick(e); 
	}
	
    private void XControlHostElement_OnBackColorChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnBackColorChanged(e); 
	}
	
    private void XControlHostElement_OnDoubleClick(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnDoubleClick(e); 
	}
	
    private void XControlHostElement_OnDragDrop(Object sender, DragEventArgs e) 
	{
        if (IsDisposed) return;
		OnDragDrop(e); 
	}
	
    private void XControlHostElement_OnDragEnter(Object sender, DragEventArgs e) 
	{
        if (IsDisposed) return;
		OnDragEnter(e); 
	}
	
    private void XControlHostElement_OnDragLeave(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnDragLeave(e); 
	}
	
    private void XControlHostElement_OnDragOver(Object sender, DragEventArgs e) 
	{
        if (IsDisposed) return;
		OnDragOver(e); 
	}
    
    private void XControlHostElement_OnEnter(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnEnter(e); 
	}
	
    private void XControlHostElement_OnEnabledChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnEnabledChanged(e); 
	}
	
    private void XControlHostElement_OnForeColorChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnForeColorChanged(e); 
	}
	
    private void XControlHostElement_OnGiveFeedback(Object sender, GiveFeedbackEventArgs e) 
	{
        if (IsDisposed) return;
		OnGiveFeedback(e); 
	}
	
    private void XControlHostElement_OnGotFocus(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnGotFocus(e); 
	}
	
    private void XControlHostElement_OnLeave(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnLeave(e); 
	}
	
    private void XControlHostElement_OnLostFocus(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnLostFocus(e); 
	}
	
    private void XControlHostElement_OnKeyDown(Object sender, KeyEventArgs e) 
	{
        if (IsDisposed) return;
		OnKeyDown(e); 
	}
	
    private void XControlHostElement_OnKeyPress(Object sender, KeyPressEventArgs e) 
	{
        if (IsDisposed) return;
		OnKeyPress(e); 
	}
	
    private void XControlHostElement_OnKeyUp(Object sender, KeyEventArgs e) 
	{
        if (IsDisposed) return;
		OnKeyUp(e); 
	}
	
    private void XControlHostElement_OnMouseDown(Object sender, MouseEventArgs e) 
	{
        if (IsDisposed) return;
		OnMouseDown(e); 
	}
	
    private void XControlHostElement_OnMouseEnter(Object sender, EventArgs e) 
	{
		// Mouse enter and leave go through the base item's hover handling instead of a host event,
		// and they have no disposed check.
		RaiseMouseEnter();
    }

    private void XControlHostElement_OnMouseHover(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnMouseHover(e); 
	}
	
    private void XControlHostElement_OnMouseLeave(Object sender, EventArgs e) 
	{
		RaiseMouseLeave();
    }
	
    private void XControlHostElement_OnMouseMove(Object sender, MouseEventArgs e) 
	{
        if (IsDisposed) return;
		OnMouseMove(e); 
	}
	
    private void XControlHostElement_OnMouseUp(Object sender, MouseEventArgs e) 
	{
        if (IsDisposed) return;
		OnMouseUp(e); 
	}
	
    private void XControlHostElement_OnPaint(Object sender, PaintEventArgs e) 
	{
        if (IsDisposed) return;
		OnPaint(e); 
	}
	
    private void XControlHostElement_OnQueryContinueDrag(Object sender, QueryContinueDragEventArgs e) 
	{
        if (IsDisposed) return;
		OnQueryContinueDrag(e); 
	}
	
    private void XControlHostElement_OnResize(Object sender, EventArgs e) 
	{
		if (IsDisposed) return;
		// The host's height layout is re-applied first, so it is already updated by the time
		// Resize subscribers run.
		HostElement.ApplyHeight(-1, false);
		OnResize(e); 
	}
	
    private void XControlHostElement_OnRightToLeftChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnRightToLeftChanged(e); 
	}
	
    private void XControlHostElement_OnTextChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnTextChanged(e); 
	}
	
    private void XControlHostElement_OnVisibleChanged(Object sender, EventArgs e) 
	{
        if (IsDisposed) return;
		OnVisibleChanged(e); 
	}
	
    private void XControlHostElement_OnValidating(Object sender, CancelEventArgs e) 
	{
        if (IsDisposed) return;
		OnValidating(e); 
	}
	
    private void XControlHostElement_OnValidated(Object sender, EventArgs e) 
	{ 
        if (IsDisposed) return;
		OnValidated(e);
	}
    
    /// <summary>
    /// The internal entry points let the constructor and Clone reach the overridable subscription
    /// methods, so a derived class's extra events are wired for cloned controls too.
    /// </summary>
    internal void SubscribeControlEvents(Control control)
    {
        OnSubscribeControlEvents(control);
    }

    internal void UnsubscribeControlEvents(Control control)
    {
        OnUnsubscribeControlEvents(control);
    }

    #endregion // XControlHostElement's Controls Events Handlers

    #region Private Fields
    internal ControlHostRibbonElement HostElement
    {
        get
        {
            // This cast holds because InitializeItem always assigns a ControlHostRibbonElement.
            return (ControlHostRibbonElement)XRibbonElement;
        }
    }

    private ControlHostElement ControlHostLayout
    {
        get { return HostElement.HostElement; }
    }

    #endregion // Private Fields
}
