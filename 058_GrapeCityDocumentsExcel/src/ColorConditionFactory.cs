/*
 * Picks a colored formatter for a two-section pattern, positive then negative, whose negative
 * section has more than one node and starts with a color token. The root must match sectionRule;
 * otherwise null is returned. The kind of the positive section's first node decides which pattern
 * sets are tried. If it is a sharp sequence, the sharp/comma sets are tried; otherwise the zero
 * sets are. Within each branch, the first set whose top borders match the positive section and
 * whose bottom borders match the negative section decides the formatter. That makes the order of
 * the checks part of the behavior.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ColorConditionFactory : SectionFactory
{
/// <summary>
/// Root shape: exactly section, semicolon, section, so nodes[0] and nodes[2] are always the two
/// sections.
/// </summary>
private readonly TokenSequence sectionRule = (TokenSequence)new TokenRule[] { (TokenRule)NumberFormatTokenKind.Section, (TokenRule)NumberFormatTokenKind.Semicolon, (TokenRule)NumberFormatTokenKind.Section };
private readonly IEdgeBorderSets colorZeroPatterns = new ColorZeroPatterns();
private readonly IEdgeBorderSets colorSharpCommaPatterns = new ColorSharpCommaPatterns();
private readonly IEdgeBorderSets colorZeroDotPatterns = new ColorZeroDotPatterns();
private readonly IEdgeBorderSets sharpCommaNoEscapePatterns = new SharpCommaNoEscapePatterns();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, this.sectionRule))
{
FormatNode positiveSection = nodes[0];
FormatNode negativeSection = nodes[2];
IReadOnlyList<FormatNode> positiveNodes = positiveSection.ChildNodes;
IReadOnlyList<FormatNode> negativeNodes = negativeSection.ChildNodes;
if (negativeNodes.Count > 1 && negativeNodes[0].Kind == NumberFormatTokenKind.Color)
{
if (positiveNodes[0].Kind == NumberFormatTokenKind.SharpSequence)
{
// The no-escape set is tried first, so a tree that matches both sharp sets gets a
// ColorGroupFormat.
if (RuleValidator.MatchesRuleTail(positiveNodes, this.sharpCommaNoEscapePatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, this.sharpCommaNoEscapePatterns.BottomBorders))
{
return new ColorGroupFormat(tree, formats);
}
if (RuleValidator.MatchesRuleTail(positiveNodes, this.colorSharpCommaPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, this.colorSharpCommaPatterns.BottomBorders))
{
return new ColorizedSignPairFormat(tree, formats);
}
}
else
{
// Likewise the zero-dot set wins over the plain zero set when both match.
if (RuleValidator.MatchesRuleTail(positiveNodes, this.colorZeroDotPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, this.colorZeroDotPatterns.BottomBorders))
{
return new ColorOnlyFormat(tree, formats);
}
if (RuleValidator.MatchesRuleTail(positiveNodes, this.colorZeroPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeNodes, this.colorZeroPatterns.BottomBorders))
{
return new ColorizedSignPrefixFormat(tree, formats);
}
}
}
}
return null;
}
}
