/*
 * Picks a formatter for a positive;negative pattern. The negative section must have more than one
 * node and open with a color token. The positive section's second node must be a sharp sequence.
 * The root must match sectionRule, which is section, semicolon, section. Otherwise null is
 * returned. Two currency-implicit pattern sets are then tried: the no-escape set gives
 * ColoredTextFormat and the implicit set gives RedColorizedNumberFormat.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ColorSharpFactory : SectionFactory
{
private readonly TokenSequence sectionRule = (TokenSequence)new TokenRule[] { (TokenRule)NumberFormatTokenKind.Section, (TokenRule)NumberFormatTokenKind.Semicolon, (TokenRule)NumberFormatTokenKind.Section };
private readonly IEdgeBorderSets currencyImplicitPatterns = new CurrencyImplicitPatterns();
private readonly IEdgeBorderSets currencyImplicitNoEscapePatterns = new CurrencyImplicitNoEscapePatterns();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, this.sectionRule))
{
FormatNode positiveSection = nodes[0];
FormatNode negativeSection = nodes[2];
IReadOnlyList<FormatNode> positiveNodes = positiveSection.ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = negativeSection.ChildNodes;
// positiveNodes[1] is read only when the positive section has more than one node.
if (negativeNodes.Count > 1 && negativeNodes[0].Kind == NumberFormatTokenKind.Color && positiveNodes.Count > 1 && positiveNodes[1].Kind == NumberFormatTokenKind.SharpSequence)
{
// Once the positive section matches the no-escape set, the implicit set is never tried. If the
// negative section then fails the no-escape set, the result is null. Only a positive mismatch
// falls through to the implicit set.
if (RuleValidator.MatchesRuleTail(positiveNodes, this.currencyImplicitNoEscapePatterns.TopBorders))
{
if (RuleValidator.MatchesRuleTail(negativeNodes, this.currencyImplicitNoEscapePatterns.BottomBorders))
{
return new ColoredTextFormat(tree, formats);
}
}
else if (RuleValidator.MatchesRuleTail(positiveNodes, this.currencyImplicitPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, this.currencyImplicitPatterns.BottomBorders))
{
return new RedColorizedNumberFormat(tree, formats);
}
}
}
return null;
}
}
