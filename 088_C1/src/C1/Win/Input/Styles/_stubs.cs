/*
 * Declares design-time style, localization and formatting-event types for the input controls. The
 * style classes keep every setting in their base class's property store through GetProperty and
 * SetProperty, using a string key per property. Each property is paired with ShouldSerializeX and
 * ResetX methods, which the Windows Forms designer finds by name to decide what goes into
 * generated code and what its Reset command does. RangeSliderThumbStyle also pushes its values
 * onto a C1.Framework.Style and that style's state slots through ApplyToStyle. The localization
 * classes fetch each visible string from StringsManager, passing the asking getter and English
 * text, and the event-args classes carry a value and its text through a formatting step.
 */
namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Thumb appearance for a range slider: a shape, a width with an AutoWidth switch, border and
  /// corner geometry, and one StateBarStyle per interaction state, all of which ApplyToStyle copies
  /// onto a framework style.
  /// </summary>
  internal class RangeSliderThumbStyle : C1.Win.Themes.BaseC1FrameworkStyle
  {
    /// <summary>
    /// Seeds each stored key with a value of the type its getter casts to, and gives each state its
    /// own StateBarStyle instance so the Reset methods below can clear them in place.
    /// </summary>
    internal RangeSliderThumbStyle()
    {
      Width = 0;
      AutoWidth = false;
      ThumbType = C1.Win.Input.ThumbType.Rectangle;
      // Border and Corners start empty; ApplyToStyle copies these into every state of the target
      // style, so leaving them empty passes empty geometry on to all five targets.
      Border = C1.Framework.Thickness.Empty;
      Corners = C1.Framework.Corners.Empty;
      // Five separate instances, one per state; sharing one object would make a change to one
      // state show in all of them.
      Default = new StateBarStyle();
      Hot = new StateBarStyle();
      Pressed = new StateBarStyle();
      HotPressed = new StateBarStyle();
      Disabled = new StateBarStyle();
    }

    /// <summary>
    /// Copies the thumb's own Corners and Border onto one target style, then lets the matching
    /// state style write its settings on top. A null target, such as a state slot the destination
    /// does not have, is skipped and that state is left as it was.
    /// </summary>
    private void ApplyStateStyle(C1.Framework.Style style, C1.Win.Themes.BaseC1FrameworkStyle stateStyle)
    {
      if (style != null)
      {
        // Geometry goes in first, so that anything the state style sets for the same attributes
        // lands after it and wins.
        style.Corners = Corners;
        style.Border = Border;
        stateStyle.ApplyToStyle(style);
      }
    }

    /// <summary>
    /// Returns false and does nothing when dst is null; otherwise returns true once the base pass
    /// and all five state passes have run, without looking at what the base call returned.
    /// </summary>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      if (dst == null)
      {
        return false;
      }
      // The base class writes its shared settings first. The state passes below run after it, so
      // the Corners and Border they write overwrite whatever the base wrote to dst.
      base.ApplyToStyle(dst);
      // The Default state goes to dst itself rather than to a sub-style, so the resting look lives
      // on the root style while Hot, Pressed, HotPressed and Disabled go to dst's state slots.
      // Example: with a Border set on the thumb, all five targets receive that same Border before
      // each state style runs.
      ApplyStateStyle(dst, Default);
      ApplyStateStyle(dst.Hot, Hot);
      ApplyStateStyle(dst.Pressed, Pressed);
      ApplyStateStyle(dst.HotPressed, HotPressed);
      ApplyStateStyle(dst.Disabled, Disabled);
      return true;
    }

    /// <summary>
    /// Stored under the key "ThumbType"; the getter unboxes to the ThumbType enum, so the stored
    /// value has to be of that enum type.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("RangeSliderThumbStyle.ThumbType", "The value indicating the type of thumb view.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public ThumbType ThumbType
    {
      get
      {
        return (ThumbType)GetProperty("ThumbType");
      }
      set
      {
        SetProperty(value, "ThumbType");
      }
    }

    /// <summary>
    /// Windows Forms design convention: the designer calls ShouldSerializeThumbType by name and
    /// writes the property into generated code only when this returns true, that is, when the store
    /// reports a non-default value.
    /// </summary>
    protected bool ShouldSerializeThumbType()
    {
      return !IsDefaultProperty("ThumbType");
    }

    /// <summary>
    /// Also found by name; backs the designer's Reset command by handing the key back to the store.
    /// </summary>
    protected void ResetThumbType()
    {
      ResetProperty("ThumbType");
    }

    /// <summary>
    /// Flag stored under "AutoWidth"; the constructor starts it at false alongside a Width of 0.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("RangeSliderThumbStyle.AutoWidth", "")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public bool AutoWidth
    {
      get
      {
        return (bool)GetProperty("AutoWidth");
      }
      set
      {
        SetProperty(value, "AutoWidth");
      }
    }

    /// <summary>
    /// Same by-name designer pair as ThumbType, keyed on "AutoWidth".
    /// </summary>
    protected bool ShouldSerializeAutoWidth()
    {
      return !IsDefaultProperty("AutoWidth");
    }

    protected void ResetAutoWidth()
    {
      ResetProperty("AutoWidth");
    }

    /// <summary>
    /// Thumb width as an int under the key "Width"; the getter unboxes to int, so the stored value
    /// must be a boxed int.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("RangeSliderThumbStyle.Width", "Gets or sets width of the range slider thumb.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public int Width
    {
      get
      {
        return (int)GetProperty("Width");
      }
      set
      {
        SetProperty(value, "Width");
      }
    }

    protected bool ShouldSerializeWidth()
    {
      return !IsDefaultProperty("Width");
    }

    protected void ResetWidth()
    {
      ResetProperty("Width");
    }

    /// <summary>
    /// Declared virtual, unlike the other properties here, so a derived style can change how Border
    /// is read or stored; ApplyStateStyle reads it through this property, so an override also
    /// changes what gets copied to each state.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Border", "The thickness of the border around the element.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public virtual C1.Framework.Thickness Border
    {
      get
      {
        return (C1.Framework.Thickness)GetProperty("Border");
      }
      set
      {
        SetProperty(value, "Border");
      }
    }

    protected bool ShouldSerializeBorder()
    {
      return !IsDefaultProperty("Border");
    }

    protected void ResetBorder()
    {
      ResetProperty("Border");
    }

    /// <summary>
    /// Corner radii stored under "Corners" and copied, together with Border, into every target
    /// during ApplyToStyle.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Corners", "The radii of the element corners.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public C1.Framework.Corners Corners
    {
      get
      {
        return (C1.Framework.Corners)GetProperty("Corners");
      }
      set
      {
        SetProperty(value, "Corners");
      }
    }

    protected bool ShouldSerializeCorners()
    {
      return !IsDefaultProperty("Corners");
    }

    protected void ResetCorners()
    {
      ResetProperty("Corners");
    }

    /// <summary>
    /// Content visibility makes the designer write the nested StateBarStyle's own properties
    /// instead of assigning a new instance, which is why the ShouldSerialize and Reset pair below
    /// works on the existing object.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateBarStyle Default
    {
      get
      {
        return (StateBarStyle)GetProperty("Default");
      }
      set
      {
        SetProperty(value, "Default");
      }
    }

    /// <summary>
    /// Serializes only when the nested style holds any non-default setting, as reported by its
    /// IsDefault.
    /// </summary>
    protected bool ShouldSerializeDefault()
    {
      return !Default.IsDefault;
    }

    /// <summary>
    /// Resets the nested style in place; the instance created in the constructor stays assigned, so
    /// references to it held elsewhere keep seeing the same object.
    /// </summary>
    protected void ResetDefault()
    {
      Default.Reset();
    }

    /// <summary>
    /// Same pattern as Default, for the hover state; ApplyToStyle sends it to dst.Hot.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateBarStyle Hot
    {
      get
      {
        return (StateBarStyle)GetProperty("Hot");
      }
      set
      {
        SetProperty(value, "Hot");
      }
    }

    protected bool ShouldSerializeHot()
    {
      return !Hot.IsDefault;
    }

    protected void ResetHot()
    {
      Hot.Reset();
    }

    /// <summary>
    /// Same pattern, for the pressed state; ApplyToStyle sends it to dst.Pressed.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateBarStyle Pressed
    {
      get
      {
        return (StateBarStyle)GetProperty("Pressed");
      }
      set
      {
        SetProperty(value, "Pressed");
      }
    }

    protected bool ShouldSerializePressed()
    {
      return !Pressed.IsDefault;
    }

    protected void ResetPressed()
    {
      Pressed.Reset();
    }

    /// <summary>
    /// Same pattern, for pressed while hovered; ApplyToStyle sends it to dst.HotPressed.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateBarStyle HotPressed
    {
      get
      {
        return (StateBarStyle)GetProperty("HotPressed");
      }
      set
      {
        SetProperty(value, "HotPressed");
      }
    }

    protected bool ShouldSerializeHotPressed()
    {
      return !HotPressed.IsDefault;
    }

    protected void ResetHotPressed()
    {
      HotPressed.Reset();
    }

    /// <summary>
    /// Same pattern, for the disabled state; ApplyToStyle sends it to dst.Disabled.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateBarStyle Disabled
    {
      get
      {
        return (StateBarStyle)GetProperty("Disabled");
      }
      set
      {
        SetProperty(value, "Disabled");
      }
    }

    protected bool ShouldSerializeDisabled()
    {
      return !Disabled.IsDefault;
    }

    protected void ResetDisabled()
    {
      Disabled.Reset();
    }
  }
}

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Style set for a split button: the inherited button styles plus a DropDownStyle for the
  /// drop-down surface and a SplitButtonItemStyle for its entries, both stored as nested,
  /// content-serialized styles.
  /// </summary>
  internal class SplitButtonStyles : C1.Win.Input.Styles.ButtonBaseStyles, C1.Win.Input.Styles.IDropDown<DropDownStyle>
  {
    internal SplitButtonStyles(SplitButtonThemeProvider provider) : base(provider)
    {
      // Root is a backslash-separated path; the doubled backslash is a C# escape, so the stored
      // value contains a single backslash.
      Root = "C1Input\\C1SplitButton";
      // Both nested styles are created here, so ShouldSerializeDropDown and ShouldSerializeItem
      // can read IsDefault on an existing object from the start.
      DropDown = new DropDownStyle();
      Item = new SplitButtonItemStyle();
    }

    /// <summary>
    /// Typed as DropDownStyle, the same type argument the class passes to IDropDown, and stored
    /// under "DropDown".
    /// </summary>
    [C1.Win.Input.Localization.C1Description("SplitButtonStyles.DropDown", "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public DropDownStyle DropDown
    {
      get
      {
        return (DropDownStyle)GetProperty("DropDown");
      }
      set
      {
        SetProperty(value, "DropDown");
      }
    }

    protected bool ShouldSerializeDropDown()
    {
      return !DropDown.IsDefault;
    }

    /// <summary>
    /// Resets the drop-down style in place rather than assigning a fresh instance.
    /// </summary>
    protected void ResetDropDown()
    {
      DropDown.Reset();
    }

    /// <summary>
    /// Nested item style under "Item", serialized by content like DropDown.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("SplitButtonStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public SplitButtonItemStyle Item
    {
      get
      {
        return (SplitButtonItemStyle)GetProperty("Item");
      }
      set
      {
        SetProperty(value, "Item");
      }
    }

    protected bool ShouldSerializeItem()
    {
      return !Item.IsDefault;
    }

    protected void ResetItem()
    {
      Item.Reset();
    }
  }
  /// <summary>
  /// Adds an icon state style and a separator color to the inherited item style.
  /// </summary>
  internal class SplitButtonItemStyle : C1.Win.Input.Styles.ItemStyle
  {
    internal SplitButtonItemStyle()
    {
      // Only Icon is created here; SeparatorColor gets no value in this constructor.
      Icon = new StateElementStyle();
    }

    [C1.Win.Input.Localization.C1Description("SplitButtonItemStyle.Icon", "The style containing display attributes that determine the general appearance of checkbox or icon for the drop down item.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Icon
    {
      get
      {
        return (StateElementStyle)GetProperty("Icon");
      }
      set
      {
        SetProperty(value, "Icon");
      }
    }

    protected bool ShouldSerializeIcon()
    {
      return !Icon.IsDefault;
    }

    protected void ResetIcon()
    {
      Icon.Reset();
    }

    /// <summary>
    /// Read through an unboxing cast to System.Drawing.Color, so the stored value must be a boxed
    /// Color.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.SeparatorColor", "The System.Drawing.Color used to paint the separator line.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public System.Drawing.Color SeparatorColor
    {
      get
      {
        return (System.Drawing.Color)GetProperty("SeparatorColor");
      }
      set
      {
        SetProperty(value, "SeparatorColor");
      }
    }

    /// <summary>
    /// Scalar property, so the check goes to the store's default flag rather than to a nested
    /// IsDefault.
    /// </summary>
    protected bool ShouldSerializeSeparatorColor()
    {
      return !IsDefaultProperty("SeparatorColor");
    }

    protected void ResetSeparatorColor()
    {
      ResetProperty("SeparatorColor");
    }
  }
}

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Style set for the text box: one StateElementStyle per state (Default, Hot, Focused, Readonly,
  /// Disabled) plus a color for the empty mark.
  /// </summary>
  internal class TextBoxStyles : C1.Win.Input.Styles.InputEditorStyles
  {
    /// <summary>
    /// Passes a typed null provider, so this constructor builds the style set without a theme
    /// provider.
    /// </summary>
    protected TextBoxStyles() : this((C1.Win.Themes.BaseThemeProvider)null)
    {
    }

    protected internal TextBoxStyles(C1.Win.Themes.BaseThemeProvider provider) : base(provider)
    {
      Root = "C1Input\\C1TextBox";
      // Color.Empty is the System.Drawing value meaning no color is set; it is not equal to any
      // named color, Transparent included.
      MarkEmptyColor = System.Drawing.Color.Empty;
      // Each state gets its own instance; sharing one object between states would make a change to
      // one appear in all.
      Default = new StateElementStyle();
      Hot = new StateElementStyle();
      Focused = new StateElementStyle();
      Readonly = new StateElementStyle();
      Disabled = new StateElementStyle();
    }

    /// <summary>
    /// Color for the empty mark, stored under "MarkEmptyColor" and seeded to Color.Empty by the
    /// constructor.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.MarkEmptyColor", "The System.Drawing.Color used to paint the empty mark.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
    public System.Drawing.Color MarkEmptyColor
    {
      get
      {
        return (System.Drawing.Color)GetProperty("MarkEmptyColor");
      }
      set
      {
        SetProperty(value, "MarkEmptyColor");
      }
    }

    protected bool ShouldSerializeMarkEmptyColor()
    {
      return !IsDefaultProperty("MarkEmptyColor");
    }

    protected void ResetMarkEmptyColor()
    {
      ResetProperty("MarkEmptyColor");
    }

    /// <summary>
    /// Nested state style under "Default"; its ShouldSerialize and Reset pair works through the
    /// nested object's IsDefault and Reset.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Default
    {
      get
      {
        return (StateElementStyle)GetProperty("Default");
      }
      set
      {
        SetProperty(value, "Default");
      }
    }

    protected bool ShouldSerializeDefault()
    {
      return !Default.IsDefault;
    }

    protected void ResetDefault()
    {
      Default.Reset();
    }

    [C1.Win.Input.Localization.C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Hot
    {
      get
      {
        return (StateElementStyle)GetProperty("Hot");
      }
      set
      {
        SetProperty(value, "Hot");
      }
    }

    protected bool ShouldSerializeHot()
    {
      return !Hot.IsDefault;
    }

    protected void ResetHot()
    {
      Hot.Reset();
    }

    /// <summary>
    /// Same nested pattern, keyed "Focused", one of the two states this set has and
    /// RangeSliderThumbStyle lacks.
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Focused", "The style containing display attributes that determine the general appearance of the focused element on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Focused
    {
      get
      {
        return (StateElementStyle)GetProperty("Focused");
      }
      set
      {
        SetProperty(value, "Focused");
      }
    }

    protected bool ShouldSerializeFocused()
    {
      return !Focused.IsDefault;
    }

    protected void ResetFocused()
    {
      Focused.Reset();
    }

    /// <summary>
    /// Same nested pattern, keyed "Readonly".
    /// </summary>
    [C1.Win.Input.Localization.C1Description("Style.Readonly", "The style containing display attributes that determine the general appearance of the readonly element on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Readonly
    {
      get
      {
        return (StateElementStyle)GetProperty("Readonly");
      }
      set
      {
        SetProperty(value, "Readonly");
      }
    }

    protected bool ShouldSerializeReadonly()
    {
      return !Readonly.IsDefault;
    }

    protected void ResetReadonly()
    {
      Readonly.Reset();
    }

    [C1.Win.Input.Localization.C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public StateElementStyle Disabled
    {
      get
      {
        return (StateElementStyle)GetProperty("Disabled");
      }
      set
      {
        SetProperty(value, "Disabled");
      }
    }

    protected bool ShouldSerializeDisabled()
    {
      return !Disabled.IsDefault;
    }

    protected void ResetDisabled()
    {
      Disabled.Reset();
    }
  }
}

namespace C1.Win.Input.Localization
{
  /// <summary>
  /// Passes DesignStrings as the owning type to the base attribute, along with the key, for example
  /// "Style.Hot", and the English description given as the second argument.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.All)]
  internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
  {
    public C1DescriptionAttribute(string key, string description) : base(typeof(DesignStrings), key, description)
    {
    }
  }
  /// <summary>
  /// Category counterpart of C1DescriptionAttribute, also bound to DesignStrings; one constructor
  /// takes only the name, the other a separate key and name.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.All)]
  internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
  {
    public C1CategoryAttribute(string categoryName) : base(typeof(DesignStrings), categoryName)
    {
    }

    public C1CategoryAttribute(string key, string categoryName) : base(typeof(DesignStrings), key, categoryName)
    {
    }
  }

  /// <summary>
  /// Designer-facing strings grouped in nested static classes; each property getter asks
  /// StringsManager for its text.
  /// </summary>
  internal static class DesignStrings
  {
    /// <summary>
    /// Starts null until a caller assigns ResourceManager.
    /// </summary>
    private static System.Resources.ResourceManager _rm;
    /// <summary>
    /// Holds the UI culture captured by the first read of UICulture.
    /// </summary>
    private static System.Globalization.CultureInfo _ci;

    public static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        return _rm;
      }
      set
      {
        _rm = value;
      }
    }

    /// <summary>
    /// Captures CurrentUICulture on first access and returns that same culture afterwards, so a
    /// later change to the thread's UI culture is not seen here, unlike Strings.UICulture, which
    /// reads it on every call.
    /// </summary>
    public static System.Globalization.CultureInfo UICulture
    {
      get
      {
        if (_ci == null)
        {
          _ci = System.Globalization.CultureInfo.CurrentUICulture;
        }
        return _ci;
      }
    }

    /// <summary>
    /// Strings for designer actions.
    /// </summary>
    public static class Action
    {
      public static string EditItems
      {
        get
        {
          // Passes the MethodBase of this very getter (get_EditItems), so the lookup is tied to
          // the property itself rather than to a hand-typed key; the literal is the English text.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Edit Items");
        }
      }
    }

    /// <summary>
    /// Strings for the custom placeholder editor.
    /// </summary>
    public static class CustomPlaceholder
    {
      public static string CustomPlaceholderCaption
      {
        get
        {
          // Holds a {0} slot for string.Format-style formatting; formatting with '#' gives "'#'
          // Special Character", with both spaces kept.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "'{0}'  Special Character");
        }
      }

      public static string EmptyPlaceholderName
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Empty");
        }
      }

      public static string TemporaryLookupChars
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Temporary");
        }
      }
    }

    /// <summary>
    /// Strings for the generic collection editor dialog.
    /// </summary>
    public static class GenericCollectionEditor
    {
      public static string Alphabetic
      {
        get
        {
          // A & before a letter is the Windows Forms mnemonic marker, so "&Alphabetic" shows as
          // Alphabetic with A as the access key.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "&Alphabetic");
        }
      }

      public static string Categorized
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "&Categorized");
        }
      }

      public static string CollectionEditorFormat
      {
        get
        {
          // With "Items" in {0}, the text becomes "Items Collection Editor".
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "{0} Collection Editor");
        }
      }

      public static string Description
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "&Description");
        }
      }

      public static string DuplicationDetected
      {
        get
        {
          // {0} takes the name of what was duplicated.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Duplicated {0} is detected in the collection.");
        }
      }

      public static string MoveItemDown
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Move the selected item down");
        }
      }

      public static string MoveItemUp
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Move the selected item up");
        }
      }

      public static string Reset
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "&Reset");
        }
      }

      public static string Warning
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Warning");
        }
      }

      public static string Help
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Help");
        }
      }

      public static string CustomPlaceholderAddingBlocked
      {
        get
        {
          // The \n splits the message into two lines, and the inner quotes around Add are C#
          // escapes.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The CustomPlaceHolder collection cannot contain elements with the same Placeholder value.\nThe \"Add\" button is disabled while there is an item with '_' Placeholder or duplicate Placeholder values in the collection.");
        }
      }
    }
  }

  /// <summary>
  /// Runtime strings for the input controls, looked up through StringsManager in the same way as
  /// DesignStrings.
  /// </summary>
  internal static class Strings
  {
    /// <summary>
    /// Starts null until a caller assigns ResourceManager.
    /// </summary>
    private static System.Resources.ResourceManager s_ResourceManager;

    public static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        return s_ResourceManager;
      }
      set
      {
        s_ResourceManager = value;
      }
    }

    /// <summary>
    /// Unlike DesignStrings.UICulture, reads CurrentUICulture on each access without caching.
    /// </summary>
    public static System.Globalization.CultureInfo UICulture
    {
      get
      {
        return System.Globalization.CultureInfo.CurrentUICulture;
      }
    }

    /// <summary>
    /// Display words used when formatting values, such as the Yes/No and On/Off pairs.
    /// </summary>
    public static class MiscStrings
    {
      public static string StrEmptyPlaceholderName
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Empty");
        }
      }

      public static string StrFormatYesNo_Yes
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Yes");
        }
      }

      public static string StrFormatYesNo_No
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "No");
        }
      }

      public static string StrFormatOnOff_On
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "On");
        }
      }

      public static string StrFormatOnOff_Off
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Off");
        }
      }

      public static string StrIncorrectFormat
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "???");
        }
      }

      /// <summary>
      /// Builds an indexed key and looks it up against the MiscStrings type; baseName "Month" with
      /// index 3 gives "MiscStrings.Month.3", and defaultValue is passed along unchanged.
      /// </summary>
      public static string GetString(string baseName, int index, string defaultValue)
      {
        return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings.MiscStrings), string.Format("MiscStrings.{0}.{1}", baseName, index), defaultValue);
      }
    }

    /// <summary>
    /// Messages for failed input checks.
    /// </summary>
    public static class Errors
    {
      public static string ExactListError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String not found in the ExactList.");
        }
      }

      public static string WildcardError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Wildcard Error");
        }
      }

      public static string RegularExpressionError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String does not match the specified Regular expression.");
        }
      }

      public static string PrenvoZoationError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String rejected by validation before parsing.");
        }
      }

      public static string DbNullNotAllowed
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Null value is not allowed for this field.");
        }
      }

      public static string ValuesIntervalsError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value is out of range or does not belong to the list of possible values.");
        }
      }

      public static string PostValidationError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Entered value rejected by validation after parsing.");
        }
      }

      public static string ForbiddenValue
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value is not allowed, excluded from range.");
        }
      }

      public static string ParsingError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The entered string cannot be parsed.");
        }
      }

      public static string ErrFormattingError
      {
        get
        {
          // {0} receives the value that could not be formatted, shown inside literal quotes.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Unable to format value: \"{0}\".");
        }
      }
    }

    /// <summary>
    /// Messages used as exception text and error captions.
    /// </summary>
    public static class ExceptionMessages
    {
      public static string ValueNotFoundInItems
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The specified value was not found in the Items collection.");
        }
      }

      public static string MaxLengthCantBeLess0
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The MaxLength property value cannot be less than 0.");
        }
      }

      public static string WrongMaxDropDownItems
      {
        get
        {
          // string.Format(WrongMaxDropDownItems, 150) yields "Value of '150' is not valid for
          // 'MaxDropDownItems'. ..."; the range named in the text is 0 to 100.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100.");
        }
      }

      public static string CantChangeComboboxItem
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Changing the item is not possible if the ItemsDataSource property is set.");
        }
      }

      public static string CantChangeComboboxItemsCollection
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Changing the item collection is not possible if the ItemsDataSource property is set.");
        }
      }

      public static string TryToConvertNull
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Nothing (null) cannot be converted to any type.");
        }
      }

      public static string NoTypeConverter
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "TypeConverter not found for the type \"{0}\".");
        }
      }

      public static string ParsingFormatTypeError
      {
        get
        {
          // Three slots: {0} the value, {1} the destination type, {2} the format; each \n starts a
          // new line of the message.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Parsing error: Value \"{0}\" cannot be converted\nto the destination type {1}\nusing format \"{2}\".");
        }
      }

      public static string NonPrintablePromptChar
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "PromptChar must be a printable character.");
        }
      }

      public static string LongContentError
      {
        get
        {
          // {0} takes the content and {1} the mask it was too long for.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The content \"{0}\" is too long for the mask: \"{1}\".");
        }
      }

      public static string InvalidRFormat
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Formats 'r' and 'R' are used with Single and Double types only.");
        }
      }

      public static string InvalidXFormat
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Hexadecimal formats apply to integer numbers only.");
        }
      }

      public static string DBNullArg
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Increment is DbNull.");
        }
      }

      public static string ValidationError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Error occurred: {0}");
        }
      }

      public static string DuplicatePlaceholder
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "There are duplicate placeholders in the collection.");
        }
      }

      public static string EmptyPlaceholder
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Placeholders with empty PlaceHolder char are not allowed.");
        }
      }

      public static string ReservedPlaceholder
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The placeholder '{0}' is reserved as a special character.");
        }
      }

      public static string LookupCharsWanted
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Placeholders with empty LookupChars are not allowed.");
        }
      }

      public static string EmptyItemSeparator
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item separator cannot be an empty string.");
        }
      }

      public static string ValidatonErrorCaption
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Validation Error");
        }
      }

      public static string ValueOnErrorCaption
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Data Type Conversion Error");
        }
      }

      public static string ValueOnErrorSetToDbNull
      {
        get
        {
          // Two-line message; the \n separates the conversion failure from the note about DbNull.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Unable to convert ValueOnError to the destination type.\nErrorInfo.ValueOnError will be set to DbNull.");
        }
      }

      public static string EditMaskError
      {
        get
        {
          // {0} is the text and {1} the mask it failed to match.
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "\"{0}\" does not conform to the mask: \"{1}\".");
        }
      }

      public static string RegexpMaskSquareBracketsError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Format is not valid: incorrect square brackets sequence in \"{0}\".");
        }
      }

      public static string RegexpMaskFigureBracketsError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Format is not valid: incorrect figure brackets sequence in \"{0}\".");
        }
      }

      public static string RegularExpressionError
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String does not match the specified Regular expression.");
        }
      }

      public static string NullParameter
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Parameter should not be null.");
        }
      }

      public static string ExpectedSplitElementList
      {
        get
        {
          return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "SplitElementList is expected for SplitItemsPanel.");
        }
      }
    }
  }
}

