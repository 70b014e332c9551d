/*
 * Builds the four border groups of a FormatSectionsTable from token shapes. Every shape except
 * bottomText requires an ImplicitConstant marked Once directly after LocalizedCurrency and before
 * Fill. The readonly fields are set by initializers before the constructor groups them. The right
 * shapes go further and contain three ImplicitConstant rules: the one after LocalizedCurrency, one
 * after Fill, and one in place of the closing EscapeSpace. That makes them the longest shapes
 * across these tables.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Contributes data only. Editing any array changes the shapes this instance passes to the base
	/// class.
	/// </summary>
	internal sealed class CurrencySignedNumberFormat : FormatSectionsTable
	{
		/// <summary>
		/// This runs after the field initializers, so none of the references collected here are
		/// null.
		/// </summary>
		public CurrencySignedNumberFormat()
		{
			// Each left shape opens with EscapeSpace, LocalizedCurrency and ImplicitConstant, then
			// Fill, and then the shared digit core.
			this.LeftBorders = new TokenSequence[]
			{
				this.leftInteger,
				this.leftTrailingDot,
				this.leftDecimal
			};
			// Right shapes add a second ImplicitConstant before SharpSequence and end with a third
			// one instead of EscapeSpace.
			this.RightBorders = new TokenSequence[]
			{
				this.rightInteger,
				this.rightTrailingDot,
				this.rightDecimal
			};
			// Even the constant shapes require the ImplicitConstant after LocalizedCurrency.
			// topConstant and topConstantAlternate hold the same six rules.
			this.TopBorders = new TokenSequence[]
			{
				this.topConstant,
				this.topConstantAlternate,
				this.topConstantWithDigits
			};
			// This is the only group without an ImplicitConstant.
			this.BottomBorders = new TokenSequence[]
			{
				this.bottomText
			};
		}

		/// <summary>
		/// Nine rules. Four are marked Once: ImplicitConstant, the first SharpSequence,
		/// CommaSequence and ZeroSequence.
		/// </summary>
		private readonly TokenSequence leftInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Ten rules. A Dot marked Once follows ZeroSequence, and an optional EscapeSpace still
		/// closes the shape.
		/// </summary>
		private readonly TokenSequence leftTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Eleven rules. A ZeroSequence marked Any follows the Dot.
		/// </summary>
		private readonly TokenSequence leftDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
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
		/// Ten rules, with ImplicitConstant marked Once at the third, fifth and last positions.
		/// Counted as Once rules that is six: three ImplicitConstant, SharpSequence, CommaSequence,
		/// ZeroSequence.
		/// </summary>
		private readonly TokenSequence rightInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once)
		};

		/// <summary>
		/// Eleven rules. The Dot sits between ZeroSequence and the final ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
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
		/// Twelve rules. After the Dot come a ZeroSequence marked Any and the final
		/// ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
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
		/// Six rules with no digit kinds. ExplicitConstant marked Any follows Fill.
		/// </summary>
		private readonly TokenSequence topConstant = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Holds exactly the same kinds and repeat counts as topConstant.
		/// </summary>
		private readonly TokenSequence topConstantAlternate = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Seven rules. QuestionMarkSequence marked Any follows ExplicitConstant, and an optional
		/// EscapeSpace comes last.
		/// </summary>
		private readonly TokenSequence topConstantWithDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// At marked Once, with an optional EscapeSpace on either side.
		/// </summary>
		private readonly TokenSequence bottomText = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.At, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};
	}
}
