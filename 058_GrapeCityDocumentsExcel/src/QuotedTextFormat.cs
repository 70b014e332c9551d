/*
 * Builds two display parts for a number followed by literal text. The first part holds the rounded
 * digits, written as fraction, point and integer digits, with '-' added last for negative numbers.
 * The second part holds the suffix text in a transparent color. The constructor reads the decimal
 * shape from the node count and the suffix from the last node.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class QuotedTextFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int decimals;
private readonly string suffixText;
private readonly DigitWriter2 writer;
public QuotedTextFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
// 2 nodes means digits plus suffix and 3 adds a point. With 4 nodes there is also a decimal run
// taken from node 2. Any other count throws.
switch (nodes.Count)
{
case 2:
break;
case 3:
hasDecimalPoint = true;
break;
case 4:
hasDecimalPoint = true;
decimals = nodes[2].Span.Count;
break;
default:
throw new NotSupportedException("尝试将不支持的语法树传入");
}
TokenSpan lastSpan = nodes[nodes.Count - 1].Span;
// The suffix skips the first character of the last node's span. A span at offset 5 with length 4
// gives the three characters at offsets 6 to 8.
suffixText = tree.Text.Substring(lastSpan.Start + 1, lastSpan.Count - 1);
this.Pattern = tree.Text;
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
DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
// Rounding happens before the sign test, so the '-' decision uses the rounded number.
number = number.RoundToDecimals(decimals);
FormatPart2[] parts = new FormatPart2[2];
writer.u();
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
writer.c(integerDigits, 1);
if (number.IsNegative)
{
writer.h('-');
}
parts[0].Text = new string(writer.x());
// The suffix part is transparent.
parts[1].Color = new PaletteColor?(PaletteColor.Transparent);
parts[1].Text = suffixText;
return parts;
}
}
