/*
 * Defines six fixed token layouts led by an ExplicitConstant rule of RepeatCount.Any, and assigns
 * them to the inherited TopBorders and BottomBorders properties. Each layout then runs Sharp,
 * Comma, Sharp and Zero rules, and the dot and decimal variants add a Dot and an any-count
 * ZeroSequence. Primary layouts close with an EscapeSpace rule of repeat count 2. Secondary
 * layouts instead open with Color and ImplicitConstant rules and close with a further
 * ImplicitConstant.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal sealed class ExplicitCurrencyEscapedFormat : RuleSetSections
	{
		/// <summary>
		/// Integer layout: the explicit constant and the digit rules, then EscapeSpace as the last
		/// rule.
		/// </summary>
		private readonly TokenSequence primaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		};

		/// <summary>
		/// The Dot rule goes between the ZeroSequence and the EscapeSpace, which keeps EscapeSpace
		/// last.
		/// </summary>
		private readonly TokenSequence primaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		};

		/// <summary>
		/// The decimal layout adds a RepeatCount.Any ZeroSequence after the Dot, still before the
		/// EscapeSpace ending; eight rules in all.
		/// </summary>
		private readonly TokenSequence primaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		            };

		/// <summary>
		/// ExplicitConstant keeps RepeatCount.Any here too, now preceded by Color (5) and a single
		/// ImplicitConstant. The closing ImplicitConstant takes the place of primaryInteger's
		/// EscapeSpace.
		/// </summary>
		private readonly TokenSequence secondaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// secondaryInteger with the Dot rule placed just before the closing ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// Ten rules: Color, ImplicitConstant, ExplicitConstant, the four digit rules, Dot,
		/// any-count ZeroSequence and ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// Both arrays list integer, dot, decimal in that order, so each index pairs a primary
		/// layout with the secondary one built on the same digit rules.
		/// </summary>
		public ExplicitCurrencyEscapedFormat()
		{
			this.TopBorders = new TokenSequence[]
			{
				this.primaryInteger,
				primaryDot,
				primaryDecimal
			};
			this.BottomBorders = new TokenSequence[]
			{
				secondaryInteger,
				secondaryDot,
				secondaryDecimal
			};
		}
	}
}
