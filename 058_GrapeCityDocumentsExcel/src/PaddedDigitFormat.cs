/*
 * Formats a value as text for a pattern made of a digit run, an optional point and decimal run,
 * and a trailing symbol node. The value's exponent is shifted by 2 before rounding. The fraction
 * digits, point and integer digits are then passed to the writer. The symbol character is handed
 * over before the digits, and '-' after them for negative numbers.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class PaddedDigitFormat : NumberFormatSection
{
private readonly int integerDigits;
private readonly int decimals;
private readonly bool hasDecimalPoint;
private readonly char symbol;
private readonly DigitWriter2 writer;
public PaddedDigitFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
// Length of the first node's span, passed to c with the integer digits.
this.integerDigits = nodes[0].Span.Count;
// 2 nodes means digits plus symbol and 3 adds a point. With 4 nodes there is also a decimal run,
// whose length comes from node 2. Any other count throws ArgumentException.
switch (nodes.Count)
{
case 2:
hasDecimalPoint = false;
break;
case 3:
hasDecimalPoint = true;
break;
case 4:
hasDecimalPoint = true;
this.decimals = nodes[2].Span.Count;
break;
default:
throw new ArgumentException("tree");
}
// The symbol is the first character of the last node's text.
this.symbol = TextSpanExtensions.GetText(nodes[nodes.Count - 1].Span, tree.Text)[0];
Pattern = tree.Text;
}
public override bool HasText => false;
public override CellFormatKind Kind => CellFormatKind.NumberOrText;
public override bool HasCondition => true;
public override string FormatText(double value)
{
writer.u();
DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
// The shift comes before rounding, so the decimal count applies to the shifted number.
number = number.ShiftExponents(2);
number = number.RoundToDecimals(decimals);
writer.u();
writer.h(symbol);
DecimalNumber.DigitSlice integerSlice;
if (decimals > 0)
{
DecimalNumber.DigitSlice fractionSlice = number.FractionDigits;
writer.b(fractionSlice, decimals);
}
if (hasDecimalPoint)
{
writer.e();
}
integerSlice = number.IntegerDigits;
writer.c(integerSlice, integerDigits);
// The sign test uses the shifted, rounded number.
if (number.IsNegative)
{
writer.h('-');
}
return new string(writer.x());
}
}
