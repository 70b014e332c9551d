/*
 * Turns a parsed number-format tree into a formatter by splitting it into sections and giving each
 * section a condition. CreateFormat reads the root's children: when the first child is a Section,
 * sections sit at even positions 0, 2, 4 and 6 with separators between them, so three, five or
 * seven children mean two, three or four sections; otherwise the children are the tokens of one
 * section. A section's condition comes from its first Condition token if it has one, and otherwise
 * from the defaults in GetCondition, GetTwoConditions or GetThreeConditions. The sections are then
 * wrapped in a CompositeFormat together with the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	internal class FormatSectionResolver : SectionFactory
	{
		/// <summary>
		/// Parses the first Condition node among a section's tokens from its span of the format
		/// text, and ignores any later ones; with no Condition node it falls back to an always-true
		/// condition.
		/// </summary>
		private static ConditionBase GetCondition(IReadOnlyList<FormatNode> nodes, string text)
		{
			var condition = nodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			ConditionBase result;
			if (condition != null)
			{
				result = ConditionBase.Parse(TextSpanExtensions.GetText(condition.Span, text));
			}
			else
			{
				result = ConditionBase.CreateAlways(CriteriaOperator.True);
			}
			return result;
		}

		/// <summary>
		/// Defaults follow the three-section pattern: first &gt;0, second &lt;0, third always true,
		/// so with no written conditions a zero satisfies only the third. A written condition
		/// replaces only its own default. Sections are read at indices 0, 2 and 4, so the list
		/// needs at least five entries.
		/// </summary>
		private static void GetThreeConditions(IReadOnlyList<FormatNode> sections, string text, out ConditionBase first, out ConditionBase second, out ConditionBase third)
		{
			FormatNode firstNode = sections[0].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			FormatNode secondNode = sections[2].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			FormatNode thirdNode = sections[4].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			if (firstNode == null)
			{
				first = ConditionBase.Create2(CriteriaOperator.GreaterThan, 0.0);
			}
			else
			{
				first = ConditionBase.Parse(TextSpanExtensions.GetText(firstNode.Span, text));
			}
			if (secondNode == null)
			{
				second = ConditionBase.Create2(CriteriaOperator.LessThan, 0.0);
			}
			else
			{
				second = ConditionBase.Parse(TextSpanExtensions.GetText(secondNode.Span, text));
			}
			if (thirdNode == null)
			{
				third = ConditionBase.CreateAlways(CriteriaOperator.True);
			}
			else
			{
				third = ConditionBase.Parse(TextSpanExtensions.GetText(thirdNode.Span, text));
			}
		}

		private static void GetTwoConditions(IReadOnlyList<FormatNode> sections, string text, out ConditionBase first, out ConditionBase second)
		{
			FormatNode firstNode = sections[0].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			FormatNode secondNode = sections[2].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.Condition).FirstOrDefault<FormatNode>();
			// Both conditions written: both are parsed. Only the first written: the second becomes
			// always-true.
			if (firstNode != null)
			{
				first = ConditionBase.Parse(TextSpanExtensions.GetText(firstNode.Span, text));
				if (secondNode != null)
				{
					second = ConditionBase.Parse(TextSpanExtensions.GetText(secondNode.Span, text));
					return;
				}
				second = ConditionBase.CreateAlways(CriteriaOperator.True);
				return;
			}
			else
			{
				// Only the second written: the first defaults to >0.
				if (secondNode != null)
				{
					first = ConditionBase.Create2(CriteriaOperator.GreaterThan, 0.0);
					second = ConditionBase.Parse(TextSpanExtensions.GetText(secondNode.Span, text));
					return;
				}
				// Neither written: a sign split, >=0 and <0, so 0 satisfies only the first
				// condition and -3 only the second.
				first = ConditionBase.Create2(CriteriaOperator.GreaterThanOrEqual, 0.0);
				second = ConditionBase.Create2(CriteriaOperator.LessThan, 0.0);
			}
		}

		/// <summary>
		/// A null or empty child list skips all section handling and reaches the General fallback
		/// at the end.
		/// </summary>
		internal override INumberFormatter CreateFormat(FormatTree tree, InvariantFormats formats)
		{
			FormatNode root = tree.Root;
			if (root.ChildNodes != null && root.ChildNodes.Count > 0)
			{
				var sections = root.ChildNodes;
				string text = tree.Text;
				// A Section first child means the root holds sections with separator nodes between
				// them; the separators at odd indices are never read.
				if (sections[0].Kind == NumberFormatTokenKind.Section)
				{
					switch (sections.Count)
					{
					case 3:
					{
						// Two sections where the second holds an @ token: the first gets only its
						// own written condition or always-true, not the >=0 default that
						// GetTwoConditions would give.
						if (sections[2].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.At).Any<FormatNode>())
						{
							var atFirst = FormatSectionResolver.GetCondition(sections[0].ChildNodes, text);
							var atSecond = ConditionBase.CreateAlways(CriteriaOperator.True);
							// The @ section gets an always-true condition marked Negated, the same
							// marker used for the last section in the five- and seven-child cases
							// below.
							atSecond.Negated = true;
							return new CompositeFormat(new FormatSection[]
							{
								FormatSection.CreateSection(sections[0].ChildNodes, text, atFirst, formats, 1),
								FormatSection.CreateSection(sections[2].ChildNodes, text, atSecond, formats, 2)
							}, tree);
						}
						// No @ token: a plain two-section split with the defaults from
						// GetTwoConditions.
						FormatSectionResolver.GetTwoConditions(sections, text, out var first, out var second);
						return new CompositeFormat(new FormatSection[]
						{
							FormatSection.CreateSection(sections[0].ChildNodes, text, first, formats, 1),
							FormatSection.CreateSection(sections[2].ChildNodes, text, second, formats, 2)
						}, tree);
					}
					case 5:
					{
						// Three sections ending in @: the first two take the two-section defaults
						// (>=0, <0) instead of the three-section ones.
						if (sections[4].ChildNodes.Where((FormatNode node) => node.Kind == NumberFormatTokenKind.At).Any<FormatNode>())
						{
							FormatSectionResolver.GetTwoConditions(sections, text, out var atFirst, out var atSecond);
							var atThird = ConditionBase.CreateAlways(CriteriaOperator.True);
							atThird.Negated = true;
							return new CompositeFormat(new FormatSection[]
							{
								FormatSection.CreateSection(sections[0].ChildNodes, text, atFirst, formats, 1),
								FormatSection.CreateSection(sections[2].ChildNodes, text, atSecond, formats, 2),
								FormatSection.CreateSection(sections[4].ChildNodes, text, atThird, formats, 3)
							}, tree);
						}
						// Three sections without @: defaults >0, <0 and always-true.
						FormatSectionResolver.GetThreeConditions(sections, text, out var first, out var second, out var third);
						return new CompositeFormat(new FormatSection[]
						{
							FormatSection.CreateSection(sections[0].ChildNodes, text, first, formats, 1),
							FormatSection.CreateSection(sections[2].ChildNodes, text, second, formats, 2),
							FormatSection.CreateSection(sections[4].ChildNodes, text, third, formats, 3)
						}, tree);
					}
					case 7:
					{
						// Four sections: the first three take the three-section defaults, and the
						// fourth gets the negated marker whether or not it holds an @ token.
						FormatSectionResolver.GetThreeConditions(sections, text, out var first, out var second, out var third);
						var fourth = ConditionBase.CreateAlways(CriteriaOperator.True);
						fourth.Negated = true;
						return new CompositeFormat(new FormatSection[]
						{
							FormatSection.CreateSection(sections[0].ChildNodes, text, first, formats, 1),
							FormatSection.CreateSection(sections[2].ChildNodes, text, second, formats, 2),
							FormatSection.CreateSection(sections[4].ChildNodes, text, third, formats, 3),
							FormatSection.CreateSection(sections[6].ChildNodes, text, fourth, formats, 4)
						}, tree);
					}
					// Any other count throws, including a lone Section child and any even count.
					default:
						throw new NumberFormatParseException(new ArgumentException("Unexpected ';' detected."));
					}
				}
				// Single-section format: the children themselves are the tokens, and index 0 sets
				// it apart from the numbered sections 1 to 4 above.
				ConditionBase condition = FormatSectionResolver.GetCondition(sections, text);
				return FormatSection.CreateSection(sections, text, condition, formats, 0);
			}
			// With no children, returns a General section whose one node spans the seven
			// characters of "General", under a TrueCondition.
			return new ExcelNumberFormatSection(new FormatNode[]
			{
				new KindNode(NumberFormatTokenKind.General, 0, 7)
			}, "General", new TrueCondition(), formats);
		}
	}
}
