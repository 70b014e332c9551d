using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;


namespace C1.Win.Ribbon
{
  /// <summary>
  /// Represents a data picker that allows the user to select a single item from a list of dates.
  /// </summary>
  [DefaultEvent("ValueChanged")]
  internal class RibbonDatePicker : RibbonDropDownBase, ISupportUiaContainer, IUiaComboBox
  {
    #region Members

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonDatePicker"/> class.
    /// </summary>
    public RibbonDatePicker()
        : base()
    {
    }

    #endregion

    #region Category protected methods

    #region RibbonItem overrides

    internal override void CreateElement()
    {
        XRibbonElement = new XRibbonDatePicker(this);
    }

    internal override void CreateSharedItem()
    {
        // This depends on CreateElement having already run, because XDatePicker must be non-null
        // here.
        SharedItem = new SRibbonDatePicker(XDatePicker);
    }

    internal override void AfterInitializationCore()
    {
    }

    internal override void BeforeUninitializationCore()
    {
    }

    /// <summary>
    /// Used by the designer.
    /// </summary>
    [ EditorBrowsable(EditorBrowsableState.Never) ]
    public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
    {
        // NOP
    }

    /// <summary>
    /// Updates another RibbonItem.
    /// For internal use only.
    /// </summary>
    /// <param name="src">The RibbonItem to use as the source when updating local values.</param>
    internal override void Update(RibbonItem src)
    {
        // NOP
    }

    /// <summary>
    /// Used by the designer.
    /// </summary>
    [ EditorBrowsable(EditorBrowsableState.Never) ]
    public override void InitializeNew(RibbonItemCollection collection)
    {
        Label = Strings.MiscStrings.DatePicker;
    }

    internal override RibbonItemTypeCode GetItemCode()
    {
        return RibbonItemTypeCode.DatePicker;
    }

    #endregion RibbonItem overrides

    #region RibbonDropDownBase overrides

    /// <summary>
    /// Used by the designer.
    /// </summary>
    /// <returns>Null, since this is not a data-bound RibbonDatePicker.</returns>
    [ EditorBrowsable(EditorBrowsableState.Never) ]
    public override RibbonItemCollectionBase GetItems(ItemListType listType)
    {
        // No item list exists, so designer callers must handle null.
        return null;
    }

    internal override ElementList GetElements(ItemListType listType)
    {
        // A shared empty list is returned instead of null, so element enumeration needs no null
        // check.
        return RibbonUtil.emptyList;
    }

    internal override Type[] GetEditorNewItemTypes(ItemListType listType)
    {
        return null;
    }

    internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
    {
        // No item can ever be added to this picker.
        return false;
    }

    internal override string GetContextMenuStripName()
    {
        // The context menu is identified by the label, so an empty label gives an empty name.
        return Label;
    }

    #endregion

    #endregion Category protected methods

    #region Category public methods

    #region RibbonItem overrides

    /// <summary>
    /// Populates the element from XML.
    /// </summary>
    /// <param name="node">The XmlNode containing the serialized element data.</param>
    /// <param name="rc">An object that implements the ISupportDeserialization interface.</param>
    [ EditorBrowsable(EditorBrowsableState.Never) ]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        // Common properties are read first and applied last. Everything read in between is set as
        // part of one load.
        GetCommonProperties(node);

        string value = XmlUtil.Read(node, "value", string.Empty);

        // A missing or empty value attribute means the picker was saved as empty, so the null
        // state is restored instead of a date.
        if (value.Length > 0)
        {
            // The saved value is read with the invariant culture so it round-trips with Save
            // whatever culture the machine uses. Malformed text throws here and is not caught.
            Value = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            ResetValue();
        }

        // Each default here must match the one Save omits, because Save skips any attribute equal
        // to its default. If one side changes without the other, reloaded values drift.
        Label = XmlUtil.Read(node, "label", string.Empty);
        LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
        KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
        CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
        GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
        // 80 is the value Save treats as the default, so a width of 80 is never written and comes
        // back as 80 on load.
        TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
        ReadOnly = XmlUtil.Read(node, "readOnly", false);

