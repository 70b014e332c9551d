/*
 * Builds a date formatter when DateNumberFormat.Parse accepts the tree. A root that begins with a
 * section is accepted only when it has exactly three nodes and the third is a section holding a
 * single '@' node. In that case only the first section's children are parsed. A root without a
 * leading section is parsed whole.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal class ReferenceSectionFactory : SectionFactory
{
private static DateNumberFormat ParseDateFormat(FormatTree tree, InvariantFormats formats)
{
if (tree == null)
{
return null;
}
IReadOnlyList<FormatNode> nodes = tree.Root.ChildNodes;
// A null tree, null children or an empty root give null without calling Parse.
if (nodes == null || nodes.Count == 0)
{
return null;
}
if (nodes[0].Kind == NumberFormatTokenKind.Section)
{
if (nodes.Count == 3)
{
FormatNode textSection = nodes[2];
if (textSection.Kind == NumberFormatTokenKind.Section && textSection.ChildNodes != null)
{
IReadOnlyList<FormatNode> textNodes = textSection.ChildNodes;
if (textNodes != null && textNodes.Count == 1 && textNodes[0].Kind == NumberFormatTokenKind.At)
{
return DateNumberFormat.Parse(nodes[0].ChildNodes, tree.Text, formats);
}
}
}
// Any other sectioned shape, such as a third node that is not a lone '@', gives null.
return null;
}
return DateNumberFormat.Parse(nodes, tree.Text, formats);
}
internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
{
DateNumberFormat dateFormat = ParseDateFormat(tree, formats);
if (dateFormat != null)
{
// A null result from Parse leads to null here, so other factories can be tried.
return new DateNumberFormatSection(dateFormat, tree, formats);
}
return null;
}
}
