/*
 * Supplies a FormatSectionsTable base with four border groups of token shapes, in which
 * LocalizedCurrency marked Any may lead the number. The readonly fields are built by their
 * initializers before the constructor groups them into LeftBorders, RightBorders, TopBorders and
 * BottomBorders. The left and top shapes are the same as in CurrencyLeadingNumberFormat. The right
 * shapes differ: each one wraps its digit core between two ImplicitConstant rules and has no
 * closing EscapeSpace.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Holds data only. The token order inside each array is the whole specification this class
	/// contributes.
	/// </summary>
	internal sealed class CurrencyNumberFormat : FormatSectionsTable
	{
		/// <summary>
		/// Field initializers have already run when this body executes, so every array element
		/// below refers to a filled sequence.
		/// </summary>
		public CurrencyNumberFormat()
		{
			// Three left shapes that grow by suffix: nothing, then a Dot, then a Dot followed by
			// ZeroSequence marked Any.
			this.LeftBorders = new TokenSequence[]
			{
				this.leftInteger,
				this.leftTrailingDot,
				this.leftDecimal
			};
			// Each right shape keeps the left prefix of EscapeSpace, LocalizedCurrency and Fill.
			// It then adds an ImplicitConstant before SharpSequence and another in place of the
			// closing EscapeSpace.
			this.RightBorders = new TokenSequence[]
			{
				this.rightInteger,
				this.rightTrailingDot,
				this.rightDecimal
			};
			// topConstant and topConstantAlternate carry the same five rules. Only
			// topConstantWithDigits adds a QuestionMarkSequence.
			this.TopBorders = new TokenSequence[]
			{
				this.topConstant,
				this.topConstantAlternate,
				this.topConstantWithDigits
			};
			this.BottomBorders = new TokenSequence[]
			{
				this.bottomText
			};
		}

		/// <summary>
		/// Eight rules. SharpSequence, CommaSequence and ZeroSequence are marked Once, and a second
		/// SharpSequence between them is Optional.
		/// </summary>
		private readonly TokenSequence leftInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Adds a Dot marked Once after ZeroSequence. The result is nine rules, still closed by an
		/// optional EscapeSpace.
		/// </summary>
		private readonly TokenSequence leftTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Adds a ZeroSequence marked Any after the Dot. The result is ten rules.
		/// </summary>
		private readonly TokenSequence leftDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Nine rules. ImplicitConstant marked Once appears twice, once after Fill and once as the
		/// last rule, so there is no trailing EscapeSpace.
		/// </summary>
		private readonly TokenSequence rightInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once)
		};

		/// <summary>
		/// Ten rules. Here the Dot falls between ZeroSequence and the final ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once)
		};

		/// <summary>
		/// Eleven rules. After the Dot comes a ZeroSequence marked Any, and then the final
		/// ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once)
		};

		/// <summary>
		/// Has no digit kinds. ExplicitConstant marked Any follows Fill and precedes the closing
		/// optional EscapeSpace.
		/// </summary>
		private readonly TokenSequence topConstant = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Rule for rule the same as topConstant in this class.
		/// </summary>
		private readonly TokenSequence topConstantAlternate = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Six rules. QuestionMarkSequence marked Any follows ExplicitConstant.
		/// </summary>
		private readonly TokenSequence topConstantWithDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// A single At marked Once, which may be surrounded by optional EscapeSpace rules.
		/// </summary>
		private readonly TokenSequence bottomText = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.At, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};
	}
}