namespace C1.Win.Input.Formating
{
  /// <summary>
  /// Carries a value, its target, the format description, the text involved and an error message
  /// through a formatting event. Value, Target and FormatInfo are fixed at construction, while Text
  /// and ErrorMessage stay settable so a handler can replace them.
  /// </summary>
  internal class FormatErrorEventArgs : System.EventArgs
  {
    internal FormatErrorEventArgs(object value, FormatTarget target, string text, FormatInfo formatInfo, string errorMessage)
    {
      // Parameter order differs from assignment order here; text is the third argument and
      // formatInfo the fourth.
      Value = value;
      Target = target;
      FormatInfo = formatInfo;
      Text = text;
      ErrorMessage = errorMessage;
    }

    public object Value
    {
      // Getter-only auto-property, assignable only in the constructor.
      get;
    }

    public FormatTarget Target
    {
      get;
    }

    public FormatInfo FormatInfo
    {
      get;
    }

    /// <summary>
    /// Virtual so FormatEventArgs can override it, and settable so handlers can supply replacement
    /// text.
    /// </summary>
    public virtual string Text
    {
      get;
      set;
    }

    public virtual string ErrorMessage
    {
      get;
      set;
    }
  }

  /// <summary>
  /// Same payload for a regular formatting event, starting with an empty ErrorMessage and Succeeded
  /// set to true.
  /// </summary>
  internal class FormatEventArgs : C1.Win.Input.Formating.FormatErrorEventArgs
  {
    /// <summary>
    /// Passes string.Empty rather than null, so reading ErrorMessage before any handler sets it
    /// gives an empty string.
    /// </summary>
    internal FormatEventArgs(object value, FormatTarget target, string text, FormatInfo formatInfo) : base(value, target, text, formatInfo, string.Empty)
    {
    }

    /// <summary>
    /// The initializer sets true before the constructor body runs; a handler may set it to false.
    /// </summary>
    public bool Succeeded
    {
      get;
      set;
    } = true;

    /// <summary>
    /// The overrides only forward to the base auto-properties, so reading and writing behave the
    /// same as on the base class.
    /// </summary>
    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        base.Text = value;
      }
    }

    public override string ErrorMessage
    {
      get
      {
        return base.ErrorMessage;
      }
      set
      {
        base.ErrorMessage = value;
      }
    }
  }
}
