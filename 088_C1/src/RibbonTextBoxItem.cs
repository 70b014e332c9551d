/*
 * Represents a ribbon text box whose settings and event handlers live on a shared TextBoxItem
 * reached through SharedState, while a RibbonTextBoxElement supplies the visual part and the
 * Windows Forms TextBox. InitializeItem creates the element and InitializeEvents then wraps it in
 * the shared item, so that order must hold before any property or event accessor runs. Load and
 * Save round-trip the settings as attributes of a textBox XML element, each with a default that
 * Save skips and Load restores. Every Raise method ignores disposed items and calls the matching
 * protected On method; the focus, text and commit/cancel ones also report the event to the ribbon.
 */
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Makes ChangeCommitted the event a designer picks by default for this component.
/// </summary>
[DefaultEvent("ChangeCommitted")]
internal class RibbonTextBoxItem : ImageRibbonItem
{
    public RibbonTextBoxItem() : base(null, null)
    {
    }

    internal override void InitializeItem()
    {
        // Must run before InitializeEvents, because TextBoxElement casts XRibbonElement and the
        // shared item is built around that element.
        this.XRibbonElement = new RibbonTextBoxElement(this);
    }

    internal override void InitializeEvents()
    {
        // Every property and event below reads or writes through this shared item, so it has to
        // exist before any of them is touched.
        this.SharedItem = new TextBoxItem(this.TextBoxElement);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void InitializeNew(RibbonItemCollection2 collection)
    {
        // A newly added item starts with the localized default label and all other settings at
        // their defaults.
        this.Label = Strings.MiscStrings.TextBox;
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.TextBox;
    }

    internal override string GetTextLabel()
    {
        return this.Label;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        ((RibbonItem2)this).ReadXmlAttributes(node);
        // Each Read call returns its default when the attribute is absent, and these defaults
        // match the ones Save skips, so a default value left out by Save comes back here.
        this.Label = XmlUtil.Read(node, "label", string.Empty);
        this.LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
        this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
        this.GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
        this.TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
        this.MaxLength = XmlUtil.Read(node, "maxLength", 250);
        string text = XmlUtil.Read(node, "passwordChar", string.Empty);
        // Only the first character counts: an empty attribute gives '\0' (no mask) and a value
        // such as "*x" gives '*'.
        this.PasswordChar = ((text.Length > 0) ? text[0] : '\0');
        this.UseSystemPasswordChar = XmlUtil.Read(node, "useSystemPasswordChar", false);
        this.CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
        // Goes through the Text setter, so TextChanged fires during loading only if the stored
        // text actually differs.
        this.Text = XmlUtil.Read(node, "text", string.Empty);
        this.ReadOnly = XmlUtil.Read(node, "readOnly", false);
        text = XmlUtil.Read(node, "textAlign", string.Empty);
        if (text.Length > 0)
        {
            // Enum.Parse expects the member name Save writes, such as "Center"; an unknown name
            // throws and stops the load partway, with earlier settings already applied.
            this.TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), text);
        }
        else
        {
            // A missing attribute means Left, the one alignment Save never writes.
            this.TextAlign = HorizontalAlignment.Left;
        }
        // Second attribute pass, run after all text box settings are in place.
        this.ReadXmlAttributes(node);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // Each setting becomes an attribute of this element, written only when it differs from the
        // default given as the last argument.
        writer.WriteStartElement("textBox");
        ((RibbonItem2)this).WriteXmlAttributes(writer);
        XmlUtil.Write(writer, "label", this.Label, string.Empty);
        XmlUtil.Write(writer, "labelWidth", this.LabelWidth, -1);
        XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
        XmlUtil.Write(writer, "gapBeforeTextArea", this.GapBeforeTextArea, 0);
        XmlUtil.Write(writer, "textAreaWidth", this.TextAreaWidth, 80);
        XmlUtil.Write(writer, "maxLength", this.MaxLength, 250);
        // '\0' is turned into an empty string, which equals the default and is skipped; Load maps
        // an empty value back to '\0'.
        string value = (this.PasswordChar != '\0') ? new string(this.PasswordChar, 1) : string.Empty;
        XmlUtil.Write(writer, "passwordChar", value, string.Empty);
        XmlUtil.Write(writer, "useSystemPasswordChar", this.UseSystemPasswordChar, false);
        XmlUtil.Write(writer, "cueBanner", this.CueBanner, string.Empty);
        XmlUtil.Write(writer, "text", this.Text, string.Empty);
        XmlUtil.Write(writer, "readOnly", this.ReadOnly, false);
        // Left is skipped to mirror Load, which assumes Left when the attribute is missing.
        if (this.TextAlign != HorizontalAlignment.Left)
        {
            writer.WriteAttributeString("textAlign", this.TextAlign.ToString());
        }
        this.WriteXmlAttributes(writer);
        // Closes the textBox element, so every attribute has to be written before this call.
        writer.WriteEndElement();
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.Label", "Gets or sets the label used to identify this RibbonTextBox.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string Label
    {
        get
        {
            // Stored on the shared item, not in a field of this class, as are all settings below.
            return this.SharedState.Label;
        }
        set
        {
            this.SharedState.Label = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonTextBox.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string KeyTip
    {
        get
        {
            return this.SharedState.KeyTip;
        }
        set
        {
            this.SharedState.KeyTip = value;
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.Text", "Gets or sets the text in this RibbonTextBox.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string Text
    {
        get
        {
            return this.SharedState.Text;
        }
        set
        {
            if (value == null)
            {
                // Normalizing null to empty keeps the getter from returning null and makes
                // null-after-empty count as no change.
                value = string.Empty;
            }
            // TextChanged fires only on a real change, so assigning the same text again raises
            // nothing.
            if (this.SharedState.Text != value)
            {
                this.SharedState.Text = value;
                this.RaiseTextChanged();
            }
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.TextAlign", "Gets or sets how text is aligned in the RibbonTextBox.")]
    [DefaultValue(HorizontalAlignment.Left)]
    [Localizable(true)]
    public HorizontalAlignment TextAlign
    {
        get
        {
            // Alignment is kept in the shared item's GroupSizing member.
            return this.SharedState.GroupSizing;
        }
        set
        {
            this.SharedState.GroupSizing = value;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public TextBox TextBox
    {
        get
        {
            // Returns the edit box held by the element, giving direct access to the underlying
            // Windows Forms control.
            return this.TextBoxElement.EditBox;
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
    [DefaultValue(-1)]
    [Localizable(true)]
    public int LabelWidth
    {
        get
        {
            // Kept in the shared item's Tag member; -1 is the automatic-width value and the
            // default Save skips.
            return this.SharedState.Tag;
        }
        set
        {
            this.SharedState.Tag = value;
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonTextBox appears on a RibbonGroup.")]
    [DefaultValue(0)]
    [Localizable(true)]
    public int GapBeforeTextArea
    {
        get
        {
            // Kept in the shared item's Index member; 0 is the default Save skips.
            return this.SharedState.Index;
        }
        set
        {
            this.SharedState.Index = value;
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.TextAreaWidth", "Gets or sets the width of the text area.")]
    [DefaultValue(80)]
    [Localizable(true)]
    public int TextAreaWidth
    {
        get
        {
            // Kept in the shared item's IsChecked member; 80 is the default on both load and save.
            return this.SharedState.IsChecked;
        }
        set
        {
            this.SharedState.IsChecked = value;
        }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonTextBox.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string CueBanner
    {
        get
        {
            // Kept in the shared item's IsEnabled member.
            return this.SharedState.IsEnabled;
        }
        set
        {
            this.SharedState.IsEnabled = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.MaxLength", "Gets or sets the maximum length of the string in the Text property in this RibbonTextBox.")]
    [DefaultValue(250)]
    [Localizable(true)]
    public int MaxLength
    {
        get
        {
            // Kept in the shared item's IsVisible member; 250 is the default on both load and
            // save.
            return this.SharedState.IsVisible;
        }
        set
        {
            this.SharedState.IsVisible = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.PasswordChar", "Gets or sets the character used to mask characters of a password in the RibbonTextBox.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue('\0')]
    [Localizable(true)]
    public char PasswordChar
    {
        get
        {
            // Kept in the shared item's IsParentEnabled member; '\0' means no masking character.
            return this.SharedState.IsParentEnabled;
        }
        set
        {
            this.SharedState.IsParentEnabled = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.UseSystemPasswordChar", "Gets or sets a value indicating whether the text in the RibbonTextBox should appear as the default password character.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(false)]
    public bool UseSystemPasswordChar
    {
        get
        {
            // Kept in the shared item's IsEffectivelyVisible member.
            return this.SharedState.IsEffectivelyVisible;
        }
        set
        {
            this.SharedState.IsEffectivelyVisible = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
    [DefaultValue(false)]
    public bool ReadOnly
    {
        get
        {
            // Kept in the shared item's Icons member.
            return this.SharedState.Icons;
        }
        set
        {
            this.SharedState.Icons = value;
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ContextMenuStrip ContextMenuStrip
    {
        get
        {
            // Kept in the shared item's IsLocked member and not saved to XML, as it is hidden from
            // designer serialization.
            return this.SharedState.IsLocked;
        }
        set
        {
            this.SharedState.IsLocked = value;
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Image LargeImage
    {
        get
        {
            // Always null and the setter discards its value, so a text box never shows a large
            // image.
            return null;
        }
        set
        {
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override C1.Win.Ribbon.TextImageRelation TextImageRelation
    {
        get
        {
            // Fixed at Automatic; assignments are ignored.
            return C1.Win.Ribbon.TextImageRelation.Automatic;
        }
        set
        {
        }
    }

    [C1Category("Focus")]
    [C1Description("RibbonTextBox.GotFocus", "Occurs when the text box receives focus.")]
    public event EventHandler GotFocus
    {
        add
        {
            // Handlers are stored on the shared item; adding needs SharedState to exist, while
            // removal quietly does nothing when it is null.
            this.SharedState.MouseEntered += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.MouseEntered -= value;
            }
        }
    }

    protected virtual void OnGotFocus(EventArgs e)
    {
        // Takes the current handler list from the shared item and invokes it with this item as
        // sender, so subscribers never see the shared item itself.
        EventHandler eventHandler = this.SharedState.GetMouseLeaveHandler();
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    internal void RaiseGotFocus()
    {
        // A disposed item raises nothing and sends no ribbon notification.
        if (!base.IsDisposed)
        {
            this.OnGotFocus(EventArgs.Empty);
            // The ribbon is notified only after the item's own subscribers have run.
            this.NotifyRibbonEvent(RibbonEventType.GotFocus);
        }
    }

    [C1Category("Focus")]
    [C1Description("RibbonTextBox.LostFocus", "Occurs when the text box loses focus.")]
    public event EventHandler LostFocus
    {
        add
        {
            this.SharedState.MouseLeft += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.MouseLeft -= value;
            }
        }
    }

    protected virtual void OnLostFocus(EventArgs e)
    {
        EventHandler eventHandler = this.SharedState.GetLeaveHandlers();
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    internal void RaiseLostFocus()
    {
        if (!base.IsDisposed)
        {
            // Same order as focus gain: local handlers first, then the ribbon notification.
            this.OnLostFocus(EventArgs.Empty);
            this.NotifyRibbonEvent(RibbonEventType.LostFocus);
        }
    }

    [C1Category("Key")]
    [C1Description("RibbonTextBox.KeyDown", "Occurs when a key is first pressed.")]
    public event KeyEventHandler KeyDown
    {
        add
        {
            this.SharedState.KeyDownInput += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.KeyDownInput -= value;
            }
        }
    }

    protected virtual void OnKeyDown(KeyEventArgs e)
    {
        KeyEventHandler keyEventHandler = this.SharedState.GetKeyDownHandlers();
        if (keyEventHandler != null)
        {
            keyEventHandler(this, e);
        }
    }

    internal void RaiseKeyDown(KeyEventArgs e)
    {
        if (!base.IsDisposed)
        {
            // Key events reach only this item's subscribers; unlike the focus and text events, no
            // ribbon notification follows.
            this.OnKeyDown(e);
        }
    }

    [C1Category("Key")]
    [C1Description("RibbonTextBox.KeyPress", "Occurs when the user presses and releases a key.")]
    public event KeyPressEventHandler KeyPress
    {
        add
        {
            this.SharedState.KeyPressInput += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.KeyPressInput -= value;
            }
        }
    }

    protected virtual void OnKeyPress(KeyPressEventArgs e)
    {
        KeyPressEventHandler keyPressEventHandler = this.SharedState.GetKeyPressHandlers();
        if (keyPressEventHandler != null)
        {
            keyPressEventHandler(this, e);
        }
    }

    internal void RaiseKeyPress(KeyPressEventArgs e)
    {
        if (!base.IsDisposed)
        {
            // Handlers receive the caller's KeyPressEventArgs instance, so any change they make to
            // it is visible to the caller after this returns.
            this.OnKeyPress(e);
        }
    }

    [C1Category("Key")]
    [C1Description("RibbonTextBox.KeyUp", "Occurs when a key is released.")]
    public event KeyEventHandler KeyUp
    {
        add
        {
            this.SharedState.KeyUpInput += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.KeyUpInput -= value;
            }
        }
    }

    protected virtual void OnKeyUp(KeyEventArgs e)
    {
        KeyEventHandler keyEventHandler = this.SharedState.GetKeyUpHandlers();
        if (keyEventHandler != null)
        {
            keyEventHandler(this, e);
        }
    }

    internal void RaiseKeyUp(KeyEventArgs e)
    {
        if (!base.IsDisposed)
        {
            // Same guard as the other key events: nothing happens once the item is disposed.
            this.OnKeyUp(e);
        }
    }

    [C1Category("PropertyChanged", "Property Changed")]
    [C1Description("RibbonTextBox.TextChanged", "Event raised when the text is changed.")]
    public event EventHandler TextChanged
    {
        add
        {
            this.SharedState.ToolTipText += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.ToolTipText -= value;
            }
        }
    }

    protected virtual void OnTextChanged(EventArgs e)
    {
        EventHandler eventHandler = this.SharedState.GetTextModifiedHandlers();
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    internal void RaiseTextChanged()
    {
        if (!base.IsDisposed)
        {
            // Called by the Text setter only after the new value is stored, so handlers already
            // read the new text.
            this.OnTextChanged(EventArgs.Empty);
            this.NotifyRibbonEvent(RibbonEventType.TextChanged);
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.ChangeCommitted", "Occurs when the user commits changes to the text box.")]
    public event EventHandler ChangeCommitted
    {
        add
        {
            this.SharedState.ShowCaption += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.ShowCaption -= value;
            }
        }
    }

    protected virtual void OnChangeCommitted(EventArgs e)
    {
        EventHandler eventHandler = this.SharedState.GetChangeCommitHandlers();
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    internal void RaiseChangeCommitted()
    {
        if (!base.IsDisposed)
        {
            // Subscribers run first, then the ribbon learns that the edit was committed.
            this.OnChangeCommitted(EventArgs.Empty);
            this.NotifyRibbonEvent(RibbonEventType.ChangeCommitted);
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTextBox.ChangeCanceled", "Occurs when the user cancels changes to the text box.")]
    public event EventHandler ChangeCanceled
    {
        add
        {
            this.SharedState.ShowImage += value;
        }
        remove
        {
            if (this.SharedState != null)
            {
                this.SharedState.ShowImage -= value;
            }
        }
    }

    protected virtual void OnChangeCanceled(EventArgs e)
    {
        EventHandler eventHandler = this.SharedState.GetChangeAbortHandlers();
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    internal void RaiseChangeCanceled()
    {
        if (!base.IsDisposed)
        {
            // Mirrors the commit path for canceled edits.
            this.OnChangeCanceled(EventArgs.Empty);
            this.NotifyRibbonEvent(RibbonEventType.ChangeCanceled);
        }
    }

    private RibbonTextBoxElement TextBoxElement
    {
        get
        {
            // Throws InvalidCastException if XRibbonElement is not a RibbonTextBoxElement;
            // InitializeItem always sets one.
            return (RibbonTextBoxElement)this.XRibbonElement;
        }
    }

    internal TextBoxItem SharedState
    {
        get
        {
            // Throws InvalidCastException if SharedItem is not a TextBoxItem, and is null until
            // InitializeEvents has run.
            return (TextBoxItem)this.SharedItem;
        }
    }
}
