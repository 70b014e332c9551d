/*
 * Returns ScientificFormat when the root's children match ScientificRules, and null otherwise.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ScientificSectionFactory : SectionFactory
{
private readonly IBorderSetHolder rules = new ScientificRules();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesRuleTail(nodes, this.rules.Borders))
{
return new ScientificFormat(tree, formats);
}
return null;
}
}
