/*
 * Combines several format sections into one formatter. Each numeric call walks the sections in
 * array order and delegates to the first whose Context.afw(value) returns true. When none matches,
 * it returns a neutral default such as null, false, Stretch or NumberOrText. String calls instead
 * go to the section FindTextSection picks, which can only be the last one. Kind and Pattern are
 * fixed in the constructor, and the section array is never replaced.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal sealed class CompositeFormat : INumberFormatter
  {
    /// <summary>
    /// Order matters: whenever several sections would match a value, the earliest one wins.
    /// </summary>
    private readonly FormatSection[] formatSections;
    private CellFormatKind kind;

    private string pattern;

    /// <summary>
    /// True only when every section has a condition; an empty array yields true.
    /// </summary>
    public bool HasCondition
    {
      get
      {
        foreach (var section in formatSections)
        {
          if (!section.HasCondition)
            return false;
        }

        return true;
      }
    }

    /// <summary>
    /// A single section passes its own Kind through; any other count, including zero, becomes
    /// Dynamic. Kinds at or above ColorizedSections in the enum's numeric order then require a root
    /// with 3, 5 or 7 children, and any other count throws InvalidOperationException.
    /// </summary>
    public CompositeFormat(FormatSection[] sections, FormatTree tree)
    {
      formatSections = sections;
      Pattern = tree.Text;
      if (sections.Length == 1)
      {
        Kind = sections[0].Kind;
      }
      else
      {
        Kind = CellFormatKind.Dynamic;
      }

      var nodes = tree.Root.ChildNodes;
      if (Kind >= CellFormatKind.ColorizedSections)
      {
        switch (nodes.Count)
        {
          case 3:
          case 5:
          case 7:
            break;
          default:
            throw new System.InvalidOperationException("Should be processed by CustomSubFormatter.");
        }
      }
    }

    public CellFormatKind Kind { get => kind; private set => kind = value; }

    public string Pattern { get => pattern; private set => pattern = value; }

    /// <summary>
    /// With no matching section, color is set to null and the result is null, so callers must
    /// handle both.
    /// </summary>
    public string FormatWithColor(double value, out System.Nullable<PaletteColor> color)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.FormatWithColor(value, out color);
      }

      color = default(System.Nullable<PaletteColor>);
      return null;
    }

    public string FormatWithFlagText(double value, bool flag)
    {
      for (int i = 0; i < this.formatSections.Length; i++)
      {
        var section = formatSections[i];
        if (section.Context.afw(value))
          return section.FormatWithFlagText(value, flag);
      }

      return null;
    }

    public string FormatText(double value)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.FormatText(value);
      }

      return null;
    }

    public IReadOnlyList<FormatPart2> GetTokens(double value)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.GetTokens(value);
      }

      return null;
    }

    public FormatSymbolInfo FormatWithFlag(double value, bool flag)
    {
      for (int i = 0; i < this.formatSections.Length; i++)
      {
        var section = formatSections[i];
        if (section.Context.afw(value))
          return section.FormatWithFlag(value, flag);
      }

      return null;
    }

    public FormatSymbolInfo Format(double value)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.Format(value);
      }

      return null;
    }

    /// <summary>
    /// Only the last section is examined. It is taken when its context is Negated or when any of
    /// its tokens is an At token. An empty array, or a last section meeting neither test, gives
    /// null.
    /// </summary>
    private FormatSection FindTextSection()
    {
      if (formatSections.Length != 0)
      {
        var last = formatSections[formatSections.Length - 1];
        if (last.Context.Negated)
          return last;
        if (last.Tokens.Any(token => token.Kind == NumberFormatTokenKind.At))
          return last;
      }

      return null;
    }

    /// <summary>
    /// Without a text section, the string comes back as one default-colored token with no text
    /// around it.
    /// </summary>
    public FormatSymbolInfo FormatString(string text)
    {
      var section = this.FindTextSection();
      if (section != null)
        return section.FormatString(text);
      var r = new FormatSymbolInfo();
      r.PrefixTokens = new[]
      {new FormatPart2 {Text = text}};
      return r;
    }

    /// <summary>
    /// Uses the same fallback as FormatString: without a text section, the text is returned
    /// unchanged.
    /// </summary>
    public string FormatPlainText(string text)
    {
      var section = this.FindTextSection();
      if (section != null)
        return section.FormatPlainText(text);
      return text;
    }

    public FormatSymbolInfo FormatWithContext(double value, INumberParser parser, double context)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.FormatWithContext(value, parser, context);
      }

      return null;
    }

    public string FormatTextWithContext(double value, INumberParser parser, double context)
    {
      for (int i = 0; i < this.formatSections.Length; i++)
      {
        var section = formatSections[i];
        if (section.Context.afw(value))
          return section.FormatTextWithContext(value, parser, context);
      }

      return null;
    }

    public bool IsPositive(double value)
    {
      foreach (var section in formatSections)
      {
        if (section.Context.afw(value))
          return section.IsPositive(value);
      }

      return false;
    }

    public bool IsZero(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.IsZero(value);
      }

      return false;
    }

    /// <summary>
    /// Aggregates the section kinds. All DateTime gives DateTime and all TimeSpan gives TimeSpan,
    /// while DateTime or TimeSpan mixed with any other kind gives Unknown; for example, DateTime
    /// plus Double yields Unknown. Sections of other kinds only, or an empty array, give Double.
    /// </summary>
    public ParsedValueKind Sections
    {
      get
      {
        var hasDateTime = false;
        var hasTimeSpan = false;
        var hasOther = false;
        foreach (var section in this.formatSections)
        {
          if (section.Sections == ParsedValueKind.DateTime)
          {
            hasDateTime = true;
          }
          else if (section.Sections == ParsedValueKind.TimeSpan)
          {
            hasTimeSpan = true;
          }
          else
          {
            hasOther = true;
          }
        }

        if (hasDateTime)
        {
          if (hasTimeSpan)
            return ParsedValueKind.Unknown;
          else if (hasOther)
            return ParsedValueKind.Unknown;
          else
            return ParsedValueKind.DateTime;
        }

        if (hasTimeSpan)
        {
          if (hasOther)
            return ParsedValueKind.Unknown;
          else
            return ParsedValueKind.TimeSpan;
        }

        return ParsedValueKind.Double;
      }
    }

    /// <summary>
    /// True as soon as any one section has text.
    /// </summary>
    public bool HasText
    {
      get
      {
        foreach (var section in this.formatSections)
        {
          if (section.HasText)
            return true;
        }

        return false;
      }
    }

    public System.Nullable<PaletteColor> GetColor(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.GetColor(value);
      }

      return null;
    }

    public System.Nullable<PaletteColor> GetColorByName(string text)
    {
      var section = this.FindTextSection();
      if (section != null)
        return section.GetColorByName(text);
      return null;
    }

    public HorizontalAlignment2 GetAlignmentFor(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.GetAlignmentFor(value);
      }

      return HorizontalAlignment2.Stretch;
    }

    public bool IsNegative(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.IsNegative(value);
      }

      return false;
    }

    /// <summary>
    /// Returns the matching section itself as the sub-formatter, or this composite when no section
    /// matches.
    /// </summary>
    public INumberFormatter GetSubFormatter(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section;
      }

      return this;
    }

    public CellFormatKind GetDisplayKind(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.Kind;
      }

      return CellFormatKind.NumberOrText;
    }

    /// <summary>
    /// Uses the text section's kind, falling back to NumberOrText just as GetDisplayKind does.
    /// </summary>
    public CellFormatKind GetDisplayKindByText(string text)
    {
      var section = this.FindTextSection();
      if (section != null)
        return section.Kind;
      return CellFormatKind.NumberOrText;
    }

    public bool IsScientific(double value)
    {
      foreach (var section in this.formatSections)
      {
        if (section.Context.afw(value))
          return section.IsScientific(value);
      }

      return false;
    }
  }
}
