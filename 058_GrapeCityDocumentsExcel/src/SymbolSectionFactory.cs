/*
 * For a root matching FormatSectionsTable.DefaultSections, the positive, negative, zero and text
 * sections sit at nodes 0, 2, 4 and 6. Seven pattern sets are tried in order. A set matches when
 * the positive section matches its left borders, the negative section its right borders, the zero
 * section its second or third top border, and the text section its first bottom border. The first
 * matching set's index picks the CurrencyKind passed to AccountingNumberFormat; no match returns
 * null.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class SymbolSectionFactory : SectionFactory
{
private readonly IFourSideBorders[] patterns = new IFourSideBorders[7]
{
new PlainNumberFormat2(),
new SpacedCurrencyNumberFormat(),
new CurrencyLeadingNumberFormat(),
new CurrencyNumberFormat(),
new CurrencySignedNumberFormat(),
new LiteralFreeNumberFormat(),
new NumberFormatPatterns()
};
/// <summary>
/// Index-aligned with patterns, so CurrencyNumberFormat at index 3 maps to SymbolUSD. Both arrays
/// must keep the same length and order.
/// </summary>
private readonly CurrencyKind[] currencyKinds = new CurrencyKind[7]
{
CurrencyKind.Constant,
CurrencyKind.SymbolCNY,
CurrencyKind.SymbolJPY,
CurrencyKind.SymbolUSD,
CurrencyKind.Word,
CurrencyKind.Null,
CurrencyKind.Dollar
};
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, FormatSectionsTable.DefaultSections))
{
IReadOnlyList<FormatNode> positiveNodes = nodes[0].ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = nodes[2].ChildNodes;
IReadOnlyList<FormatNode> zeroNodes = nodes[4].ChildNodes;
IReadOnlyList<FormatNode> textNodes = nodes[6].ChildNodes;
for (int i = 0; i < this.patterns.Length; i++)
{
IFourSideBorders pattern = this.patterns[i];
// Zero and text sections are checked with MatchesRule; the positive and negative sections are
// checked with MatchesRuleTail.
if (RuleValidator.MatchesRuleTail(positiveNodes, pattern.LeftBorders) && RuleValidator.MatchesRuleTail(negativeNodes, pattern.RightBorders) && (RuleValidator.MatchesRule(zeroNodes, pattern.TopBorders[1]) || RuleValidator.MatchesRule(zeroNodes, pattern.TopBorders[2])) && RuleValidator.MatchesRule(textNodes, pattern.BottomBorders[0]))
{
return new AccountingNumberFormat(tree, this.currencyKinds[i], formats);
}
}
}
return null;
}
}
