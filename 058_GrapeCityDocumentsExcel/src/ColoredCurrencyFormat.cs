/*
 * Formats a number as a currency amount from a parsed format tree, taking the positive layout from
 * section 0 and the negative layout from section 2. The constructor picks one of four parse
 * routines by LineStyleKind. Each routine reads node spans at fixed positions and stores the
 * currency text, any sign text, the decimal counts and, for kinds 1 and 2, a trailing suffix.
 * GetTokens then builds the text in the shared DigitWriter2 in the order suffix, fraction,
 * separator, integer, currency. It wraps the result in one or two FormatPart2 runs and gives
 * negatives negativeColor.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal sealed class ColoredCurrencyFormat : NumberFormatSection
  {
    /// <summary>
    /// Set whenever the positive section has a Dot node, even one with no digits after it; the
    /// separator is then written with zero fraction digits.
    /// </summary>
    private bool hasDecimalPoint;
    /// <summary>
    /// Span length of the node after the positive Dot; stays 0 when the Dot is the last number node
    /// or there is no Dot.
    /// </summary>
    private int positiveDecimals;
    /// <summary>
    /// Read from the negative section at the same offset as positiveDecimals, so both sections are
    /// assumed to end in the same node shape.
    /// </summary>
    private int negativeDecimals;
    /// <summary>
    /// 1 for kinds 3 and 5, which give a single run; 2 for kinds 1 and 2, where GetTokens adds a
    /// second run holding positiveSuffix for non-negative values.
    /// </summary>
    private int layout;
    /// <summary>
    /// For kinds 1, 2 and 5 this already starts with the sign text taken from the negative section,
    /// so GetTokens writes no separate minus.
    /// </summary>
    private string negativeCurrency;
    /// <summary>
    /// Null only for Kind5N, and GetTokens then writes no currency for non-negative values.
    /// </summary>
    private string positiveCurrency;
    /// <summary>
    /// First character of the last negative node for kinds 1 and 2; for the other kinds it stays
    /// char.MinValue, which GetTokens treats as "no suffix".
    /// </summary>
    private char negativeSuffix;
    /// <summary>
    /// Set only by ParseKind1 and ParseKind2; the first character of the last positive node is
    /// dropped.
    /// </summary>
    private string positiveSuffix;
    /// <summary>
    /// Red for kinds 1, 3 and 5; kind 2 never assigns it, so its negative runs and GetColor carry
    /// null.
    /// </summary>
    private System.Nullable<PaletteColor> negativeColor;
    /// <summary>
    /// One writer per instance, cleared at the start of each GetTokens call, so output from an
    /// earlier call does not leak into the next.
    /// </summary>
    private readonly DigitWriter2 writer;
    private readonly bool hasText;

    /// <summary>
    /// Only strictly negative inputs take the section colour; zero and positives fall through to
    /// the base result.
    /// </summary>
    public override System.Nullable<PaletteColor> GetColor(double a) => a < 0.0 ? this.negativeColor : base.GetColor(a);

    /// <summary>
    /// Both separators come from the provider's currency settings. Any kind outside the four
    /// families throws NumberFormatParseException wrapping ArgumentOutOfRangeException.
    /// </summary>
    public ColoredCurrencyFormat(FormatTree tree, LineStyleKind kind, InvariantFormats formats)
    {
      NumberFormatProvider2 provider = formats.FormatProvider;
      this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
      switch (kind)
      {
        case LineStyleKind.Kind1W:
        case LineStyleKind.Kind1S:
        case LineStyleKind.Kind1C:
          // hasText is set for families 1, 3 and 5 but left false for family 2.
          this.hasText = true;
          this.ParseKind1(tree, kind);
          break;
        case LineStyleKind.Kind2W:
        case LineStyleKind.Kind2S:
        case LineStyleKind.Kind2C:
          this.ParseKind2(tree, kind);
          break;
        case LineStyleKind.Kind3W:
        case LineStyleKind.Kind3S:
        case LineStyleKind.Kind3C:
          this.hasText = true;
          this.ParseKind3(tree, kind);
          break;
        case LineStyleKind.Kind5W:
        case LineStyleKind.Kind5S:
        case LineStyleKind.Kind5C:
        case LineStyleKind.Kind5N:
          this.hasText = true;
          this.ParseKind5(tree, kind);
          break;
        default:
          throw new NumberFormatParseException(new System.ArgumentOutOfRangeException("currencyKinds"));
      }
    }

    public override bool HasText => this.hasText;

    /// <summary>
    /// In the negative section the sign is node 1 and the currency node 2; in the positive section
    /// the currency is node 0. The W, S and C variants trim the currency token differently, and
    /// Kind5N keeps only the sign.
    /// </summary>
    private void ParseKind5(FormatTree tree, LineStyleKind kind)
    {
      System.Collections.Generic.IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
      string text = this.InitializeSingle(tree, positiveNodes, negativeNodes);
      string sign = TextSpanExtensions.GetText(negativeNodes[1].Span, text);
      this.positiveCurrency = TextSpanExtensions.GetText(positiveNodes[0].Span, text);
      this.negativeCurrency = TextSpanExtensions.GetText(negativeNodes[2].Span, text);
      if (kind == LineStyleKind.Kind5W)
      {
        // W form: drops two leading characters and the last one, then appends the next node's
        // text; a 7-character token keeps Substring(2, 4).
        this.positiveCurrency = this.positiveCurrency.Substring(2, this.positiveCurrency.Length - 3);
        this.positiveCurrency += TextSpanExtensions.GetText(positiveNodes[1].Span, text);
        // The sign text is prefixed before the trimmed currency, so a negative renders sign then
        // symbol.
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, this.negativeCurrency.Length - 3);
        this.negativeCurrency += TextSpanExtensions.GetText(negativeNodes[3].Span, text);
      }
      else
      {
        if (kind != LineStyleKind.Kind5S)
        {
          if (kind != LineStyleKind.Kind5C)
          {
            // Kind5N: non-negative values get no currency text and negatives get only the sign.
            this.positiveCurrency = null;
            this.negativeCurrency = sign;
            return;
          }
          // C form: strips one character from each end of the token.
          this.positiveCurrency = this.positiveCurrency.Substring(1, this.positiveCurrency.Length - 2);
          this.negativeCurrency = sign + this.negativeCurrency.Substring(1, this.negativeCurrency.Length - 2);
          return;
        }
        // S form: keeps the single character at index 2.
        this.positiveCurrency = this.positiveCurrency.Substring(2, 1);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, 1);
      }
    }

    /// <summary>
    /// Sets layout 1 and Red, and reads the decimal shape from the last two positive nodes. For
    /// example, if both sections end in Dot followed by a 2-long node, hasDecimalPoint is true and
    /// both decimal counts are 2.
    /// </summary>
    private string InitializeSingle(
      FormatTree tree,
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes,
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes)
    {
      this.layout = 1;
      // A Dot as the last node means the separator is shown with no fraction digits, so both
      // decimal counts stay 0.
      if (positiveNodes[positiveNodes.Count - 1].Kind == NumberFormatTokenKind.Dot)
        this.hasDecimalPoint = true;
      else if (positiveNodes[positiveNodes.Count - 2].Kind == NumberFormatTokenKind.Dot)
      {
        this.hasDecimalPoint = true;
        this.positiveDecimals = positiveNodes[positiveNodes.Count - 1].Span.Count;
        this.negativeDecimals = negativeNodes[negativeNodes.Count - 1].Span.Count;
      }
      string text = tree.Text;
      this.negativeColor = new System.Nullable<PaletteColor>(PaletteColor.Red);
      this.Pattern = text;
      return text;
    }

    /// <summary>
    /// Family 3 has no sign node: the negative currency sits at index 1, and the negative text
    /// takes no sign from the pattern.
    /// </summary>
    private void ParseKind3(FormatTree tree, LineStyleKind kind)
    {
      System.Collections.Generic.IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
      string text = this.InitializeSingle(tree, positiveNodes, negativeNodes);
      this.positiveCurrency = TextSpanExtensions.GetText(positiveNodes[0].Span, text);
      this.negativeCurrency = TextSpanExtensions.GetText(negativeNodes[1].Span, text);
      if (kind == LineStyleKind.Kind3W)
      {
        // W form, as in ParseKind5 but without a sign prefix.
        this.positiveCurrency = this.positiveCurrency.Substring(2, this.positiveCurrency.Length - 3);
        this.positiveCurrency += TextSpanExtensions.GetText(positiveNodes[1].Span, text);
        this.negativeCurrency = this.negativeCurrency.Substring(2, this.negativeCurrency.Length - 3);
        this.negativeCurrency += TextSpanExtensions.GetText(negativeNodes[2].Span, text);
      }
      else if (kind == LineStyleKind.Kind3S)
      {
        this.positiveCurrency = this.positiveCurrency.Substring(2, 1);
        this.negativeCurrency = this.negativeCurrency.Substring(2, 1);
      }
      else
      {
        this.positiveCurrency = this.positiveCurrency.Substring(1, this.positiveCurrency.Length - 2);
        this.negativeCurrency = this.negativeCurrency.Substring(1, this.negativeCurrency.Length - 2);
      }
    }

    /// <summary>
    /// Works like InitializeSingle but one node further left, because the last node of each section
    /// holds the suffix. It does not set negativeColor.
    /// </summary>
    private string InitializeWithSuffix(
      FormatTree tree,
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes,
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes)
    {
      // Positive nodes ending Dot, 2-long node, suffix give positiveDecimals 2; ending Dot, suffix
      // gives a separator with no digits.
      this.layout = 2;
      if (positiveNodes[positiveNodes.Count - 2].Kind == NumberFormatTokenKind.Dot)
        this.hasDecimalPoint = true;
      else if (positiveNodes[positiveNodes.Count - 3].Kind == NumberFormatTokenKind.Dot)
      {
        this.hasDecimalPoint = true;
        this.positiveDecimals = positiveNodes[positiveNodes.Count - 2].Span.Count;
        this.negativeDecimals = negativeNodes[negativeNodes.Count - 2].Span.Count;
      }
      string text = tree.Text;
      this.Pattern = text;
      return text;
    }

    /// <summary>
    /// The negative sign here is node 0 and the currency node 1, one place earlier than in families
    /// 1 and 5.
    /// </summary>
    private void ParseKind2(FormatTree tree, LineStyleKind kind)
    {
      System.Collections.Generic.IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
      string text = this.InitializeWithSuffix(tree, positiveNodes, negativeNodes);
      this.positiveCurrency = TextSpanExtensions.GetText(positiveNodes[0].Span, text);
      this.negativeCurrency = TextSpanExtensions.GetText(negativeNodes[1].Span, text);
      string sign = TextSpanExtensions.GetText(negativeNodes[0].Span, text);
      if (kind == LineStyleKind.Kind2W)
      {
        this.positiveCurrency = this.positiveCurrency.Substring(2, this.positiveCurrency.Length - 3);
        this.positiveCurrency += TextSpanExtensions.GetText(positiveNodes[1].Span, text);
        // W form with the sign prefixed, matching ParseKind1.
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, this.negativeCurrency.Length - 3);
        this.negativeCurrency += TextSpanExtensions.GetText(negativeNodes[2].Span, text);
      }
      else if (kind == LineStyleKind.Kind2S)
      {
        this.positiveCurrency = this.positiveCurrency.Substring(2, 1);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, 1);
      }
      else
      {
        this.positiveCurrency = this.positiveCurrency.Substring(1, this.positiveCurrency.Length - 2);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(1, this.negativeCurrency.Length - 2);
      }
      // Both suffixes come from each section's last node: the positive keeps everything after its
      // first character, the negative keeps only its first character. A two-character node gives a
      // one-character positiveSuffix.
      this.positiveSuffix = TextSpanExtensions.GetText(positiveNodes[positiveNodes.Count - 1].Span, text).Substring(1);
      this.negativeSuffix = TextSpanExtensions.GetText(negativeNodes[negativeNodes.Count - 1].Span, text)[0];
    }

    /// <summary>
    /// Same node offsets as family 5 (sign at 1, currency at 2), plus the suffix handling of
    /// ParseKind2. This is the only suffix family that sets Red.
    /// </summary>
    private void ParseKind1(FormatTree tree, LineStyleKind kind)
    {
      System.Collections.Generic.IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
      string text = this.InitializeWithSuffix(tree, positiveNodes, negativeNodes);
      this.positiveCurrency = TextSpanExtensions.GetText(positiveNodes[0].Span, text);
      this.negativeCurrency = TextSpanExtensions.GetText(negativeNodes[2].Span, text);
      string sign = TextSpanExtensions.GetText(negativeNodes[1].Span, text);
      if (kind == LineStyleKind.Kind1W)
      {
        this.positiveCurrency = this.positiveCurrency.Substring(2, this.positiveCurrency.Length - 3);
        this.positiveCurrency += TextSpanExtensions.GetText(positiveNodes[1].Span, text);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, this.negativeCurrency.Length - 3);
        this.negativeCurrency += TextSpanExtensions.GetText(negativeNodes[3].Span, text);
      }
      else if (kind == LineStyleKind.Kind1S)
      {
        this.positiveCurrency = this.positiveCurrency.Substring(2, 1);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(2, 1);
      }
      else
      {
        this.positiveCurrency = this.positiveCurrency.Substring(1, this.positiveCurrency.Length - 2);
        this.negativeCurrency = sign + this.negativeCurrency.Substring(1, this.negativeCurrency.Length - 2);
      }
      this.negativeColor = new System.Nullable<PaletteColor>(PaletteColor.Red);
      this.positiveSuffix = TextSpanExtensions.GetText(positiveNodes[positiveNodes.Count - 1].Span, text).Substring(1);
      this.negativeSuffix = TextSpanExtensions.GetText(negativeNodes[negativeNodes.Count - 1].Span, text)[0];
    }

    public override CellFormatKind Kind => CellFormatKind.ColorizedSections;

    public override bool HasCondition => true;

    /// <summary>
    /// Picks the positive or negative section by the sign of the rounded source value, then writes
    /// the pieces from the end of the text back to the start.
    /// </summary>
    public override System.Collections.Generic.IReadOnlyList<FormatPart2> GetTokens(
      double a)
    {
      this.writer.Clear();
      // The number is converted once, and every later step reads the rounded copy.
      DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(a);
      bool isNonNegative;
      int digits;
      string currency;
      // The sign decides both the decimal count and the currency text used below.
      if (isNonNegative = number.IsNonNegative)
      {
        digits = this.positiveDecimals;
        currency = this.positiveCurrency;
      }
      else
      {
        digits = this.negativeDecimals;
        currency = this.negativeCurrency;
        // A suffix is written first because it ends the displayed text.
        if (this.negativeSuffix != char.MinValue)
          this.writer.Write(this.negativeSuffix);
      }
      DecimalNumber rounded = number.RoundToDecimals(digits);
      // The check reads positiveDecimals even on the negative branch, while the count written
      // comes from the chosen section.
      if (this.positiveDecimals > 0)
      {
        DecimalNumber.DigitSlice fraction = rounded.FractionDigits;
        this.writer.WriteFraction(fraction, digits);
      }
      if (this.hasDecimalPoint)
        this.writer.WriteDecimalSeparator();
      DecimalNumber.DigitSlice integer = rounded.IntegerDigits;
      // The integer is always written grouped, with at least one digit, so zero prints as "0".
      this.writer.WriteGroupedInteger(integer, 1);
      // Skipped only for Kind5N positives, where positiveCurrency is null.
      if (currency != null)
        this.writer.WriteText(currency);
      FormatPart2[] parts;
      if (isNonNegative)
      {
        switch (this.layout)
        {
          // Layout 2 gives non-negatives two runs: the number, then positiveSuffix coloured
          // Transparent.
          case 2:
            parts = new FormatPart2[2]
            {
              new FormatPart2() { Text = new string(this.writer.ToArray()) },
              new FormatPart2() { Text = this.positiveSuffix, Color = new System.Nullable<PaletteColor>(PaletteColor.Transparent) }
            };
            break;
          default:
            parts = new FormatPart2[1]
            {
              new FormatPart2() { Text = new string(this.writer.ToArray()) }
            };
            break;
        }
      }
      else
        parts = new FormatPart2[1]
        {
          new FormatPart2() { Text = new string(this.writer.ToArray()), Color = this.negativeColor }
        };
      return parts;
    }
  }
}
