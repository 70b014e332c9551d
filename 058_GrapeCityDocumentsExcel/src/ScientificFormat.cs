/*
 * Formats a value in scientific notation as text. The constructor reads the integer and decimal
 * digit counts, the exponent digit count and whether 'E+' was used. FormatText first limits the
 * value to integerDigits + decimals significant digits. It then places the last digit with
 * WithLastPlace and writes the exponent, its sign, 'E', the fraction, the point, the integer
 * digits and finally '-' for negative numbers.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal sealed class ScientificFormat : NumberFormatSection
{
private readonly int integerDigits;
private readonly int decimals;
private readonly int exponentDigits;
private readonly bool hasDecimalPoint;
private readonly bool showPlusSign;
private readonly DigitWriter2 writer;
public override bool HasCondition => true;
public ScientificFormat(FormatTree tree, InvariantFormats formats)
{
NumberFormatProvider2 provider = formats.i;
writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
this.integerDigits = nodes[0].Span.Count;
// 3 nodes are the integer run, the E node and the exponent run. 4 nodes add a point, and 5 add a
// decimal run taken from node 2. Any other count throws ArgumentException.
switch (nodes.Count)
{
case 3:
hasDecimalPoint = false;
break;
case 4:
hasDecimalPoint = true;
break;
case 5:
hasDecimalPoint = true;
this.decimals = nodes[2].Span.Count;
break;
default:
throw new ArgumentException("tree");
}
// The second-to-last node must start with 'E', or the constructor throws. If its second character
// is '+', the plus sign is written for exponents of zero or more.
string exponentText = TextSpanExtensions.GetText(nodes[nodes.Count - 2].Span, tree.Text);
if (exponentText[0] != 'E')
{
throw new NumberFormatParseException();
}
this.showPlusSign = exponentText[1] == '+';
this.exponentDigits = nodes[nodes.Count - 1].Span.Count;
this.Pattern = tree.Text;
}
public override bool HasText => false;
public override CellFormatKind Kind => CellFormatKind.NumberOrText;
public override string FormatText(double value)
{
writer.u();
DecimalNumber number = DecimalNumber.FromDouble(value);
int digitCount = number.DigitCount;
// Example: integerDigits 3 and decimals 0 give totalDigits 3. A value with 1 significant digit
// then has missingDigits 2 and lastPlace max(1, 3 − 2) = 1. A value with 5 digits is rounded to 3
// and gets lastPlace 3.
int totalDigits = this.integerDigits + this.decimals;
if (digitCount > totalDigits)
{
number = number.RoundToSignificantDigits(totalDigits);
digitCount = totalDigits;
}
int missingDigits = totalDigits - digitCount;
int lastPlace = Math.Max(1, this.integerDigits - missingDigits);
number = number.WithLastPlace(lastPlace);
int exponent = number.PlaceCount;
// The exponent's absolute value is written with exponentDigits as the second argument. Its sign is
// written separately, and a negative exponent always gets '-'.
writer.q(Math.Abs(exponent), exponentDigits);
if (exponent < 0)
{
writer.h('-');
}
else if (showPlusSign)
{
writer.h('+');
}
writer.h('E');
if (this.decimals > 0)
{
writer.b(number.FractionDigits, this.decimals);
}
if (hasDecimalPoint)
{
writer.e();
}
writer.c(number.IntegerDigits, this.integerDigits);
if (number.IsNegative)
{
writer.h('-');
}
return new string(writer.x());
}
}
