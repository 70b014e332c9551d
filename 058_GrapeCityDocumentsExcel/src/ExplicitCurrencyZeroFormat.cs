/*
 * Defines six fixed token layouts led by an ExplicitConstant rule of RepeatCount.Any, and assigns
 * them, three each, to the inherited TopBorders and BottomBorders properties. Each layout
 * continues with Sharp, Comma, Sharp and Zero rules, and the dot and decimal variants add a Dot
 * and then an any-count ZeroSequence. Secondary layouts put a Color rule and one ImplicitConstant
 * rule in front and add nothing after the digits.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal sealed class ExplicitCurrencyZeroFormat : RuleSetSections
	{
		/// <summary>
		/// Integer layout with no suffix; the last rule is the single ZeroSequence.
		/// </summary>
		private readonly TokenSequence primaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1)
		};

		/// <summary>
		/// The same five rules as primaryInteger plus one Dot.
		/// </summary>
		private readonly TokenSequence primaryDot = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1)
		};

		/// <summary>
		/// Seven rules: ExplicitConstant, the four digit rules, Dot and an any-count ZeroSequence.
		/// </summary>
		private readonly TokenSequence primaryDecimal = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		            };

		/// <summary>
		/// The two-rule prefix, Color with repeat count 5 and then a single ImplicitConstant, comes
		/// before ExplicitConstant; the rest matches primaryInteger.
		/// </summary>
		private readonly TokenSequence secondaryInteger = (TokenSequence)new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Color, (RepeatCount)5),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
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
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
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
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, (RepeatCount)2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.Dot, (RepeatCount)1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		            };

		/// <summary>
		/// Both arrays are in integer, dot, decimal order, so each secondary layout sits at the
		/// same index as the primary layout it prefixes. The arrays reference this instance's
		/// readonly sequences.
		/// </summary>
		public ExplicitCurrencyZeroFormat()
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
