/*
 * Produces display parts for a positive;negative pattern with grouped integer digits. The
 * constructor takes an opening character, a closing character and a one-character padding text
 * from the pattern text. GetTokens rounds to the chosen side's decimals and writes fraction
 * digits, the point and integer digits. Non-negative values get the digits plus a transparent
 * padding part. Negative values get one part, with closingChar passed to the writer before the
 * digits and openingChar after them.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class ColorizedDigitGroupFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int positiveDecimals;
private readonly int negativeDecimals;
private readonly char openingChar;
private readonly char closingChar;
private readonly string paddingText;
private readonly DigitWriter2 writer;
public ColorizedDigitGroupFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
// 5 positive nodes means no point and 6 means a point without decimals. With 7 nodes the decimal
// runs are positive node 5 and negative node 6. Any other count throws.
switch (positiveNodes.Count)
{
case 5:
break;
case 6:
hasDecimalPoint = true;
break;
case 7:
hasDecimalPoint = true;
positiveDecimals = positiveNodes[5].Span.Count;
negativeDecimals = negativeNodes[6].Span.Count;
break;
default:
throw new NotSupportedException("尝试将不支持的语法树传入");
}
string text = tree.Text;
// openingChar comes from the negative section's first node; closingChar is the pattern's final
// character.
string openingText = TextSpanExtensions.GetText(negativeNodes[0].Span, text);
openingChar = openingText[0];
closingChar = text[text.Length - 1];
TokenSpan lastSpan = positiveNodes[positiveNodes.Count - 1].Span;
// Padding is the single character after the start of the positive section's last node; a node
// starting at offset 12 gives text[13].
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
// Two parts for non-negative values, the second holding the padding; one part for negatives.
parts = new FormatPart2[2];
decimals = positiveDecimals;
}
else
{
parts = new FormatPart2[1];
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
// Integer digits go through d here, where ColorizedDigitFormat calls c.
writer.d(integerDigits, 1);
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
