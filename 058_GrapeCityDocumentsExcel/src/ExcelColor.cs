/*
 * Holds a spreadsheet color as a kind, an integer value and a tint, with Flags marking which of
 * those parts are explicitly set. The flags drive merging: Merge copies only the parts the other
 * color marks, while Intersects and Subsumes compare part by part and clear this color's own flags
 * as they go. FromString reads rgb()/rgba(), #hex and color names as RGB, and any other text as a
 * theme reference with an optional tint.
 */
using System;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
  internal struct ExcelColor : ICollectionList<ExcelColor>, IEquatable<ExcelColor>
  {
    public ColorKind Kind;
    public int Value;
    public double Tint;
    public ColorParts Flags;

    public static string ToHexString(int color)
    {
      return color.ToString("X8");
    }

    public static int ParseHex(string str)
    {
      // Parsed as unsigned so that eight digits with the top bit set fit, then cast to int:
      // FF000000 becomes -16777216 in the default unchecked context.
      return (int)Convert.ToUInt32(str, 16);
    }

    public override int GetHashCode()
    {
      int ret = 17;
      ret = 31 * ret + (byte)Kind;
      ret = 31 * ret + Value;
      ret = 31 * ret + Tint.GetHashCode();
      return ret;
    }

    public bool Equals(ExcelColor other)
    {
      return EqualsExact(other, true);
    }

    public bool EqualsExact(ExcelColor other, bool compareMask)
    {
      if (compareMask && other.Flags != Flags)
        return false;
      return Kind == other.Kind && Value == other.Value && Tint == other.Tint;
    }

    public ExcelColor Clone()
    {
      return this;
    }

    public void Merge(ExcelColor other, bool merge = true)
    {
      if (other.Flags == ColorParts.None)
        return;

      if (merge)
        DoMerge(other);
      else
        DoCombine(other);
    }

    private void DoMerge(ExcelColor other)
    {
      // Switching kind first drops the old value and tint, then copies the parts other marks.
      // Example: this is theme 4 with tint 0.4 and other is RGB with ColorType and Value set; the
      // result is RGB with other's value and tint 0.
      if ((other.Flags & ColorParts.ColorType) == ColorParts.ColorType
        && Kind != other.Kind)
      {
        Kind = other.Kind;
        Value = 0;
        Tint = 0;
      }

      if ((other.Flags & ColorParts.Value) == ColorParts.Value)
        Value = other.Value;

      if (((other.Flags & ColorParts.Tint) == ColorParts.Tint))
        Tint = other.Tint;

      Flags |= other.Flags;
    }

    private void DoCombine(ExcelColor other)
    {
      // Takes all of other, flags included, only when this color has no explicit type and other
      // has one; otherwise nothing changes.
      if ((Flags & ColorParts.ColorType) != ColorParts.ColorType
        && (other.Flags & ColorParts.ColorType) == ColorParts.ColorType)
        this = other;
    }

    public bool Intersects(ExcelColor other)
    {
      return Compare(other, false);
    }

    public bool Subsumes(ExcelColor other)
    {
      return Compare(other, true);
    }

    private bool Compare(ExcelColor other, bool merge)
    {
      // Returns false without changes unless this color has ColorType set. result is always true,
      // so composite turns true as soon as a flag is cleared; being a struct method, this changes
      // only the copy it is called on.
      bool result = true;
      bool composite = false;

      if ((Flags & ColorParts.ColorType) == ColorParts.ColorType)
      {
        bool colorTypeDiffers = (other.Flags & ColorParts.ColorType) != ColorParts.ColorType
          || Kind != other.Kind;

        if (merge)
        {
          // Subsumes path: a different type, or a set value or tint that other lacks or holds
          // differently, clears all flags; a full match changes nothing.
          if (colorTypeDiffers)
          {
            Flags = ColorParts.None;
            composite |= result;
          }
          else
          {
            if ((Flags & ColorParts.Value) == ColorParts.Value)
            {
              if (((other.Flags & ColorParts.Value) != ColorParts.Value) || Value != other.Value)
              {
                Flags = ColorParts.None;
                composite |= result;
              }
            }
            if ((Flags & ColorParts.Tint) == ColorParts.Tint)
            {
              if (((other.Flags & ColorParts.Tint) != ColorParts.Tint) || Tint != other.Tint)
              {
                Flags = ColorParts.None;
                composite |= result;
              }
            }
          }
        }
        else if (!colorTypeDiffers)
        {
          // Intersects path: each value or tint equal in both is removed, and a lone ColorType
          // left behind is cleared too. Example: both RGB with ColorType and Value and the same
          // value: Flags ends as None and the call returns true.
          if ((Flags & ColorParts.Value) == ColorParts.Value)
          {
            if (((other.Flags & ColorParts.Value) == ColorParts.Value) && Value == other.Value)
            {
              Flags &= ~ColorParts.Value;
              composite |= result;
            }
          }
          if ((Flags & ColorParts.Tint) == ColorParts.Tint)
          {
            if (((other.Flags & ColorParts.Tint) == ColorParts.Tint) && Tint == other.Tint)
            {
              Flags &= ~ColorParts.Tint;
              composite |= result;
            }
          }
          if (Flags == ColorParts.ColorType)
          {
            Flags = ColorParts.None;
            composite |= result;
          }
        }
      }

      return composite;
    }

    public void ApplyDefaults()
    {
      if (Kind == ColorKind.None)
        Flags = ColorParts.None;
      else
        Flags = ColorParts.All;
    }

    public void ResetDefaults()
    {
    }

    public void ClearFeatures()
    {
      Flags = ColorParts.None;
    }

    public void SetAllFeatures()
    {
      Flags = ColorParts.All;
    }

    public bool HasAllFeatures()
    {
      return Flags == ColorParts.All;
    }

    static readonly ILogger logger = LogHelper.GetLogger<ExcelColor>();

    public static ExcelColor FromString(string color)
    {
      string s = color;
      var result = new ExcelColor();
      // Null or empty text gives the default color with no flags set.
      if (string.IsNullOrEmpty(s))
        return result;

      if (s.StartsWith("rgb", StringComparison.Ordinal)) // rgb, rgba
      {
        // Drops the rgba/rgb text and parentheses and splits on commas. Three parts give red,
        // green and blue; a fourth part is an alpha capped at 1 and scaled by truncation, so
        // rgba(255,0,0,0.5) gets (int)(0.5 * 255) = 127. Any other part count throws after
        // logging.
        var sColor = s.Trim().Replace("rgba", "").Replace("rgb", "").Replace("(", "").Replace(")", "").Split(',');

        if (sColor.Length != 3 && sColor.Length != 4)
        {
          string errors = ResourceStrings.ExceptionJsonInvalidColorString2 + s;
          logger.LogError(errors);
          throw new ArgumentException(errors);
        }

        result.Kind = ColorKind.RGB;
        if (sColor.Length == 3)
          result.Value = Color2.FromArgb(Convert.ToInt32(sColor[0]), Convert.ToInt32(sColor[1]), Convert.ToInt32(sColor[2])).Argb;
        else
          result.Value = Color2.FromArgb((int)(Math.Min(Convert.ToDouble(sColor[3], InvariantFormats.Culture), 1) * 255),
            Convert.ToInt32(sColor[0]), Convert.ToInt32(sColor[1]), Convert.ToInt32(sColor[2])).Argb;
        result.Flags |= ColorParts.ColorType | ColorParts.Value;
      }
      else if (s.StartsWith("#", StringComparison.Ordinal))
      {
        result.Value = ParseHexColor(s);
        result.Kind = ColorKind.RGB;
        result.Flags |= ColorParts.ColorType | ColorParts.Value;
      }
      else
      {
        var names = Enum.GetNames(typeof(ColorIndex));
        // Matches ColorIndex member names ignoring case; grey and lightgrey are extra spellings
        // for Gray and LightGray.
        if (names.Any(a => a.Equals(s, StringComparison.OrdinalIgnoreCase)))
        {
          result.Kind = ColorKind.RGB;
          var color1 = new Color2((ColorIndex)(Enum.Parse(typeof(ColorIndex), char.ToUpperInvariant(s[0]) + s.Substring(1), true)));
          result.Value = color1.Argb;
        }
        else if (s.Equals("lightgrey", StringComparison.OrdinalIgnoreCase))
        {
          result.Kind = ColorKind.RGB;
          var color1 = new Color2(ColorIndex.LightGray);
          result.Value = color1.Argb;
        }
        else if (s.Equals("grey", StringComparison.OrdinalIgnoreCase))
        {
          result.Kind = ColorKind.RGB;
          var color1 = new Color2(ColorIndex.Gray);
          result.Value = color1.Argb;
        }
        else
        {
          // When ParseThemeTint returns null, Value stays 0, yet the ColorType and Value flags are
          // still set below.
          result.Kind = ColorKind.Theme;
          var t = ParseThemeTint(s);
          if (t != null)
          {
            result.Value = t.Item1;
            result.Tint = t.Item2;
            result.Flags |= ColorParts.Tint;
          }
        }

        result.Flags |= ColorParts.ColorType | ColorParts.Value;
      }

      return result;
    }

    public static int ParseHexColor(string hash)
    {
      if (hash.StartsWith("#", StringComparison.Ordinal))
      {
        var hex = hash.Substring(1);
        // 3 digits = rgb
        if (hex.Length == 3)
        {
          var sb = new StringBuilder();
          sb.Append(hex[0]);
          sb.Append(hex[0]);
          sb.Append(hex[1]);
          sb.Append(hex[1]);
          sb.Append(hex[2]);
          sb.Append(hex[2]);
          hex = sb.ToString();
        }

        uint d;
        // Alpha is always forced to FF: #f0a expands to ff00aa and gives 0xFFFF00AA, and #80FF0000
        // also comes out as 0xFFFF0000. Text without #, with non-hex characters or with a value
        // too large for 32 bits falls through to the logged ArgumentException.
        if (uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out d))
          return (int)d | unchecked((int)0xFF000000);
      }

      string errors = ResourceStrings.ExceptionInvalidArgument2 + hash;
      logger.LogError(errors);
      throw new ArgumentException(errors);
    }

    public static Tuple<int, double> ParseThemeTint(string theme)
    {
      int value = -1;
      double tint = 0;

      // Reads a name, an index and an optional tint percent. background 1/2 give 0/2, text 1/2
      // give 1/3 (any index but 1 takes the second), accent n gives n + 3, and hyperlink and
      // followedhyperlink give 10 and 11; accent 1 40 gives (4, 0.4). Tint is read only for
      // results 0 to 11, so accent 9 (12) drops it. Unknown names give (-1, 0).
      var p = theme.Split(' ');
      if (p.Length > 0)
      {
        int n = p.Length;
        if (n > 1)
        {
          if (string.IsNullOrEmpty(p[0]))
            return null;
          switch (p[0].ToLowerInvariant())
          {
            case "background":
              value = Convert.ToInt32(p[1]) == 1 ? 0 : 2;
              break;
            case "text":
              value = Convert.ToInt32(p[1]) == 1 ? 1 : 3;
              break;
            case "accent":
              value = Convert.ToInt32(p[1]) + 3;
              break;
          }
        }
        else if (n == 1)
        {
          const int hyperlink = 10;
          switch (p[0].ToLowerInvariant())
          {
            case "hyperlink":
              value = hyperlink;
              break;
            case "followedhyperlink":
              value = hyperlink + 1;
              break;
          }
        }
        if (value >= 0 && value <= 11 && n > 2)
          tint = Convert.ToDouble(p[2], InvariantFormats.Culture) / 100.0;
      }

      return new Tuple<int, double>(value, tint);
    }
  }
}
