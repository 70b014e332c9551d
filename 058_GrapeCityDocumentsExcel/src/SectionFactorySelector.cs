/*
 * Builds FractionSection for trees that match FractionRules. The constructor groups the rules by
 * their Count, so CreateFormat only tries rules whose count equals the root's child count. A match
 * on a two-node root throws NumberFormatParseException. No match returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel;
internal class SectionFactorySelector : SectionFactory
{
private readonly Dictionary<int, TokenSequence[]> rulesByCount;
private readonly IBorderSetHolder rules = new FractionRules();
public SectionFactorySelector()
{
IEnumerable<IGrouping<int, TokenSequence>> source = from rule in this.rules.Borders
group rule by rule.Count;
// Key is the rule length; every rule of that length sits in one array, in the order FractionRules
// lists them.
this.rulesByCount = source.ToDictionary((IGrouping<int, TokenSequence> g) => g.Key, (IGrouping<int, TokenSequence> g) => g.ToArray());
}
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
int count = nodes.Count;
if (this.rulesByCount.ContainsKey(count))
{
TokenSequence[] array = this.rulesByCount[count];
for (int i = 0; i < array.Length; i++)
{
TokenSequence rule = array[i];
if (RuleValidator.MatchesRule(nodes, rule))
{
// A matching two-node root is rejected with an exception rather than returned as null.
if (count == 2)
{
throw new NumberFormatParseException(new ArgumentException("Nether '/?' nor '/number' is valid."));
}
return new FractionSection(tree, formats);
}
}
}
return null;
}
}
