/*
 * Converts between PainterFactory instances and theme-name strings, so a painter choice can be
 * shown, typed and stored as text. ConvertTo turns a factory into its name through GetThemeName.
 * ConvertFrom turns a name back into a new factory, and GetStandardValues supplies the fourteen
 * factories offered as choices. The name table is written twice, once as type checks and once as a
 * switch, so the two must stay in step for a name to round-trip.
 */
using System;
using System.ComponentModel;

internal class PainterConverter : TypeConverter
{

  #region TypeConverter methods
  /// <summary>
  /// Non-string destinations and values that are not a PainterFactory, including null, are passed
  /// to the base converter.
  /// </summary>
  public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destinationType)
  {
    if (destinationType == typeof(string))
    {
      // Known factories convert to their theme names; any other PainterFactory subclass, absent
      // from the switch below, converts to its runtime type name.
      if (value is PainterFactory)
        return GetThemeName((PainterFactory)value);
    }
    return base.ConvertTo(context, culture, value, destinationType);
  }
  private static string GetThemeName(PainterFactory factory)
  {
    // Types are matched exactly rather than with is, so a subclass of a listed factory is not
    // given that factory's theme name. It falls through to its own type name, which ConvertFrom
    // does not recognise.
    Type t = factory.GetType();
    if (t == typeof(FallbackPainterFactory)) return "SystemUITheme";
    if (t == typeof(DefaultPainterFactory)) return "ClassicUITheme";
    if (t == typeof(PopupPainterFactory)) return "StandardUITheme";
    if (t == typeof(FlatPainterFactory)) return "PopupUITheme";
    if (t == typeof(ThemedPainterFactory)) return "FlatUITheme";
    if (t == typeof(PlainPainterFactory)) return "ProfessionalUITheme";
    if (t == typeof(GradientPainterFactory)) return "ActiveFlatUITheme";
    if (t == typeof(StylePainterFactory)) return "DefaultUITheme";
    if (t == typeof(SecondResourcePainterFactory)) return "Office2007BlueUITheme";
    if (t == typeof(FirstResourcePainterFactory)) return "Office2007BlackUITheme";
    if (t == typeof(ThirdResourcePainterFactory)) return "Office2007SilverUITheme";
    if (t == typeof(RadioPainterFactory)) return "Office2021DarkGrayUITheme";
    if (t == typeof(CheckPainterFactory)) return "Office2021BlackUITheme";
    if (t == typeof(TogglePainterFactory)) return "Office2021WhiteUITheme";
    return t.Name;
  }
  public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
  {
    if (value is string)
    {
      switch ((string)value)
      {
        case "SystemUITheme":
          {
            return new FallbackPainterFactory();
          }
        case "ClassicUITheme":
          {
            return new DefaultPainterFactory();
          }
        case "StandardUITheme":
          {
            return new PopupPainterFactory();
          }
        case "PopupUITheme":
          {
            return new FlatPainterFactory();
          }
        case "FlatUITheme":
          {
            return new ThemedPainterFactory();
          }
        case "ProfessionalUITheme":
          {
            return new PlainPainterFactory();
          }
        case "ActiveFlatUITheme":
          {
            return new GradientPainterFactory();
          }
        case "DefaultUITheme":
          {
            return new StylePainterFactory();
          }
        case "Office2007BlueUITheme":
          {
            return new SecondResourcePainterFactory();
          }
        case "Office2007BlackUITheme":
          {
            return new FirstResourcePainterFactory();
          }
        case "Office2007SilverUITheme":
          {
            return new ThirdResourcePainterFactory();
          }
        case "Office2021DarkGrayUITheme":
          {
            return new RadioPainterFactory();
          }
        case "Office2021BlackUITheme":
          {
            return new CheckPainterFactory();
          }
        case "Office2021WhiteUITheme":
          {
            return new TogglePainterFactory();
          }
        // An empty string means no painter is chosen, and the result is null rather than a
        // factory.
        case "":
          {
            return null;
          }
      }
    }

    // Unrecognised strings, such as a plain type name produced by GetThemeName, go to the base
    // converter along with non-string values; it cannot convert them and throws.
    return base.ConvertFrom(context, culture, value);
  }
  public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
  {
    if (sourceType == typeof(string))
      return true;

    return base.CanConvertFrom(context, sourceType);
  }
  public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
  {
    // Each call builds fourteen new factory instances, in the same order as the cases in
    // ConvertFrom.
    return new TypeConverter.StandardValuesCollection(new object[] { new FallbackPainterFactory(), new DefaultPainterFactory(), new PopupPainterFactory(), new FlatPainterFactory(), new ThemedPainterFactory(), new PlainPainterFactory(), new GradientPainterFactory(),
                                                                     new StylePainterFactory(), new SecondResourcePainterFactory(), new FirstResourcePainterFactory(), new ThirdResourcePainterFactory(), new RadioPainterFactory(), new CheckPainterFactory(), new TogglePainterFactory() });
  }
  public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
  {
    // Returning true lets editors offer the list above. Exclusivity is left to the base, so names
    // typed outside the list still reach ConvertFrom.
    return true;
  }

  #endregion
}
