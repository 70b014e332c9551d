/*
 * Formats a number as a currency amount with a fixed number of decimals and a grouped integer, for
 * a pattern whose first root node is the currency token. The constructor takes the decimal count
 * from the characters after the first '.' in the pattern text and trims the currency token.
 * FormatText clears the shared DigitWriter2 and writes fraction, separator, grouped integer,
 * currency, then '-', so the sign ends up first.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal sealed class PlainNumberFormat : NumberFormatSection
  {
    private readonly string currencyText;
    private readonly bool hasDecimalPoint;
    private readonly int decimals;
    private readonly DigitWriter2 writer;

    public PlainNumberFormat(FormatTree tree, InvariantFormats formats)
    {
      NumberFormatProvider2 provider = formats.FormatProvider;
      this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
      string text = tree.Text;
      int decimalCount = 0;
      bool hasDot;
      int dotIndex;
      // Every character after the first '.' counts as a decimal; a 9-character text with '.' at
      // index 6 gives 2.
      if (hasDot = (dotIndex = text.IndexOf('.')) >= 0)
        decimalCount = text.Length - dotIndex - 1;
      this.hasDecimalPoint = hasDot;
      this.decimals = decimalCount;
      this.currencyText = TextSpanExtensions.GetText(tree.Root.ChildNodes[0].Span, text);
      // For a localized currency token, if index 2 holds a letter the token loses its first two
      // characters and its last one and gains the next node's text; otherwise only the character
      // at index 2 is kept. Any other first node loses one character from each end.
      if (tree.Root.ChildNodes[0].Kind == NumberFormatTokenKind.LocalizedCurrency)
      {
        if (char.IsLetter(this.currencyText[2]))
        {
          this.currencyText = this.currencyText.Substring(2, this.currencyText.Length - 3);
          this.currencyText += TextSpanExtensions.GetText(tree.Root.ChildNodes[1].Span, text);
        }
        else
          this.currencyText = this.currencyText.Substring(2, 1);
      }
      else
        this.currencyText = this.currencyText.Substring(1, this.currencyText.Length - 2);
      this.Pattern = text;
    }

    public override bool HasText => false;

    public override CellFormatKind Kind => CellFormatKind.NumberOrText;

    public override bool HasCondition => true;

    public override string FormatText(double a)
    {
      this.writer.Clear();
      // The value is rounded to the fixed decimal count before any digits are written.
      DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(a).RoundToDecimals(this.decimals);
      if (this.decimals > 0)
      {
        DecimalNumber.DigitSlice fraction = number.FractionDigits;
        this.writer.WriteFraction(fraction, this.decimals);
      }
      if (this.hasDecimalPoint)
        this.writer.WriteDecimalSeparator();
      DecimalNumber.DigitSlice integer = number.IntegerDigits;
      this.writer.WriteGroupedInteger(integer, 1);
      if (this.currencyText != null)
        this.writer.WriteText(this.currencyText);
      // The minus is written after the currency, which places it at the start of the text.
      if (number.IsNegative)
        this.writer.Write('-');
      return new string(this.writer.ToArray());
    }
  }
}
