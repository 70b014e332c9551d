/*
 * Formats a number from a parsed tree whose positive section has 5 to 7 nodes and whose negative
 * section has two more. Negatives come out as one coloured run wrapped in a prefix character and a
 * suffix character. Non-negatives come out as a plain run followed by a one-character run coloured
 * Transparent. The constructor extracts the decimal shape and those characters. GetTokens clears
 * the shared DigitWriter2 and writes suffix, fraction, separator, grouped integer, then prefix, in
 * that order.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal sealed class ColorizedSignPairFormat : NumberFormatSection
  {
    private readonly bool hasDecimalPoint;
    private readonly int positiveDecimals;
    private readonly int negativeDecimals;
    private readonly char negativePrefix;
    private readonly char negativeSuffix;
    private readonly string positiveSuffix;
    /// <summary>
    /// Fixed to Red by the constructor; used by both GetColor and negative runs.
    /// </summary>
    private readonly PaletteColor negativeColor;
    private readonly DigitWriter2 writer;

    public ColorizedSignPairFormat(FormatTree tree, InvariantFormats formats)
    {
      NumberFormatProvider2 provider = formats.FormatProvider;
      this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
      System.Collections.Generic.IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
      System.Collections.Generic.IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
      // The positive node count gives the decimal shape. 5 means no separator; 6 means a separator
      // with no digits; 7 reads the digit counts from positive node 5 and negative node 7. Any
      // other count throws NotSupportedException.
      switch (positiveNodes.Count)
      {
        case 5:
          break;
        case 6:
          this.hasDecimalPoint = true;
          break;
        case 7:
          this.hasDecimalPoint = true;
          this.positiveDecimals = positiveNodes[5].Span.Count;
          this.negativeDecimals = negativeNodes[7].Span.Count;
          break;
        default:
          throw new System.NotSupportedException("尝试将不支持的语法树传入");
      }
      string text = tree.Text;
      string prefix = TextSpanExtensions.GetText(negativeNodes[1].Span, text);
      // The prefix is the first character of negative node 1, and the suffix is the very last
      // character of the whole pattern text.
      this.negativePrefix = prefix[0];
      this.negativeSuffix = text[text.Length - 1];
      TokenSpan lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
      // Takes the single character right after the start of the last positive node.
      this.positiveSuffix = text.Substring(lastSpan.Start + 1, 1);
      this.negativeColor = PaletteColor.Red;
      this.Pattern = text;
    }

    public override bool HasText => true;

    public override CellFormatKind Kind => CellFormatKind.ColorizedSections;

    public override System.Nullable<PaletteColor> GetColor(double a) => a < 0.0 ? new System.Nullable<PaletteColor>(this.negativeColor) : base.GetColor(a);

    public override bool HasCondition => true;

    public override System.Collections.Generic.IReadOnlyList<FormatPart2> GetTokens(
      double a)
    {
      // The writer is per instance, so it is cleared before each use.
      this.writer.Clear();
      DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(a);
      bool isNonNegative;
      FormatPart2[] parts;
      int digits;
      if (isNonNegative = number.IsNonNegative)
      {
        parts = new FormatPart2[2];
        digits = this.positiveDecimals;
      }
      else
      {
        // Negatives get one pre-coloured run whose text is filled in at the end; non-negatives get
        // two empty slots.
        parts = new FormatPart2[1]
        {
          new FormatPart2()
          {
            Color = new System.Nullable<PaletteColor>(this.negativeColor)
          }
        };
        // The suffix is written before the digits, and the prefix after them, because pieces go
        // from the end of the text backward.
        this.writer.Write(this.negativeSuffix);
        digits = this.negativeDecimals;
      }
      DecimalNumber rounded = number.RoundToDecimals(digits);
      // Here the chosen section's own count decides whether fraction digits are written.
      if (digits > 0)
      {
        DecimalNumber.DigitSlice fraction = rounded.FractionDigits;
        this.writer.WriteFraction(fraction, digits);
      }
      if (this.hasDecimalPoint)
        this.writer.WriteDecimalSeparator();
      DecimalNumber.DigitSlice integer = rounded.IntegerDigits;
      this.writer.WriteGroupedInteger(integer, 1);
      // Both output texts are assigned only after the integer is written, so each run holds the
      // finished string.
      if (isNonNegative)
      {
        parts[0].Text = new string(this.writer.ToArray());
        parts[1].Text = this.positiveSuffix;
        parts[1].Color = new System.Nullable<PaletteColor>(PaletteColor.Transparent);
      }
      else
      {
        this.writer.Write(this.negativePrefix);
        parts[0].Text = new string(this.writer.ToArray());
      }
      return parts;
    }
  }
}
