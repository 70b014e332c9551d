/*
 * Formats a positive;negative pattern whose negative side carries a color, and returns the text
 * together with Red for values that are not non-negative. The constructor reads the decimal-point
 * flag and the decimal counts from the positive section's node count. FormatWithColor rounds the
 * value to the decimals of its side. It then passes fraction digits, the decimal point and integer
 * digits to the writer, in that order. Every call goes through the same DigitWriter2 field.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class ColorGroupFormat : NumberFormatSection
{
private readonly bool hasDecimalPoint;
private readonly int positiveDecimals;
private readonly int negativeDecimals;
private readonly PaletteColor negativeColor;
private readonly DigitWriter2 writer;
public ColorGroupFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> sections = tree.Root.ChildNodes;
IReadOnlyList<FormatNode> positiveNodes = sections[0].ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = sections[2].ChildNodes;
// Positive node count picks the shape. With 4 nodes there is no point. With 5 there is a point and
// no decimals. With 6 the decimal run lengths come from positive node 5 and negative node 6. The
// negative index is one higher because that section begins with the color node its factory
// requires. Any other count throws.
switch (positiveNodes.Count)
{
case 4:
break;
case 5:
hasDecimalPoint = true;
break;
case 6:
hasDecimalPoint = true;
positiveDecimals = positiveNodes[5].Span.Count;
negativeDecimals = negativeNodes[6].Span.Count;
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
// Sign is read before rounding, so the side, decimals and color are chosen from the unrounded
// value.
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
// Example: with 2 negative decimals, -3.456 is rounded to 2 places before any digit reaches the
// writer.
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
// Integer digits go through d here; ColorOnlyFormat calls c at this step.
writer.d(integerDigits, 1);
return new string(writer.x());
}
}
