/*
 * Defines six fixed token layouts led by an ExplicitConstant rule of RepeatCount.Any, and assigns
 * them to the inherited TopBorders and BottomBorders properties. Each layout runs Sharp, Comma,
 * Sharp and Zero rules, and the dot and decimal variants add a Dot and an any-count ZeroSequence.
 * Primary layouts end with EscapeSpace of repeat count 2. Secondary layouts are wrapped in
 * ImplicitConstant rules at both ends and, unlike ExplicitCurrencyEscapedFormat, carry no Color
 * rule.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal sealed class ExplicitImplicitCurrencyEscapedFormat : RuleSetSections
	{
		/// <summary>
		/// Integer layout: the constant, the digit rules, then EscapeSpace as the final rule.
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
		/// The Dot is inserted between the ZeroSequence and the EscapeSpace.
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
		/// Eight rules: the decimal variant adds an any-count ZeroSequence after the Dot, with
		/// EscapeSpace still last.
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
		/// Starts directly with a single ImplicitConstant and no Color rule, and ends with another
		/// ImplicitConstant where the primary layout has EscapeSpace; seven rules in all.
		/// </summary>
		private readonly TokenSequence secondaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1)
		            };

		/// <summary>
		/// secondaryInteger with the Dot placed just before the closing ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDot = (TokenSequence)new TokenRule[]
		{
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
		/// Nine rules: ImplicitConstant, ExplicitConstant, the four digit rules, Dot, any-count
		/// ZeroSequence and ImplicitConstant.
		/// </summary>
		private readonly TokenSequence secondaryDecimal = (TokenSequence)new TokenRule[]
		{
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
		/// TopBorders and BottomBorders get parallel arrays in integer, dot, decimal order. The
		/// same index therefore pairs an EscapeSpace-ended primary layout with its
		/// ImplicitConstant-wrapped secondary layout.
		/// </summary>
		public ExplicitImplicitCurrencyEscapedFormat()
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
