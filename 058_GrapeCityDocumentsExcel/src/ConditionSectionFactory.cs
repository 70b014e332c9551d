/*
 * Returns ColorizedNumberFormat when the root matches DefaultRule. The positive section, nodes[0],
 * must match the general number set's top borders, and the negative section, nodes[2], its bottom
 * borders. Otherwise it returns null.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ConditionSectionFactory : SectionFactory
{
private readonly IEdgeBorderSets patterns = new GeneralNumberPatterns();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesKinds(nodes, RuleSetSections.DefaultRule))
{
FormatNode positiveSection = nodes[0];
FormatNode negativeSection = nodes[2];
if (RuleValidator.MatchesRuleTail(positiveSection.ChildNodes, this.patterns.TopBorders) && RuleValidator.MatchesRuleTail(negativeSection.ChildNodes, this.patterns.BottomBorders))
{
return new ColorizedNumberFormat(tree, formats);
}
}
return null;
}
}
