/*
 * Formats a positive;negative pattern whose negative side carries a color, and returns the text
 * plus Red for values that are not non-negative. The constructor takes the decimal-point flag and
 * decimal counts from the positive section's node count. FormatWithColor rounds to the chosen
 * side's decimals and then sends fraction digits, the point and integer digits to the shared
 * writer, in that order. Every call reuses the same DigitWriter2 field.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class ColorOnlyFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int positiveDecimals;
private readonly int negativeDecimals;
private readonly PaletteColor negativeColor;
private readonly DigitWriter2 writer;
public ColorOnlyFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
// With 1 positive node there is no point, and with 2 there is a point but no decimals. With 3
// nodes the decimal runs are positive node 2 and negative node 3, one index later because of the
// leading color node. Any other count throws.
switch (positiveNodes.Count)
{
case 1:
break;
case 2:
hasDecimalPoint = true;
break;
case 3:
hasDecimalPoint = true;
positiveDecimals = positiveNodes[2].Span.Count;
negativeDecimals = negativeNodes[3].Span.Count;
break;
default:
throw new NotSupportedException("尝试将不支持的语法树传入");
}
string text = tree.Text;
negativeColor = PaletteColor.Red;
this.Pattern = text;
}
public override bool HasText
{
get
{
return true;
}
}
public override CellFormatKind Kind
{
get
{
return CellFormatKind.Color;
}
}
public override PaletteColor? GetColor(double value)
{
if (value < 0)
{
return new PaletteColor?(negativeColor);
}
return base.GetColor(value);
}
public override bool HasCondition
{
get
{
return true;
}
}
public override string FormatWithColor(double value, out PaletteColor? color)
{
writer.u();
// The side, decimals and color are picked from the sign before rounding.
DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
int decimals;
if (number.IsNonNegative)
{
decimals = positiveDecimals;
color = default(PaletteColor?);
}
else
{
color = new PaletteColor?(negativeColor);
decimals = negativeDecimals;
}
// Example: 1.25 with 1 positive decimal is rounded to one place before the fraction digits are
// taken.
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
// Integer digits go through c with 1 as its second argument; ColorGroupFormat uses d here.
writer.c(integerDigits, 1);
return new string(writer.x());
}
}
