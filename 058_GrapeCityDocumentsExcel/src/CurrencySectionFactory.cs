/*
 * Picks a currency formatter for a pattern tree. When the root matches DefaultRule, the positive
 * section's first node decides the search. If that section has more than one node and starts with
 * a localized-currency token, eight localized pattern sets are tried; otherwise five explicit sets
 * are. The index of the first matching set selects the LineStyleKind at the same index, which is
 * passed to ColoredCurrencyFormat. A root that does not match DefaultRule is checked against three
 * plain rule holders, and any match gives PlainNumberFormat. No match gives null.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class CurrencySectionFactory : SectionFactory
{
/// <summary>
/// localizedPatterns lines up index by index with localizedKinds, and explicitPatterns with
/// explicitKinds. For example, localizedPatterns[2], the color set, pairs with Kind3W.
/// </summary>
private readonly IEdgeBorderSets[] localizedPatterns;
private readonly IEdgeBorderSets[] explicitPatterns;
private readonly IBorderSetHolder[] plainRules;
private readonly IEdgeBorderSets localizedCurrencyPatterns = new LocalizedCurrencyPatterns();
private readonly IEdgeBorderSets sealedLocalizedCurrencyPatterns = new SealedLocalizedCurrencyPatterns();
private readonly IEdgeBorderSets localizedCurrencyColorPatterns = new LocalizedCurrencyColorPatterns();
private readonly IEdgeBorderSets currencyPrefixedPatterns = new CurrencyPrefixedFormat();
private readonly IEdgeBorderSets currencyEscapedSpacePatterns = new CurrencyEscapedSpaceFormat();
private readonly IEdgeBorderSets implicitCurrencyEscapedPatterns = new ImplicitCurrencyEscapedFormat();
private readonly IEdgeBorderSets currencyPatterns = new CurrencyFormat();
private readonly IEdgeBorderSets currencyPlainPatterns = new CurrencyPlainFormat();
private readonly IEdgeBorderSets explicitCurrencyEscapedPatterns = new ExplicitCurrencyEscapedFormat();
private readonly IEdgeBorderSets explicitImplicitCurrencyEscapedPatterns = new ExplicitImplicitCurrencyEscapedFormat();
private readonly IEdgeBorderSets explicitCurrencyPatterns = new ExplicitCurrencyFormat();
private readonly IEdgeBorderSets explicitCurrencyZeroPatterns = new ExplicitCurrencyZeroFormat();
private readonly IEdgeBorderSets sharpPatterns = new SharpFormat();
private readonly IBorderSetHolder currencyImplicitRules = new CurrencyImplicitRules();
private readonly IBorderSetHolder localizedCurrencyRules = new LocalizedCurrencyRules();
private readonly IBorderSetHolder explicitConstantRules = new ExplicitConstantRules();
/// <summary>
/// One kind per entry of localizedPatterns. If a set is added there without a kind here, the lookup
/// by index runs past this array's end.
/// </summary>
private readonly LineStyleKind[] localizedKinds = new LineStyleKind[8]
{
LineStyleKind.Kind1W,
LineStyleKind.Kind2W,
LineStyleKind.Kind3W,
LineStyleKind.Kind5W,
LineStyleKind.Kind1S,
LineStyleKind.Kind2S,
LineStyleKind.Kind3S,
LineStyleKind.Kind5S
};
/// <summary>
/// One kind per entry of explicitPatterns; index 4, the sharp set, pairs with Kind5N.
/// </summary>
private readonly LineStyleKind[] explicitKinds = new LineStyleKind[5]
{
LineStyleKind.Kind1C,
LineStyleKind.Kind2C,
LineStyleKind.Kind3C,
LineStyleKind.Kind5C,
LineStyleKind.Kind5N
};
public CurrencySectionFactory()
{
// Built in the constructor because the entries are instance fields, which field initializers
// cannot reference.
this.localizedPatterns = new IEdgeBorderSets[8] { this.localizedCurrencyPatterns, this.sealedLocalizedCurrencyPatterns, this.localizedCurrencyColorPatterns, this.currencyPrefixedPatterns, this.currencyEscapedSpacePatterns, this.implicitCurrencyEscapedPatterns, this.currencyPatterns, this.currencyPlainPatterns };
this.explicitPatterns = new IEdgeBorderSets[5] { this.explicitCurrencyEscapedPatterns, this.explicitImplicitCurrencyEscapedPatterns, this.explicitCurrencyPatterns, this.explicitCurrencyZeroPatterns, this.sharpPatterns };
this.plainRules = new IBorderSetHolder[3] { this.currencyImplicitRules, this.localizedCurrencyRules, this.explicitConstantRules };
}
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, RuleSetSections.DefaultRule))
{
FormatNode positiveSection = nodes[0];
FormatNode negativeSection = nodes[2];
IReadOnlyList<FormatNode> positiveNodes = positiveSection.ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = negativeSection.ChildNodes;
// The localized path needs a localized-currency first node in a positive section of at least two
// nodes; every other positive section takes the explicit path.
if (positiveNodes.Count > 1 && positiveNodes[0].Kind == NumberFormatTokenKind.LocalizedCurrency)
{
// First match wins. A tree that matches both set 0 and set 6 gets Kind1W.
for (int index = 0; index < this.localizedPatterns.Length; index++)
{
IEdgeBorderSets patterns = this.localizedPatterns[index];
if (RuleValidator.MatchesRuleTail(positiveNodes, patterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, patterns.BottomBorders))
{
return new ColoredCurrencyFormat(tree, this.localizedKinds[index], formats);
}
}
}
else
{
for (int index = 0; index < this.explicitPatterns.Length; index++)
{
IEdgeBorderSets patterns = this.explicitPatterns[index];
if (RuleValidator.MatchesRuleTail(positiveNodes, patterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, patterns.BottomBorders))
{
return new ColoredCurrencyFormat(tree, this.explicitKinds[index], formats);
}
}
}
}
else
{
// Plain rules are matched against the root's own children, not against a section.
IBorderSetHolder[] array = this.plainRules;
foreach (IBorderSetHolder rules in array)
{
if (RuleValidator.MatchesRuleTail(nodes, rules.Borders))
{
return new PlainNumberFormat(tree, formats);
}
}
}
return null;
}
}
