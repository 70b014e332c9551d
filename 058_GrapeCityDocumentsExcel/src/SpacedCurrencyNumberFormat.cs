/*
 * Supplies a FormatSectionsTable base with token shapes where LocalizedCurrency marked Any may
 * precede Fill. The readonly fields are built by their initializers before the constructor assigns
 * them to the four inherited border arrays. Left and top shapes match CurrencyLeadingNumberFormat.
 * Each right shape inserts a single ImplicitConstant between Fill and the digit core, yet still
 * ends with an optional EscapeSpace. That is the point where it differs from CurrencyNumberFormat,
 * whose right shapes end with an ImplicitConstant.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Holds data only. The differences from the other currency tables lie entirely in the
	/// right-hand arrays.
	/// </summary>
	internal sealed class SpacedCurrencyNumberFormat : FormatSectionsTable
	{
		/// <summary>
		/// This body runs after the field initializers, so every sequence referenced here already
		/// exists.
		/// </summary>
		public SpacedCurrencyNumberFormat()
		{
			// Three left shapes that grow by suffix: the core, then a Dot, then a Dot and
			// ZeroSequence marked Any.
			this.LeftBorders = new TokenSequence[]
			{
				this.leftInteger,
				this.leftTrailingDot,
				this.leftDecimal
			};
			// Each right shape is its left counterpart with one ImplicitConstant marked Once
			// inserted after Fill.
			this.RightBorders = new TokenSequence[]
			{
				this.rightInteger,
				this.rightTrailingDot,
				this.rightDecimal
			};
			// topConstant and topConstantAlternate carry identical rules. Only
			// topConstantWithDigits adds QuestionMarkSequence.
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
		/// Eight rules. The first SharpSequence, CommaSequence and ZeroSequence are marked Once,
		/// and the second SharpSequence is Optional.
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
		/// Nine rules. A Dot marked Once comes before the closing optional EscapeSpace.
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
		/// Ten rules. A ZeroSequence marked Any follows the Dot.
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
		/// Nine rules, four marked Once: ImplicitConstant, SharpSequence, CommaSequence and
		/// ZeroSequence. The shape closes with an optional EscapeSpace, not a second
		/// ImplicitConstant.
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
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Ten rules. The Dot follows ZeroSequence, and the closing EscapeSpace is still optional.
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
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Eleven rules. ZeroSequence marked Any follows the Dot, then the optional EscapeSpace.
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
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Five rules with no digit kinds. ExplicitConstant marked Any follows Fill.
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
		/// The same kinds and repeat counts as topConstant.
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
		/// Six rules. QuestionMarkSequence marked Any comes before the closing EscapeSpace.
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
		/// At marked Once, with optional EscapeSpace on both sides. This is the only bottom shape.
		/// </summary>
		private readonly TokenSequence bottomText = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.At, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};
	}
}
