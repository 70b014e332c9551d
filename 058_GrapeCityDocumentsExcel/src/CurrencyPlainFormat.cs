/*
 * Defines six fixed token layouts and assigns them, three each, to the inherited TopBorders and
 * BottomBorders properties. Primary layouts are a LocalizedCurrency rule with RepeatCount.Any
 * followed by Sharp, Comma, Sharp and Zero rules. The dot and decimal variants append a Dot and
 * then an any-count ZeroSequence. Secondary layouts put Color and ImplicitConstant rules in front
 * of the same lists and, unlike CurrencyEscapedSpaceFormat, add no closing rule after the digits.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal sealed class CurrencyPlainFormat : RuleSetSections
	{
		/// <summary>
		/// Integer layout with no suffix rule; the last rule is the single ZeroSequence.
		/// </summary>
		private readonly TokenSequence primaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1)
		};

		/// <summary>
		/// Adds one Dot rule after primaryInteger's digit rules.
		/// </summary>
		private readonly TokenSequence primaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1)
		};

		/// <summary>
		/// Adds a RepeatCount.Any ZeroSequence after the Dot of primaryDot, which makes this the
		/// longest primary layout at seven rules.
		/// </summary>
		private readonly TokenSequence primaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		            };

		/// <summary>
		/// Two prefix rules, Color with repeat count 5 and a single ImplicitConstant, come before
		/// the currency rule; the tail matches primaryInteger exactly.
		/// </summary>
		private readonly TokenSequence secondaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1)
		            };

		/// <summary>
		/// secondaryInteger with a Dot rule after the ZeroSequence.
		/// </summary>
		private readonly TokenSequence secondaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1)
		            };

		/// <summary>
		/// Nine rules: the two-rule prefix plus all seven rules of primaryDecimal.
		/// </summary>
		private readonly TokenSequence secondaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		            };

		/// <summary>
		/// Arrays are built in integer, dot, decimal order for both sides, so each secondary layout
		/// lines up by index with the primary layout it extends. The field initializers have run
		/// before this body, so the fields are already assigned.
		/// </summary>
		public CurrencyPlainFormat()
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
