/*
 * Base for the pattern factories. Each CreateFormat builds a formatter for a tree it recognizes
 * and returns null for other trees.
 */
namespace GrapeCity.Documents.Excel;
internal abstract class SectionFactory
{
internal abstract INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats);
}
