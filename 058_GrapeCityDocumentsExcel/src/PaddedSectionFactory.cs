/*
 * Returns PaddedDigitFormat when the root's children match PercentageRules, and null otherwise.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class PaddedSectionFactory : SectionFactory
{
private readonly IBorderSetHolder rules = new PercentageRules();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesRuleTail(nodes, this.rules.Borders))
{
return new PaddedDigitFormat(tree, formats);
}
return null;
}
}
