/*
 * Returns DecimalNumberFormat when the root's children match ImplicitConstantRules, and null
 * otherwise.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class GeneralSectionFactory : SectionFactory
{
private readonly IBorderSetHolder rules = new ImplicitConstantRules();
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
if (RuleValidator.MatchesRuleTail(nodes, this.rules.Borders))
{
return new DecimalNumberFormat(tree, formats);
}
return null;
}
}
