/*
 * Four fixed-shape number sections render a double through a DigitWriter2 built with the
 * provider's currency decimal and group separators. The first three read a positive section at
 * root child 0 and a negative one at child 2. From the positive node count they infer whether
 * there is a decimal point and how many decimals, then choose text, decimals and a sign mark by
 * the sign of the value. RedColorizedNumberFormat and ColorizedNumberFormat return tokens with a
 * transparent padding token for non-negative values, while ColoredTextFormat returns a string and
 * reports red for negatives through an out color. DecimalNumberFormat counts its decimals from the
 * characters after the pattern's first dot.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Negative values come out as a single red token; non-negative ones come out as the digits plus
  /// a transparent padding token.
  /// </summary>
  internal sealed class RedColorizedNumberFormat : NumberFormatSection
  {
    private readonly bool hasDecimal;
    private readonly int positiveDecimals;
    private readonly int negativeDecimals;
    private readonly char negativeMark;
    private readonly string positiveText;
    private readonly string negativeText;
    private readonly string paddingText;
    private readonly PaletteColor negativeColor;

    private readonly DigitWriter2 writer;

    /// <summary>
    /// The positive node count sets the decimal shape. 6 means no point, 7 a point with no
    /// decimals, and 8 a point with decimals read from positive node 6 and negative node 7. Any
    /// other count throws NotSupportedException.
    /// </summary>
    public RedColorizedNumberFormat(FormatTree tree, InvariantFormats formats)
    {
      var loc = formats.i;
      writer = new DigitWriter2(loc.CurrencyDecimalSeparator, loc.CurrencyGroupSeparator);
      var sections = tree.Root.ChildNodes;
      var positiveNodes = sections[0].ChildNodes;
      var negativeNodes = sections[2].ChildNodes;
      switch (positiveNodes.Count)
      {
        case 6:
          break;
        case 7:
          hasDecimal = true;
          break;
        case 8:
          hasDecimal = true;
          positiveDecimals = positiveNodes[6].Span.Count;
          negativeDecimals = negativeNodes[7].Span.Count;
          break;
        default:
          throw new System.NotSupportedException("尝试将不支持的语法树传入");
      }

      var pattern = tree.Text;
      var negativeSectionText = TextSpanExtensions.GetText(negativeNodes[1].Span, pattern);
      negativeText = negativeSectionText;
      // The negative mark is the pattern's final character. The padding text is the single
      // character right after the start of the positive section's last span, so that span must
      // start before the pattern's last character or Substring throws.
      negativeMark = pattern[pattern.Length - 1];
      positiveText = TextSpanExtensions.GetText(positiveNodes[0].Span, pattern);
      var lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
      paddingText = pattern.Substring(lastSpan.Start + 1, 1);
      negativeColor = PaletteColor.Red;
      Pattern = pattern;
    }

    public override bool HasText => true;

    public override CellFormatKind Kind => CellFormatKind.ColorizedSections;

    /// <summary>
    /// Red is chosen from the raw double being below zero; every other value defers to the base
    /// section.
    /// </summary>
    public override System.Nullable<PaletteColor> GetColor(double value)
    {
      if (value < 0)
        return PaletteColor.Red;
      return base.GetColor(value);
    }

    public override bool HasCondition => true;

    /// <summary>
    /// The calls on the shared writer run in this order: u; then h with the negative mark, for
    /// negative numbers only; then the fraction through b, e and d; finally t with the section
    /// text. The output is built from x's characters. For example, with 8 positive nodes whose node
    /// 6 spans two characters, 1.5 is rounded to 2 decimals and returned with the padding token
    /// after it.
    /// </summary>
    public override IReadOnlyList<FormatPart2> GetTokens(double value)
    {
      writer.u();
      var number = DecimalNumber.FromDoubleWithNextPlace(value);
      var nonNegative = number.IsNonNegative;
      int decimals;
      string text;
      FormatPart2[] tokens;
      // Text, decimal count and mark all follow the DecimalNumber's IsNonNegative flag, not the
      // raw double.
      if (nonNegative)
      {
        decimals = positiveDecimals;
        text = positiveText;
      }
      else
      {
        decimals = negativeDecimals;
        text = negativeText;
        writer.h(negativeMark);
      }

      number = number.RoundToDecimals(decimals);
      if (positiveDecimals > 0)
      {
        var fraction = number.FractionDigits;

        writer.b(fraction, decimals);
      }

      if (this.hasDecimal)
        writer.e();
      var integer = number.IntegerDigits;
      writer.d(integer, 1);


      writer.t(text);
      if (nonNegative)
      {
        tokens = new FormatPart2[2];
        tokens[0].Text = new string(writer.x());
        tokens[1].Text = paddingText;
        tokens[1].Color = PaletteColor.Transparent;
      }
      else
      {
        tokens = new FormatPart2[1];
        tokens[0].Color = negativeColor;
        tokens[0].Text = new string(writer.x());
      }

      return tokens;
    }
  }

  /// <summary>
  /// Renders the same way as the red variant, but the negative token keeps the default color and
  /// GetColor is not overridden. Its negative decimals and text are read from negative nodes 6 and
  /// 0.
  /// </summary>
  internal sealed class ColorizedNumberFormat : NumberFormatSection
  {
    private readonly bool hasDecimal;
    private readonly int positiveDecimals;
    private readonly int negativeDecimals;
    private readonly char negativeMark;
    private readonly string positiveText;
    private readonly string negativeText;
    private readonly string paddingText;
    private readonly DigitWriter2 writer;

    /// <summary>
    /// Follows the same node-count rules as RedColorizedNumberFormat: 6, 7 or 8 positive nodes,
    /// with anything else throwing.
    /// </summary>
    public ColorizedNumberFormat(FormatTree tree, InvariantFormats formats)
    {
      var loc = formats.i;
      writer = new DigitWriter2(loc.CurrencyDecimalSeparator, loc.CurrencyGroupSeparator);
      var root = tree.Root;
      var sections = root.ChildNodes;
      var positiveNodes = sections[0].ChildNodes;
      var negativeNodes = sections[2].ChildNodes;
      switch (positiveNodes.Count)
      {
        case 6:
          break;
        case 7:
          hasDecimal = true;
          break;
        case 8:
          hasDecimal = true;
          positiveDecimals = positiveNodes[6].Span.Count;
          negativeDecimals = negativeNodes[6].Span.Count;
          break;
        default:
          throw new System.NotSupportedException("尝试将不支持的语法树传入");
      }

      var pattern = tree.Text;
      var negativeSectionText = TextSpanExtensions.GetText(negativeNodes[0].Span, pattern);
      negativeText = negativeSectionText;
      negativeMark = pattern[pattern.Length - 1];
      positiveText = TextSpanExtensions.GetText(positiveNodes[0].Span, pattern);
      var lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
      paddingText = pattern.Substring(lastSpan.Start + 1, 1);
      Pattern = pattern;
    }

    public override bool HasText => false;

    public override CellFormatKind Kind => CellFormatKind.ColorizedSections;

    public override bool HasCondition => true;

    /// <summary>
    /// Negative output is a single token with no color set on it.
    /// </summary>
    public override IReadOnlyList<FormatPart2> GetTokens(double value)
    {
      writer.u();
      var number = DecimalNumber.FromDoubleWithNextPlace(value);
      var nonNegative = number.IsNonNegative;
      int decimals;
      string text;
      FormatPart2[] tokens;
      if (nonNegative)
      {
        decimals = positiveDecimals;
        text = positiveText;
      }
      else
      {
        decimals = negativeDecimals;
        text = negativeText;
        writer.h(negativeMark);
      }

      number = number.RoundToDecimals(decimals);
      if (positiveDecimals > 0)
      {
        var fraction = number.FractionDigits;

        writer.b(fraction, decimals);
      }

      if (this.hasDecimal)
        writer.e();
      var integer = number.IntegerDigits;
      writer.d(integer, 1);


      writer.t(text);
      if (nonNegative)
      {
        tokens = new FormatPart2[2];
        tokens[0].Text = new string(writer.x());
        tokens[1].Text = paddingText;
        tokens[1].Color = PaletteColor.Transparent;
      }
      else
      {
        tokens = new FormatPart2[1];
        tokens[0].Text = new string(writer.x());
      }

      return tokens;
    }
  }

  /// <summary>
  /// Returns the formatted text as a string and reports the color through the out parameter of
  /// FormatWithColor, not through tokens. It writes no sign mark and no padding.
  /// </summary>
  internal sealed class ColoredTextFormat : NumberFormatSection
  {
    private readonly string negativeText;
    private readonly string positiveText;
    private readonly PaletteColor negativeColor;
    private readonly bool hasDecimal;
    private readonly int positiveDecimals;
    private readonly int negativeDecimals;

    private readonly DigitWriter2 writer;

    /// <summary>
    /// Accepts one node fewer than the colorized variants: 5 means no point, 6 a point only, and 7
    /// a point with decimals from positive node 6 and negative node 7.
    /// </summary>
    public ColoredTextFormat(FormatTree tree, InvariantFormats formats)
    {
      var loc = formats.i;
      writer = new DigitWriter2(loc.CurrencyDecimalSeparator, loc.CurrencyGroupSeparator);
      var sections = tree.Root.ChildNodes;
      var positiveNodes = sections[0].ChildNodes;
      var negativeNodes = sections[2].ChildNodes;
      switch (positiveNodes.Count)
      {
        case 5:
          break;
        case 6:
          hasDecimal = true;
          break;
        case 7:
          hasDecimal = true;
          positiveDecimals = positiveNodes[6].Span.Count;
          negativeDecimals = negativeNodes[7].Span.Count;
          break;
        default:
          throw new System.NotSupportedException("尝试将不支持的语法树传入");
      }

      var pattern = tree.Text;
      negativeText = TextSpanExtensions.GetText(negativeNodes[1].Span, pattern);
      positiveText = TextSpanExtensions.GetText(positiveNodes[0].Span, pattern);
      var lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
      negativeColor = PaletteColor.Red;
      Pattern = pattern;
    }

    public override bool HasText => true;

    public override CellFormatKind Kind => CellFormatKind.Color;

    public override System.Nullable<PaletteColor> GetColor(double value)
    {
      if (value < 0)
        return PaletteColor.Red;
      return base.GetColor(value);
    }

    public override bool HasCondition => true;

    /// <summary>
    /// Non-negative values set color to null and use the positive text and decimals; negative
    /// values set it to red. Writing then follows the same call order as the token variants,
    /// without the h call, ending with t and x.
    /// </summary>
    public override string FormatWithColor(double value, out System.Nullable<PaletteColor> color)
    {
      writer.u();
      var number = DecimalNumber.FromDoubleWithNextPlace(value);
      int decimals;
      string text;
      if (number.IsNonNegative)
      {
        decimals = positiveDecimals;
        text = positiveText;
        color = default(System.Nullable<PaletteColor>);
      }
      else
      {
        decimals = negativeDecimals;
        text = negativeText;
        color = negativeColor;
      }

      number = number.RoundToDecimals(decimals);
      if (positiveDecimals > 0)
      {
        var fraction = number.FractionDigits;

        writer.b(fraction, decimals);
      }

      if (this.hasDecimal)
        writer.e();
      var integer = number.IntegerDigits;
      writer.d(integer, 1);


      writer.t(text);
      return new string(writer.x());
    }
  }

  /// <summary>
  /// Formats with a suffix text and a decimal count taken straight from the pattern string.
  /// </summary>
  internal sealed class DecimalNumberFormat : NumberFormatSection
  {
    private readonly string suffixText;
    private readonly bool hasDecimal;

    private readonly int decimalCount;

    private readonly DigitWriter2 writer;

    /// <summary>
    /// Everything after the first '.' counts as decimals. For "0.00" the dot is at index 1 in a
    /// length-4 pattern, giving 4 - 1 - 1 = 2; "0." gives a point with 0 decimals, and a pattern
    /// with no dot gives neither. The suffix text is the full text of the root's first child.
    /// </summary>
    public DecimalNumberFormat(FormatTree tree, InvariantFormats formats)
    {
      var loc = formats.i;
      writer = new DigitWriter2(loc.CurrencyDecimalSeparator, loc.CurrencyGroupSeparator);
      var pattern = tree.Text;
      var decimals = 0;
      var hasDot = false;
      var dotIndex = pattern.IndexOf('.');
      hasDot = dotIndex >= 0;

      if (hasDot)
      {
        decimals = pattern.Length - dotIndex - 1;
      }

      hasDecimal = hasDot;
      var count = decimals;
      decimalCount = count;
      var firstNode = tree.Root.ChildNodes[0];
      var firstSpan = firstNode.Span;
      var text = TextSpanExtensions.GetText(firstSpan, pattern);
      suffixText = text;
      Pattern = pattern;
    }

    public override bool HasText => false;

    public override CellFormatKind Kind => CellFormatKind.NumberOrText;

    public override bool HasCondition => true;

    /// <summary>
    /// The minus sign goes to h only after the digits and the suffix, and only when the rounded
    /// number reports IsNegative. The b call runs only for a positive decimal count.
    /// </summary>
    public override string FormatText(double value)
    {
      writer.u();
      var number = DecimalNumber.FromDoubleWithNextPlace(value);
      number = number.RoundToDecimals(decimalCount);
      if (decimalCount > 0)
      {
        var fraction = number.FractionDigits;

        writer.b(fraction, decimalCount);
      }

      if (this.hasDecimal)
        writer.e();
      var integer = number.IntegerDigits;
      writer.d(integer, 1);
      writer.t(suffixText);
      if (number.IsNegative)
      {
        writer.h('-');
      }

      return new string(writer.x());
    }
  }
}
