/*
 * Defines six fixed token layouts led by a LocalizedCurrency rule of RepeatCount.Any, and assigns
 * them to the inherited TopBorders and BottomBorders properties. After the currency rule come
 * Sharp, Comma, Sharp and Zero rules, and the dot and decimal variants add a Dot and an any-count
 * ZeroSequence. Primary layouts end with EscapeSpace of repeat count 2. Secondary layouts have no
 * Color rule and are wrapped in a single ImplicitConstant rule at each end.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal sealed class ImplicitCurrencyEscapedFormat : RuleSetSections
	{
		/// <summary>
		/// Integer layout: the currency rule, the four digit rules, then EscapeSpace last.
		/// </summary>
		private readonly TokenSequence primaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		};

		/// <summary>
		/// The Dot goes after the ZeroSequence and before EscapeSpace.
		/// </summary>
		private readonly TokenSequence primaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		};

		/// <summary>
		/// Eight rules: adds an any-count ZeroSequence after the Dot, keeping EscapeSpace as the
		/// final rule.
		/// </summary>
		private readonly TokenSequence primaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, (RepeatCount)2)
		            };

		/// <summary>
		/// Seven rules: ImplicitConstant, the currency and digit rules of primaryInteger, then
		/// ImplicitConstant in place of EscapeSpace. Unlike CurrencyEscapedSpaceFormat, there is no
		/// leading Color rule.
		/// </summary>
		private readonly TokenSequence secondaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// secondaryInteger with a Dot rule just before the closing ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// Nine rules, ending with Dot, an any-count ZeroSequence and ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// Both arrays list integer, dot, decimal in that order, so TopBorders[i] and
		/// BottomBorders[i] share the same digit rules and differ only in their first and last
		/// rules.
		/// </summary>
		public ImplicitCurrencyEscapedFormat()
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
