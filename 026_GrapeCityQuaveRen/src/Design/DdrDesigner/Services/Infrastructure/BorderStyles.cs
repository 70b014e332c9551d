/*
 * Provides the localized choices for border style, width and color pickers, building each list
 * from resource keys on first use and caching it in static arrays. BorderStyleElements is an
 * immutable value holding style, width and color strings. Its static Set methods validate input
 * and replace the caller's value through ref, returning false and leaving it unchanged when the
 * input is rejected. Style lookup relies on the localized style list having the same order as the
 * BorderStyle enum, and width lookup relies on the label and value arrays being parallel.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{

  internal static class BorderStyles
  {
    /// <summary>
    /// Null means the list has not been built yet; the Ensure methods fill these on first access.
    /// </summary>
    private static string[] defaultStyles = null;
    private static string[] defaultWidths = null;
    private static string[] defaultColors = null;

    /// <summary>
    /// Order matters: ConvertStyleString casts a position in this list straight to BorderStyle, so
    /// entries must follow the enum's order.
    /// </summary>
    private static readonly ResourceKey[] borderStyles =
    {
      ResourceKey.BorderStyleNone,
      ResourceKey.BorderStyleDotted,
      ResourceKey.BorderStyleDashed,
      ResourceKey.BorderStyleSolid,
      ResourceKey.BorderStyleDouble,
      ResourceKey.BorderStyleGroove,
      ResourceKey.BorderStyleRidge,
      ResourceKey.BorderStyleInset,
      ResourceKey.BorderStyleWindowInset,
      ResourceKey.BorderStyleOutset
    };

    /// <summary>
    /// Parallel to borderWidthValues: the label at index i maps to the value at index i, so both
    /// arrays must keep the same length and order.
    /// </summary>
    private static readonly ResourceKey[] borderWidths =
    {
      ResourceKey.OneQuarter,
      ResourceKey.OneHalf,
      ResourceKey.ThreeQuarter,
      ResourceKey.One,
      ResourceKey.OneAndHalf,
      ResourceKey.TwoAndQuarter,
      ResourceKey.Three,
      ResourceKey.FourAndHalf,
      ResourceKey.Six
    };

    private static readonly string[] borderWidthValues =
    {
      ".25 pt",
      ".5 pt",
      ".75 pt",
      "1 pt",
      "1.5 pt",
      "2.25 pt",
      "3 pt",
      "4.5 pt",
      "6 pt"
    };

    /// <summary>
    /// EnsureColors shifts these by one slot to make room for the MoreColors entry, so Aqua appears
    /// at index 1 of the exposed list.
    /// </summary>
    private static readonly Color[] borderColors =
    {
      Color.Aqua,
      Color.Black,
      Color.Blue,
      Color.Fuchsia,
      Color.Gray,
      Color.Green,
      Color.Lime,
      Color.Maroon,
      Color.Navy,
      Color.Olive,
      Color.Purple,
      Color.Red,
      Color.Silver,
      Color.Teal,
      Color.White,
      Color.Yellow
    };

    public static ICollection BorderVisualStyles
    {
      get
      {
        EnsureStyles();
        return defaultStyles;
      }
    }

    public static ICollection BorderWidths
    {
      get
      {
        EnsureWidths();
        return defaultWidths;
      }
    }

    public static ICollection BorderColors
    {
      get
      {
        EnsureColors();
        return defaultColors;
      }
    }

    public static string DefaultStyle => GetString(ResourceKey.BorderStyleSolid);

    public static string DefaultWidth => CommonResources.One;

    public static string DefaultColor => Color.Black.Name;

    internal struct BorderStyleElements
    {
      private readonly string localizedStyle;
      private readonly string style;
      private readonly string width;
      private readonly string color;

      /// <summary>
      /// Keeps the text as given for display and stores the enum name for the model; an
      /// unrecognized style becomes an empty string.
      /// </summary>
      public BorderStyleElements(string localizedStyle, string width, string color)
        : this(ConvertStyleString(localizedStyle), width, color, localizedStyle)
      {
      }

      private BorderStyleElements(string style, string width, string color, string localizedStyle)
      {
        this.style = style;
        this.width = width;
        this.color = color;
        this.localizedStyle = localizedStyle;
      }

      /// <summary>
      /// A localized label maps by position, so index 3 gives the enum value 3. Otherwise the text
      /// is parsed case-insensitively as an enum name. An empty string, or text that fails to
      /// parse, returns an empty string, which callers treat as rejection.
      /// </summary>
      private static string ConvertStyleString(string style)
      {
        EnsureStyles();
        BorderStyle index;

        int pos = Array.IndexOf(defaultStyles, style);

        if (pos >= 0)
        {
          index = (BorderStyle)pos;
        }
        else if (!string.IsNullOrEmpty(style))
        {
          try
          {
            index = (BorderStyle)Enum.Parse(typeof(BorderStyle), style, true);
          }
          catch (ArgumentException)
          {
            return string.Empty;
          }
        }
        else
        {
          return string.Empty;
        }

        return index.ToString();
      }

      internal string LocalizedStyle => this.localizedStyle;

      public string Style => this.style;

      public string Width => this.width;

      public string Color => this.color;

      /// <summary>
      /// The input is kept as the localized text, and only the converted enum name decides
      /// acceptance; width and color carry over.
      /// </summary>
      public static bool SetStyle(string styleName, ref BorderStyleElements styleElements)
      {
        EnsureStyles();

        string localized = styleName;
        styleName = ConvertStyleString(styleName);

        if (string.IsNullOrEmpty(styleName))
          return false;
        else
          styleElements = new BorderStyleElements(styleName, styleElements.width, styleElements.color, localized);

        return true;
      }

      /// <summary>
      /// The width is normalized first, so a localized label such as the one at index 4 is stored
      /// as "1.5 pt".
      /// </summary>
      public static bool SetWidth(string width, ref BorderStyleElements styleElements)
      {
        EnsureWidths();
        width = ValidateWidth(width);

        if (string.IsNullOrEmpty(width))
          return false;
        else
          styleElements = new BorderStyleElements(styleElements.style, width, styleElements.color, styleElements.localizedStyle);

        return true;
      }

      /// <summary>
      /// Index 0 is the MoreColors entry, so choosing it opens a ColorChooser seeded with the
      /// current color. If the chooser does not report a valid choice, the method returns false.
      /// </summary>
      public static bool SetColor(IServiceProvider serviceProvider, string color, ref BorderStyleElements styleElements)
      {
        EnsureColors();

        if (Array.IndexOf(defaultColors, color) == 0)
        {
          ColorChooser colorChooser = new ColorChooser(serviceProvider)
          {
            Color = System.Drawing.Color.FromName(styleElements.Color)
          };
          Color newColor = colorChooser.Color;

          if (!colorChooser.IsValid)
            return false;

          color = newColor.Name;
        }

        Color c = System.Drawing.Color.FromName(color);

        // FromName gives an empty-valued color for an unknown name, so an unknown name that is not
        // a hex value is refused.
        if (c.ToArgb() == System.Drawing.Color.Empty.ToArgb() && !IsHexColor(color))
          return false;

        // For a hex string, FromName gives a named but unknown color, and ToHtml returns that name
        // as typed. The next step therefore ensures a leading "#", so "ff8800" becomes "#ff8800".
        color = ColorTranslator.ToHtml(c);

        if (c.IsNamedColor && !c.IsKnownColor && !color.StartsWith("#"))
        {
          color = "#" + color;
        }

        styleElements = new BorderStyleElements(styleElements.style, styleElements.width, color, styleElements.localizedStyle);

        return true;
      }

      /// <summary>
      /// Any number of leading '#' characters is removed. The rest must parse as hex within a uint,
      /// which allows up to eight digits.
      /// </summary>
      private static bool IsHexColor(string value)
      {
        if (string.IsNullOrEmpty(value))
          return false;

        uint parsed;
        return uint.TryParse(value.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parsed);
      }
    }      

    /// <summary>
    /// A localized label maps by position to its point value. Any other text is parsed as a Length
    /// and re-emitted in its standard form. Format or overflow errors give an empty string, the
    /// same result as empty input, and callers read that as invalid.
    /// </summary>
    public static string ValidateWidth(string width)
    {
      if (string.IsNullOrEmpty(width))
      {
        return string.Empty;
      }

      EnsureWidths();

      int pos = Array.IndexOf(defaultWidths, width);

      string newValue = string.Empty;

      if (pos >= 0)
      {
        newValue = borderWidthValues[pos];
      }
      else if (!string.IsNullOrEmpty(width))
      {
        try
        {
          newValue = new Length(width).ToString();
        }
        catch (System.FormatException)
        {
        }
        catch (System.OverflowException)
        {
        }
      }

      return newValue;
    }

    private static void EnsureWidths()
    {
      if (defaultWidths != null)
        return;

      defaultWidths = new string[borderWidths.Length];

      for (int i = 0; i < borderWidths.Length; i++)
      {
        defaultWidths[i] = GetString(borderWidths[i]);
      }

    }

    /// <summary>
    /// Slot 0 holds the MoreColors label, and the known color names follow it in borderColors
    /// order.
    /// </summary>
    private static void EnsureColors()
    {
      if (defaultColors != null)
        return;

      defaultColors = new string[borderColors.Length + 1];
      defaultColors[0] = CommonResources.MoreColors;

      for (int i = 0; i < borderColors.Length; i++)
      {
        defaultColors[i + 1] = borderColors[i].Name;
      }

    }

    /// <summary>
    /// Each label is built by GetString in array order, so a label's index equals the enum value
    /// that ConvertStyleString assigns.
    /// </summary>
    private static void EnsureStyles()
    {
      if (defaultStyles != null)
        return;

      defaultStyles = new string[borderStyles.Length];

      for (int i = 0; i < borderStyles.Length; i++)
      {
        defaultStyles[i] = GetString(borderStyles[i]);
      }

    }
  }
}
