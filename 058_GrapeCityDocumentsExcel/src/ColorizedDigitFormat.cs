/*
 * Produces display parts for a positive;negative pattern. The constructor takes an opening
 * character, a closing character and a one-character padding text from the pattern text. GetTokens
 * rounds to the chosen side's decimals and writes fraction digits, the point and integer digits.
 * For non-negative values it returns the digits plus a transparent padding part. For negative
 * values it passes closingChar to the writer before the digits and openingChar after them, and
 * returns one part.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class ColorizedDigitFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int positiveDecimals;
private readonly int negativeDecimals;
private readonly char openingChar;
private readonly char closingChar;
private readonly string paddingText;
private readonly DigitWriter2 writer;
public ColorizedDigitFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
// 2 positive nodes means no point and 3 means a point with no decimals. With 4 nodes the decimal
// runs are positive node 2 and negative node 3. Any other count throws.
switch (positiveNodes.Count)
{
case 2:
break;
case 3:
hasDecimalPoint = true;
break;
case 4:
hasDecimalPoint = true;
positiveDecimals = positiveNodes[2].Span.Count;
negativeDecimals = negativeNodes[3].Span.Count;
break;
default:
throw new NotSupportedException("尝试将不支持的语法树传入");
}
string text = tree.Text;
// openingChar is the first character of the negative section's first node.
string openingText = TextSpanExtensions.GetText(negativeNodes[0].Span, text);
openingChar = openingText[0];
// closingChar is the last character of the whole pattern text.
closingChar = text[text.Length - 1];
TokenSpan lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
// Padding is the one character right after the start of the positive section's last node; a last
// node starting at offset 7 gives text[8].
paddingText = text.Substring(lastSpan.Start + 1, 1);
this.Pattern = text;
}
public override bool HasText
{
get
{
return false;
}
}
public override CellFormatKind Kind
{
get
{
return CellFormatKind.ColorizedSections;
}
}
public override bool HasCondition
{
get
{
return true;
}
}
public override IReadOnlyList<FormatPart2> GetTokens(double value)
{
writer.u();
DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
bool isNonNegative = number.IsNonNegative;
FormatPart2[] parts;
int decimals;
if (isNonNegative)
{
// Non-negative values need a second slot for the padding part; negative values use a single part.
parts = new FormatPart2[2];
decimals = positiveDecimals;
}
else
{
parts = new FormatPart2[1];
// The closing character is handed to the writer before any digit, and the opening character only
// after the integer digits.
writer.h(closingChar);
decimals = negativeDecimals;
}
number = number.RoundToDecimals(decimals);
DecimalNumber.DigitSlice integerDigits;
if (decimals > 0)
{
DecimalNumber.DigitSlice fractionDigits = number.FractionDigits;
writer.b(fractionDigits, decimals);
}
if (hasDecimalPoint)
{
writer.e();
}
integerDigits = number.IntegerDigits;
// Integer digits go through c with 1 as its second argument.
writer.c(integerDigits, 1);
if (isNonNegative)
{
parts[0].Text = new string(writer.x());
parts[1].Text = paddingText;
// The padding part is transparent.
parts[1].Color = new PaletteColor?(PaletteColor.Transparent);
}
else
{
writer.h(openingChar);
parts[0].Text = new string(writer.x());
}
return parts;
}
}
