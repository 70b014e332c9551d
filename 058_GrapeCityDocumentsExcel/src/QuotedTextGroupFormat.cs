/*
 * Builds two display parts for a grouped number followed by literal text. The first part holds the
 * rounded digits, with integer digits written through d and '-' added for negative numbers. The
 * second part holds the suffix text in a transparent color. The decimal shape comes from the node
 * count and the suffix from the last node.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class QuotedTextGroupFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int decimals;
private readonly string suffixText;
private readonly DigitWriter2 writer;
public QuotedTextGroupFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
// 5 nodes means no point and 6 adds one. With 7 nodes there is also a decimal run, whose length
// comes from node 5. Any other count throws.
switch (nodes.Count)
{
case 5:
break;
case 6:
hasDecimalPoint = true;
break;
case 7:
hasDecimalPoint = true;
decimals = nodes[5].Span.Count;
break;
default:
throw new NotSupportedException("尝试将不支持的语法树传入");
}
TokenSpan lastSpan = nodes[nodes.Count - 1].Span;
// The suffix drops the first character of the last node's span. A span at offset 9 with length 3
// gives offsets 10 and 11.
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
// The sign and digits come from the number after rounding to the pattern's decimals.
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
writer.d(integerDigits, 1);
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