        value = XmlUtil.Read(node, "textAlign", string.Empty);

        if (value.Length > 0)
        {
            // Enum.Parse is case-sensitive and throws on unknown names. Save writes the name with
            // ToString, so names round-trip as long as the enum members keep their names.
            TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value);
        }
        else
        {
            // An absent attribute means Left, matching Save, which writes textAlign only when it
            // differs from Left.
            TextAlign = HorizontalAlignment.Left;
        }

        value = XmlUtil.Read(node, "dropDownAlign", string.Empty);

        if (value.Length > 0)
        {
            DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), value);
        }
        else
        {
            // An absent attribute means Default, matching Save, which writes dropDownAlign only
            // when it differs.
            DropDownAlign = DropDownAlignment.Default;
        }

        Format = XmlUtil.Read(node, "format", string.Empty);
        ShowToday = XmlUtil.Read(node, "showToday", true);

        SetCommonProperties(node);
    }

    /// <summary>
    /// Serializes the element to the provided writer.
    /// </summary>
    /// <param name="writer">The XmlTextWriter where the item is serialized.</param>
    [ EditorBrowsable(EditorBrowsableState.Never) ]
    public override void Save(XmlWriter writer)
    {
        writer.WriteStartElement("datePicker");
        WriteCommonAttributes(writer);

        // An empty picker writes no value attribute at all. Load reads that absence as the null
        // state.
        if (ShouldSerializeValue())
        {
            // The invariant culture keeps the stored text parseable by the invariant
            // DateTime.Parse in Load.
            writer.WriteAttributeString("value", Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        XmlUtil.Write(writer, "label", Label, string.Empty);
        XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
        XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
        XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
        XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
        XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
        XmlUtil.Write(writer, "readOnly", ReadOnly, false);

        if (TextAlign != HorizontalAlignment.Left)
        {
            writer.WriteAttributeString("textAlign", TextAlign.ToString());
        }

        if (DropDownAlign != DropDownAlignment.Default)
        {
            writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
        }

        XmlUtil.Write(writer, "format", Format, string.Empty);
        XmlUtil.Write(writer, "showToday", ShowToday, true);

        // Common child elements must be written after all attributes. Once a child element is
        // started, no more attributes can be added to the datePicker element.
        WriteCommonElements(writer);
        writer.WriteEndElement();
    }

    #endregion RibbonItem overrides


    #endregion Category public methods

    #region Properties

    #region Category public properties


    /// <summary>
    /// Gets or sets a value indicating whether the control can be added to the quick access toolbar.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public override bool CanBeAddedToQat
    {
        get
        {
            return base.CanBeAddedToQat;
        }
        set
        {
            base.CanBeAddedToQat = value;
        }
    }

    /// <summary>
    /// Gets or sets the label used to identify this RibbonDatePicker.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.Label", "Gets or sets the label used to identify this RibbonDatePicker.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string Label
    {
        get
        {
            return SDatePicker.Label;
        }
        set
        {
            SDatePicker.Label = value;
        }
    }

    /// <summary>
    /// Gets or sets the width of the text label.
    /// </summary>
    /// <value>Width in pixels of the text label. The default value of -1 causes the label width to be adjust automatically.</value>
    /// <remarks>
    /// The LabelWidth property serves as the width of the label portion of the RibbonDatePicker.
    /// </remarks>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
    [DefaultValue(-1)]
    [Localizable(true)]
    public int LabelWidth
    {
        get
        {
            return SDatePicker._labelWidth;
        }
        set
        {
            // Values are stored without validation. Negative numbers other than -1 are accepted as
            // given.
            SDatePicker._labelWidth = value;
        }
    }

    /// <summary>
    /// Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.
    /// </summary>
    /// <remarks>
    /// KeyTips remind the user of the keyboard shortcuts for Ribbon commands.
    /// </remarks>
    [C1Category("Behavior")]
    [ C1Description("RibbonDatePicker.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string KeyTip
    {
        get
        {
            return SDatePicker._keyTip;
        }
        set
        {
            SDatePicker._keyTip = value;
        }
    }

    /// <summary>
    /// Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.")]
    [DefaultValue(0)]
    [Localizable(true)]
    public int GapBeforeTextArea
    {
        get
        {
            return SDatePicker._gapBeforeTextArea;
        }
        set
        {
            SDatePicker._gapBeforeTextArea = value;
        }
    }

    /// <summary>
    /// Gets or sets the text displayed in the edit region of the RibbonDatePicker.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Bindable(false),
    Localizable(false)]
    public string Text
    {
        get
        {
            return XDatePicker.Text;
        }
        set
        {
            // Null is treated as empty text, which clears the value below.
            if (value == null)
            {
                value = string.Empty;
            }

            // Text that matches the current display is ignored, so writing back the shown string
            // does not reparse it or raise any events.
            if (Text != value)
            {
                DateTime dt;

                // Parsing uses the picker's own DateFormat rather than the thread culture.
                // NoCurrentDateDefault stops missing date parts from being filled in with today's
                // date.
                if (value.Length > 0 && DateTime.TryParse(value, DateFormat, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out dt))
                {
                    Value = dt;
                }
                else
                {
                    InternalSetValue(true, SDatePicker._value);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// TextChanged is raised after the element is attached so listeners see the text of the newly
    /// attached element.
    /// </summary>
    internal void AttachXRibbonItem(XRibbonDatePicker item)
    {
        SDatePicker.AttachXRibbonItem(item);
        InvokeTextChanged();
    }

    /// <summary>
    /// Gets or sets the width of RibbonDatePicker's text area. Takes effect only on Office2007Style.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.TextAreaWidth", "Gets or sets the width of RibbonDatePicker's text area.")]
    [DefaultValue(70)]
    [Localizable(true)]
    public int TextAreaWidth
    {
        get
        {
            return SDatePicker._textAreaWidth;
        }
        set
        {
            SDatePicker._textAreaWidth = value;
        }
    }

    /// <summary>
    /// Gets or sets a textual cue, or tip, that is displayed by the RibbonDatePicker to prompt the user for information.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string CueBanner
    {
        get
        {
            return SDatePicker._cueBanner;
        }
        set
        {
            SDatePicker._cueBanner = value;
        }
    }

    /// <summary>
    /// Gets or sets how text is aligned in the RibbonDatePicker.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDatePicker.TextAlign", "Gets or sets how text is aligned in the RibbonDatePicker.")]
    [ DefaultValue(HorizontalAlignment.Left)]
    [Localizable(true)]
    public HorizontalAlignment TextAlign
    {
        get
        {
            return SDatePicker._textAlign;
        }
        set
        {
            SDatePicker._textAlign = value;
        }
    }

    /// <summary>
    /// Gets or sets alignment of the drop-down portion relative to this component.
    /// </summary>
    [C1Category("Appearance")]
    [ C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
    [ DefaultValue(DropDownAlignment.Default)]
    [Localizable(true)]
    public DropDownAlignment DropDownAlign
    {
        get
        {
            return SDatePicker._dropDownAlign;
        }
        set
        {
            SDatePicker._dropDownAlign = value;
        }
    }



    /// <summary>
    /// Gets or sets the date value assigned to the component.
    /// </summary>
    [
    C1Category("Data"),
    C1Description("RibbonDatePicker.Value", "The date value assigned to the component."),
    RefreshPropertiesAttribute(RefreshProperties.Repaint),
    Bindable(true)]
    public DateTime Value
    {
        get
        {
            return SDatePicker._value;
        }
        set
        {
            // Only the date part is kept, so 2024-03-05 14:30 is stored as 2024-03-05 00:00, and
            // two times on the same day compare equal below.
            DateTime value2 = value.Date;

            // A null state always goes through the setter, even when the stored date already
            // matches, so that assigning a date to an empty picker still raises ValueChanged.
            if (SDatePicker._valueIsNull || SDatePicker._value != value2)
            {
                InternalSetValue(false, value2);
            }
            else if (SDatePicker.IsEditMode())
            {
                InvokeChangeCanceled();
            }

        }
    }
    /// <summary>
    /// When isNull is true, only the null flag is set and the stored date is left as it is. In both
    /// cases ValueChanged is raised, even if nothing actually differed.
    /// </summary>
    internal void InternalSetValue(bool isNull, DateTime value)
    {
      if (isNull)
      {
        SDatePicker._valueIsNull = true;
      }
      else
      {
        SDatePicker._value = value;
        SDatePicker._valueIsNull = false;
      }

      InvokeValueChanged();
    }

    /// <summary>
    /// Gets a value indicating whether the picker is serialized.
    /// </summary>
    /// <returns>True if the picker is serialized, false otherwise.</returns>
    protected bool ShouldSerializeValue()
    {
      // Only a non-null value is persisted. Its absence on load resets the picker to empty.
      return !this.ValueIsNull;
    }

    /// <summary>
    /// Sets the value to the default value.
    /// </summary>
    protected void ResetValue()
    {
      // Resetting clears by flag only. The last date stays stored but is not serialized while the
      // flag is set.
      ValueIsNull = true;
    }

    /// <summary>
    /// Indicates whether the selected date is null.
    /// </summary>
    [
    C1Category("Data"),
    C1Description("RibbonDatePicker.ValueIsNull", "Indicates whether the selected date is null."),
    RefreshPropertiesAttribute(RefreshProperties.Repaint),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    DefaultValue(true)]
    public bool ValueIsNull
    {
        get
        {
            return SDatePicker._valueIsNull;
        }
        set
        {
            SDatePicker._valueIsNull = value;
        }
    }

    /// <summary>
    /// Gets the formatting and culture-specific information for the RibbonDatePicker.
    /// </summary>
    [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Globalization.DateTimeFormatInfo DateFormat
    {
        get
        {
            // The format info belongs to the element, not the shared item, so it follows the
            // attached element.
            return XDatePicker._dateFormatInfo;
        }
    }

    /// <summary>
    /// Gets or sets the custom date format string.
    /// </summary>
    /// <remarks>
    /// The Format property causes the NullText property to be set to that of the format.  If you wish to change the NullText, you must do so after the Format property set operation.
    /// You can use the StandardFormat property or the Supplemental standard format codes to use standard formats without specifying all of its details.
    /// </remarks>
    [
    C1Category("Format"),
    C1Description("RibbonDatePicker.Format", "The custom date format string."),
    DefaultValue(""),
    RefreshPropertiesAttribute(RefreshProperties.Repaint),
    Localizable(true)]
    public string Format
    {
        get
        {
            return SDatePicker._format;

        }
        set
        {
            if (value == null)
            {
                value = String.Empty;
            }

            // FormatChanged is raised only on a real change, and null is compared as empty.
            if (Format != value)
            {
                SDatePicker._format = value;
                InvokeFormatChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the standard date format.
    /// </summary>
    [
    C1Category("Format"),
    C1Description("RibbonDatePicker.StandardFormat", "Sets the standard date format."),
    RefreshPropertiesAttribute(RefreshProperties.Repaint),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonDateFormat StandardFormat
    {
        get
        {
            string format = Format;

            // An empty format and "d" both read back as ShortDate. The setter writes an empty
            // string for ShortDate, so "d" never survives a set.
            if (format.Length == 0 || format == "d")
            {
                return RibbonDateFormat.ShortDate;
            }

            if (format == "D")
            {
                return RibbonDateFormat.LongDate;
            }

            // Both letter cases map to one standard format. The setter always writes the lowercase
            // form, so "M" becomes "m" only if another format is set in between.
            if (format == "m" || format == "M")
            {
                return RibbonDateFormat.MonthDay;
            }

            if (format == "y" || format == "Y")
            {
                return RibbonDateFormat.YearMonth;
            }

            // Any other string, including standard codes not listed here, reports Custom.
            return RibbonDateFormat.Custom;
        }
        set
        {
            // Setting the format it already reports does nothing, so an existing "d", "M" or "Y"
            // string is kept.
            if (value != StandardFormat)
            {
                // Custom has no case, so assigning Custom leaves Format unchanged. A custom format
                // can only be set through Format.
                switch (value)
                {
                    case RibbonDateFormat.ShortDate:
                        Format = String.Empty;
                        break;
                    case RibbonDateFormat.LongDate:
                        Format = "D";
                        break;
                    case RibbonDateFormat.MonthDay:
                        Format = "m";
                        break;
                    case RibbonDateFormat.YearMonth:
                        Format = "y";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the format is serialized.
    /// </summary>
    /// <returns>True if the format is serialized, false otherwise.</returns>
    protected bool ShouldSerializeStandardFormat()
    {
      // StandardFormat is derived entirely from Format, so only Format is persisted.
      return false;
    }


    /// <summary>
    /// Gets or sets a value indicating whether the today date is displayed at the bottom of the Calendar.
    /// </summary>
    [
    C1Category("Appearance"),
    C1Description("RibbonDatePicker.ShowToday", "Indicates whether the today date is displayed at the bottom of the Calendar."),
    DefaultValue(true)]
    public bool ShowToday
    {
        get
        {
            return SDatePicker._showToday;
        }
        set
        {
            SDatePicker._showToday = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the contents of the component can be changed.
    /// </summary>
    [
    C1Category("Behavior"),
    C1Description("RibbonDatePicker.ReadOnly", "Indicates whether the contents of the component can be changed."),
    DefaultValue(false)]
    public bool ReadOnly
    {
        get
        {
            return SDatePicker._readOnly;
        }
        set
        {
            SDatePicker._readOnly = value;
        }

    }
    /// <summary>
    /// Gets or sets the shortcut menu associated with the RibbonDatePicker.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Advanced)]
    public ContextMenuStrip ContextMenuStrip
    {
        get
        {
            return SDatePicker._contextMenuStrip;
        }
        set
        {
            SDatePicker._contextMenuStrip = value;
        }
    }

    /// <summary>
    /// Gets a reference to the control's TextBox.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Advanced)]
    public TextBox TextBox
    {
        get
        {
            return XDatePicker._textBox;
        }
    }

    /// <summary>
    /// Gets or sets the large image associated with this object.
    /// </summary>
    [
    Browsable(false),
    EditorBrowsable(EditorBrowsableState.Never),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override System.Drawing.Image LargeImage
    {
        get
        {
            // Large images are not supported. Assigned values are discarded and reads always
            // return null.
            return null;
        }
        set
        {
            // NOP
        }
    }

    /// <summary>
    /// Gets the collection of items which the user can select.
    /// </summary>
    [
    Browsable(false),
    EditorBrowsable(EditorBrowsableState.Never),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonItemCollection Items
    {
        get
        {
            // The item collection is always null. ShouldSerializeItems keeps the designer from
            // persisting it.
            return null;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the collecion of items that the user can select is serialized.
    /// </summary>
    /// <returns>True if the items is serializable, false otherwise.</returns>
    protected override bool ShouldSerializeItems()
    {
      return false;
    }

    /// <summary>
    /// Determines the horizontal position of this component's small image and/or text.
    /// </summary>
    [
    Browsable(false),
    EditorBrowsable(EditorBrowsableState.Never),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override TextImageRelation TextImageRelation
    {
        get
        {
            // Layout is fixed as Automatic. Assignments are ignored.
            return TextImageRelation.Automatic;
        }
        set
        {
            // NOP
        }
    }

    #endregion

    #region Category events

    #region Focus


    /// <summary>
    /// Event raised when the RibbonDatePicker receives focus.
    /// </summary>
    [C1Category("Focus")]
    [ C1Description("RibbonDatePicker.GotFocus", "Occurs when the RibbonDatePicker receives focus.")]
    public event EventHandler GotFocus
    {
        add
        {
            SDatePicker.GotFocus += value;
        }
        remove
        {
            // The shared item may already be gone during teardown, so removal is guarded while add
            // is not.
            if (SDatePicker != null)
            {
                SDatePicker.GotFocus -= value;
            }
        }
    }

    /// <summary>
    /// Raises the GotFocus event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnGotFocus(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_GotFocus();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeGotFocus()
    {
      // Events are not raised on a disposed item. Focus events are also passed on as ribbon-level
      // events.
      if (!this.IsDisposed)
      {
        OnGotFocus(EventArgs.Empty);
        RibbonEvent(RibbonEventType.GotFocus);
      }
    }

    #endregion

    #region Focus

    /// <summary>
    /// Event raised when the RibbonDatePicker loses focus.
    /// </summary>
    [C1Category("Focus")]
    [ C1Description("RibbonDatePicker.LostFocus", "Occurs when the RibbonDatePicker loses focus.")]
    public event EventHandler LostFocus
    {
        add
        {
            SDatePicker.LostFocus += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.LostFocus -= value;
            }
        }
    }

    /// <summary>
    /// Raises the LostFocus event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnLostFocus(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_LostFocus();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeLostFocus()
    {
      if (!this.IsDisposed)
      {
        OnLostFocus(EventArgs.Empty);
        RibbonEvent(RibbonEventType.LostFocus);
      }
    }

    #endregion

    #region Key


    /// <summary>
    /// Event raised when a key is first pressed.
    /// </summary>
    [C1Category("Key")]
    [ C1Description("RibbonDatePicker.KeyDown", "Occurs when a key is first pressed.")]
    public event KeyEventHandler KeyDown
    {
        add
        {
            SDatePicker.KeyDown += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.KeyDown -= value;
            }
        }
    }

    /// <summary>
    /// Raises the KeyDown event.
    /// </summary>
    /// <param name="e">A KeyEventArgs that contains the event data.</param>
    protected virtual void OnKeyDown(KeyEventArgs e)
    {
      KeyEventHandler eh = SDatePicker.GetHandler_KeyDown();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeKeyDown(KeyEventArgs e)
    {
      // Key events are raised only to direct listeners and produce no ribbon-level event.
      if (!this.IsDisposed)
      {
        OnKeyDown(e);
      }
    }


    /// <summary>
    /// Event raised when a character, space or backspace key is pressed.
    /// </summary>
    [C1Category("Key")]
    [ C1Description("RibbonDatePicker.KeyPress", "Occurs when the user presses and releases a key.")]
    public event KeyPressEventHandler KeyPress
    {
        add
        {
            SDatePicker.KeyPress += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.KeyPress -= value;
            }
        }
    }

    /// <summary>
    /// Raises the KeyPress event.
    /// </summary>
    /// <param name="e">A KeyPressEventArgs that contains the event data.</param>
    protected virtual void OnKeyPress(KeyPressEventArgs e)
    {
      KeyPressEventHandler eh = SDatePicker.GetHandler_KeyPress();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeKeyPress(KeyPressEventArgs e)
    {
      if (!this.IsDisposed)
      {
        OnKeyPress(e);
      }
    }

    /// <summary>
    /// Event raised when a key is released.
    /// </summary>
    [C1Category("Key")]
    [ C1Description("RibbonDatePicker.KeyUp", "Occurs when a key is released.")]
    public event KeyEventHandler KeyUp
    {
        add
        {
            SDatePicker.KeyUp += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.KeyUp -= value;
            }
        }
    }

    /// <summary>
    /// Raises the KeyUp event.
    /// </summary>
    /// <param name="e">A KeyEventArgs that contains the event data.</param>
    protected virtual void OnKeyUp(KeyEventArgs e)
    {
      KeyEventHandler eh = SDatePicker.GetHandler_KeyUp();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeKeyUp(KeyEventArgs e)
    {
      if (!this.IsDisposed)
      {
        OnKeyUp(e);
      }
    }

    #endregion

    #region PropertyChanged

    /// <summary>
    /// Event raised when the text is changed.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [ C1Description("RibbonDatePicker.TextChanged", "Event raised when the text is changed.")]
    public event EventHandler TextChanged
    {
        add
        {
            SDatePicker.TextChanged += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.TextChanged -= value;
            }
        }
    }

    /// <summary>
    /// Raises the TextChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnTextChanged(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_TextChanged();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeTextChanged()
    {
      if (!this.IsDisposed)
      {
        OnTextChanged(EventArgs.Empty);
        RibbonEvent(RibbonEventType.TextChanged);
      }
    }

    #endregion
    #region Behavior


    /// <summary>
    /// Event raised when the user commits changes to the RibbonDatePicker.
    /// </summary>
    [C1Category("Behavior")]
    [ C1Description("RibbonDatePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonDatePicker.")]
    public event EventHandler ChangeCommitted
    {
        add
        {
            SDatePicker.ChangeCommitted += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.ChangeCommitted -= value;
            }
        }
    }

    /// <summary>
    /// Raises the ChangeCommitted event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnChangeCommitted(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_ChangeCommitted();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeChangeCommitted()
    {
      if (!this.IsDisposed)
      {
        OnChangeCommitted(EventArgs.Empty);
        RibbonEvent(RibbonEventType.ChangeCommitted);
      }
    }


    /// <summary>
    /// Event raised when the user cancels changes to the RibbonDatePicker.
    /// </summary>
    [C1Category("Behavior")]
    [ C1Description("RibbonDatePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonDatePicker.")]
    public event EventHandler ChangeCanceled
    {
        add
        {
            SDatePicker.ChangeCanceled += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.ChangeCanceled -= value;
            }
        }
    }

    /// <summary>
    /// Raises the ChangeCanceled event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnChangeCanceled(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_ChangeCanceled();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeChangeCanceled()
    {
      if (!this.IsDisposed)
      {
        OnChangeCanceled(EventArgs.Empty);
        RibbonEvent(RibbonEventType.ChangeCanceled);
      }
    }

    #endregion
    #region Action

    /// <summary>
    /// Fires when the Value property changes.
    /// </summary>
    [C1Category("Action")]
    [ C1Description("RibbonDatePicker.ValueChanged", "Fires when the Value property changes.")]
    public event EventHandler ValueChanged
    {
        add
        {
            SDatePicker.ValueChanged += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.ValueChanged -= value;
            }
        }
    }

    /// <summary>
    /// Raises the ValueChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnValueChanged(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_ValueChanged();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeValueChanged()
    {
      if (!this.IsDisposed)
      {
        OnValueChanged(EventArgs.Empty);
        RibbonEvent(RibbonEventType.ValueChanged);
      }
    }

    #endregion

    /// <summary>
    /// Fires when the DateFormat property is recreated.
    /// </summary>
    [C1Category("Format")]
    [ C1Description("RibbonDatePicker.PrepareTimeFormat", "Fires when the DateFormat property is recreated.")]
    public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateFormat
    {
        add
        {
            SDatePicker.PrepareDateFormat += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.PrepareDateFormat -= value;
            }
        }
    }

    /// <summary>
    /// Raises the PrepareDateFormat event.
    /// </summary>
    /// <param name="e">A PrepareDateTimeFormatEventArgs that contains the event data.</param>
    protected virtual void OnPrepareDateFormat(PrepareDateTimeFormatEventArgs e)
    {
      // The null-conditional call skips raising when no handler is attached.
      SDatePicker.GetHandler_PrepareDateFormat()?.Invoke(this, e);
    }
    /// <summary>
    /// The event args wrap the live DateFormat object, so handlers can adjust formatting in place.
    /// </summary>
    internal void InvokePrepareDateFormat()
    {
      if (!this.IsDisposed)
      {
        OnPrepareDateFormat(new PrepareDateTimeFormatEventArgs(this.DateFormat));
      }
    }

    /// <summary>
    /// Fires when the Format property changes.
    /// </summary>
    [C1Category("PropertyChanged", "Property Changed")]
    [ C1Description("RibbonDatePicker.FormatChanged", "Fires when the Format property changes.")]
    public event EventHandler FormatChanged
    {
        add
        {
            SDatePicker.FormatChanged += value;
        }
        remove
        {
            if (SDatePicker != null)
            {
                SDatePicker.FormatChanged -= value;
            }
        }
    }

    /// <summary>
    /// Raises the FormatChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnFormatChanged(EventArgs e)
    {
      EventHandler eh = SDatePicker.GetHandler_FormatChanged();
      if (eh != null)
      {
        eh(this, e);
      }
    }
    internal void InvokeFormatChanged()
    {
      // FormatChanged, unlike ValueChanged, produces no ribbon-level event.
      if (!this.IsDisposed)
      {
        OnFormatChanged(EventArgs.Empty);
      }
    }

    #endregion Category events

    #region Private properties

    internal XRibbonDatePicker XDatePicker
    {
      get
      {
        // The element is the one created in CreateElement, so this cast holds only after that has
        // run.
        return (XRibbonDatePicker)this.XRibbonElement;
      }
    }

    /// <summary>
    /// Gets the shared RibbonDatePicker.
    /// </summary>
    private SRibbonDatePicker SDatePicker
    {
      get
      {
        // The shared item is created from XDatePicker in CreateSharedItem, so the element must
        // exist before it.
        return (SRibbonDatePicker)this.SharedItem;
      }
    }

    #endregion
#endregion Properties

#region Accessibility

    #region ISupportUiaContainer
    IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
    {
      get
      {
        List<UiaItem> ret = new List<UiaItem>();

        // The drop-down button is the only inner item exposed to screen readers. Both of the first
        // two arguments are the same drop-down element.
        var button = new UiaButton(this._uiaParent, XDatePicker.XDropDown, XDatePicker.XDropDown, null, null);
        ret.Add(button);

        return ret;
      }
    }
    #endregion ISupportUiaContainer

    #region IExpandCollapseProvider
    ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
    {
      // The expand state is reported straight from DroppedDown, so it stays in step however the
      // drop-down was opened.
      get { return DroppedDown? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed; }
    }
    #endregion

    #region IValueProvider
    string IValueProvider.Value { get { return Text; } }
    bool IValueProvider.IsReadOnly { get { return ReadOnly; } }
    /// <summary>
    /// Text set by a screen reader follows the same parsing rules as the Text property. Unparsable
    /// text empties the picker.
    /// </summary>
    void IValueProvider.SetValue(string value)
    {
      this.Text = value;
    }
    #endregion

    #region IUiaComboBox
    /// <summary>
    /// Expand and Collapse both go through the same button click, so each simply switches the
    /// drop-down to its other state.
    /// </summary>
    void IExpandCollapseProvider.Expand()
    {
      this._editor.InvokeButtonClick();
    }

    void IExpandCollapseProvider.Collapse()
    {
      this._editor.InvokeButtonClick();
    }

    bool ISelectionProvider.CanSelectMultiple { get { return false; } }

    bool ISelectionProvider.IsSelectionRequired { get { return false; } }

    /// <summary>
    /// A date picker exposes no selectable child items, so the selection is always empty.
    /// </summary>
    IRawElementProviderSimple[] ISelectionProvider.GetSelection()
    {
      return new IRawElementProviderSimple[0];
    }

    #endregion IUiaComboBox

  #endregion Accessibility
  }
}
