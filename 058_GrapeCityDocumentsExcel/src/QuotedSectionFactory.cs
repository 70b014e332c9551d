/*
 * For a root that matches FixedDecimalRules, five or more nodes give QuotedTextGroupFormat and
 * fewer give QuotedTextFormat. A root that does not match gives null.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class QuotedSectionFactory : SectionFactory
{
private readonly IBorderSetHolder rules = new FixedDecimalRules();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
int count = nodes.Count;
if (RuleValidator.MatchesRuleTail(nodes, this.rules.Borders))
{
if (count >= 5)
{
return new QuotedTextGroupFormat(tree, formats);
}
return new QuotedTextFormat(tree, formats);
}
return null;
}
}
