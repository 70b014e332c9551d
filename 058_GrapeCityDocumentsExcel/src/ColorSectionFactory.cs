/*
 * Maps a root that matches RuleSetSections.DefaultRule to a colorized digit formatter, treating
 * nodes 0 and 2 as the positive and negative sections. The zero-digit set is checked before the
 * sharp/comma set, so a tree matching both gets ColorizedDigitFormat. A tree that matches neither
 * set, or does not have the default root shape, yields null.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ColorSectionFactory : SectionFactory
{
private readonly IEdgeBorderSets zeroDigitPatterns = new ZeroDigitPatterns();
private readonly IEdgeBorderSets sharpCommaPatterns = new SharpCommaPatterns();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, RuleSetSections.DefaultRule))
{
FormatNode positiveSection = nodes[0];
FormatNode negativeSection = nodes[2];
if (RuleValidator.MatchesRuleTail(positiveSection.ChildNodes, this.zeroDigitPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeSection.ChildNodes, this.zeroDigitPatterns.BottomBorders))
{
return new ColorizedDigitFormat(tree, formats);
}
if (RuleValidator.MatchesRuleTail(positiveSection.ChildNodes, this.sharpCommaPatterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeSection.ChildNodes, this.sharpCommaPatterns.BottomBorders))
{
return new ColorizedDigitGroupFormat(tree, formats);
}
}
return null;
}
}
