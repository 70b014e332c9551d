/*
 * Builds a set of named per-state button styles (Default, Hot, Pressed, HotPressed, Disabled,
 * IsDefault) from a theme style object and uses them when the element is drawn. ApplyStyle must
 * run first: it fills these styles from the Accent or Subtle sub-style, or from the ButtonStyles
 * object itself for any other ButtonKind. GetActualStyle then picks one of them from the enabled,
 * pressed and hot flags. UpdateStyle copies that style's brushes and colors into the dynamic
 * "Button" style, with the border taken from the focused style when a focus cue is shown. The
 * explicit IStyledComponent members read and write the pressed and hot flags directly.
 */
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class ButtonElement2 : StyledInputPanel, IButtonElement, IStyledComponent, ITextPresentation, IStylable
{
  /// <summary>
  /// Copies border and corners to the base style, then fills each state style from its matching
  /// sub-style. Each state gets the same border width, and the DPI scaling runs after that
  /// assignment so the border is scaled with the rest.
  /// </summary>
  void ApplyButtonStyle(ButtonStyle buttonStyle)
  {
    Style.Border = buttonStyle.Border;
    Style.Corners = buttonStyle.Corners;

    ScaleToDeviceDPI(Style);

    // Default
    var styleDefault = CreateStyle("Default");
    buttonStyle.Default.ApplyToStyle(styleDefault);
    styleDefault.Border = buttonStyle.Border;
    ScaleToDeviceDPI(styleDefault);

    // Hot
    var styleHot = CreateStyle("Hot");
    buttonStyle.Hot.ApplyToStyle(styleHot);
    styleHot.Border = buttonStyle.Border;
    ScaleToDeviceDPI(styleHot);

    // Pressed
    var stylePressed = CreateStyle("Pressed");
    buttonStyle.Pressed.ApplyToStyle(stylePressed);
    stylePressed.Border = buttonStyle.Border;
    ScaleToDeviceDPI(stylePressed);

    // HotPressed
    var styleHotPressed = CreateStyle("HotPressed");
    buttonStyle.HotPressed.ApplyToStyle(styleHotPressed);
    styleHotPressed.Border = buttonStyle.Border;
    ScaleToDeviceDPI(styleHotPressed);

    // Disabled
    var styleDisabled = CreateStyle("Disabled");
    buttonStyle.Disabled.ApplyToStyle(styleDisabled);
    styleDisabled.Border = buttonStyle.Border;
    ScaleToDeviceDPI(styleDisabled);

    // IsDefault
    var styleIsDefault = CreateStyle("IsDefault");
    // IsDefault starts from the Default colors. Its border comes from the base Style, which was
    // already scaled above, so it is assigned after this scaling call and not scaled twice. Its
    // border color is borrowed from Hot.
    buttonStyle.Default.ApplyToStyle(styleIsDefault);
    ScaleToDeviceDPI(styleIsDefault);
    styleIsDefault.Border = ComputeBorderPadding(Style);
    styleIsDefault.BorderColor = styleHot.BorderColor;
  }

  /// <summary>
  /// Same sequence as ApplyButtonStyle, but it reads from the top-level ButtonStyles. ApplyStyle
  /// uses it for every kind other than Accent and Subtle.
  /// </summary>
  void ButtonsStyleSettingsChanged(ButtonStyles buttonStyleSettings)
  {
    Style.Border = buttonStyleSettings.Border;
    Style.Corners = buttonStyleSettings.Corners;

    ScaleToDeviceDPI(Style);

    // Default
    var styleDefault = CreateStyle("Default");
    buttonStyleSettings.Default.ApplyToStyle(styleDefault);
    styleDefault.Border = buttonStyleSettings.Border;
    ScaleToDeviceDPI(styleDefault);

    // Hot
    var styleHot = CreateStyle("Hot");
    buttonStyleSettings.Hot.ApplyToStyle(styleHot);
    styleHot.Border = buttonStyleSettings.Border;
    ScaleToDeviceDPI(styleHot);

    // Pressed
    var stylePressed = CreateStyle("Pressed");
    buttonStyleSettings.Pressed.ApplyToStyle(stylePressed);
    stylePressed.Border = buttonStyleSettings.Border;
    ScaleToDeviceDPI(stylePressed);

    // HotPressed
    var styleHotPressed = CreateStyle("HotPressed");
    buttonStyleSettings.HotPressed.ApplyToStyle(styleHotPressed);
    styleHotPressed.Border = buttonStyleSettings.Border;
    ScaleToDeviceDPI(styleHotPressed);

    // Disabled
    var styleDisabled = CreateStyle("Disabled");
    buttonStyleSettings.Disabled.ApplyToStyle(styleDisabled);
    styleDisabled.Border = buttonStyleSettings.Border;
    ScaleToDeviceDPI(styleDisabled);

    // IsDefault
    var styleIsDefault = CreateStyle("IsDefault");
    buttonStyleSettings.Default.ApplyToStyle(styleIsDefault);
    ScaleToDeviceDPI(styleIsDefault);
    styleIsDefault.Border = ComputeBorderPadding(Style);
    styleIsDefault.BorderColor = styleHot.BorderColor;
  }

  public override void ApplyStyle(BaseStyle style)
  {
    base.ApplyStyle(style);

    // The style passed in must be a ButtonStyles. With any other type the cast yields null and the
    // next line throws.
    var styles = style as ButtonStyles;

    Style.Name = "Button";
    Style.Padding = styles.Padding;
    Style.Margins = styles.Margins;
    Style.Font = styles.Font;

    switch (ButtonKind)
    {
      case ButtonType.Accent:
        ApplyButtonStyle(styles.Accent);
        break;

      case ButtonType.Subtle:
        ApplyButtonStyle(styles.Subtle);
        break;

      default:
        ButtonsStyleSettingsChanged(styles);
        break;
    }

    // The focused style is applied last, after all the state styles exist.
    base.ApplyFocusedStyle(style);
  }

  /// <summary>
  /// Flags are checked in priority order. Disabled wins over pressed, pressed over hot, and hot
  /// over AllowStyling. For example, an enabled, pressed and hot button gets "HotPressed". Any name
  /// other than "Button" returns null.
  /// </summary>
  protected override Style GetActualStyle(string name)
  {
    if (name == "Button")
    {
      string actualStyleName;

      if (!IsEnabled)
        actualStyleName = "Disabled";
      else if (IsPressed)
        actualStyleName = IsHot ? "HotPressed" : "Pressed";
      else if (IsHot)
        actualStyleName = "Hot";
      else if (AllowStyling)
        actualStyleName = "IsDefault";
      else
        actualStyleName = "Default";

      return GetStyle(actualStyleName);
    }

    return null;
  }

  protected override bool UpdateStyle(DynamicStyle style, Element element)
  {
    if (style.Name == "Button")
    {
      var actualStyle = GetActualStyle(style.Name);
      // With a focus cue shown, only the border and border brush come from "FocusedBorder". The
      // back brush and fore color still follow the current state style.
      var borderStyle = base.ShowFocusCue ? GetStyle("FocusedBorder") : actualStyle;

      style.BackBrushProvider = actualStyle.BackBrushProvider;

      style.Border = borderStyle.Border;
      style.BorderBrush = borderStyle.BorderBrush;
      style.ForeColor = actualStyle.ForeColor;

      style.BackImage = HostControl?.BackgroundImage;

      return true;
    }

    return base.UpdateStyle(style, element);
  }

  #region IButtonElement
  /// <summary>
  /// Setting ButtonKind only stores the value. The state styles reflect it the next time ApplyStyle
  /// runs.
  /// </summary>
  ButtonType _buttonType;

  public ButtonType ButtonKind
  {
    get => _buttonType;
    set => _buttonType = value;
  }
  #endregion

  public ButtonElement2()
  {
  }

  #region IStyledComponent
  /// <summary>
  /// UseThemeStyles is read and written through the pressed flag, so setting it changes which state
  /// style GetActualStyle picks.
  /// </summary>
  bool IStyledComponent.UseThemeStyles
  {
    get => IsPressed;

    set => IsPressed = value;
  }

  /// <summary>
  /// IsThemed maps to the hot flag in the same way.
  /// </summary>
  bool IStyledComponent.IsThemed
  {
    get => IsHot;

    set => IsHot = value;
  }

  void IStyledComponent.ResetStyle() => Invalidate();
  #endregion
}
