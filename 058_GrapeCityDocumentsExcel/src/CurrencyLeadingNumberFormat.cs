/*
 * Defines, as ordered lists of token rules, the shapes handed to the four border groups of a
 * FormatSectionsTable, with LocalizedCurrency allowed ahead of Fill and the digit tokens. Private
 * readonly fields hold the TokenRule arrays. C# runs their initializers before the constructor
 * body, which then collects them into the inherited LeftBorders, RightBorders, TopBorders and
 * BottomBorders. Left and right shapes share one digit core, top shapes carry constants instead of
 * digits, and the bottom shape carries At.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// The class has no logic of its own. Its behaviour is only the data it passes to the base
	/// class, so any change here changes what that base receives.
	/// </summary>
	internal sealed class CurrencyLeadingNumberFormat : FormatSectionsTable
	{
		/// <summary>
		/// The assignments below read fields that their initializers have already filled, because
		/// those initializers run first. Each new instance gets its own arrays.
		/// </summary>
		public CurrencyLeadingNumberFormat()
		{
			// Listed shortest first. leftTrailingDot is leftInteger plus a Dot, and leftDecimal is
			// leftTrailingDot plus a ZeroSequence marked Any.
			this.LeftBorders = new TokenSequence[]
			{
				this.leftInteger,
				this.leftTrailingDot,
				this.leftDecimal
			};
			// Uses the same digit core as the left group. The only change is that the leading
			// optional EscapeSpace becomes an ImplicitConstant marked Once.
			this.RightBorders = new TokenSequence[]
			{
				this.rightInteger,
				this.rightTrailingDot,
				this.rightDecimal
			};
			// Three constant shapes. In this class topConstant and topConstantAlternate hold
			// identical rules.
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
		/// Eight rules. Three are marked Once: the first SharpSequence, CommaSequence and
		/// ZeroSequence. The second SharpSequence is Optional and LocalizedCurrency is Any.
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
		/// Nine rules. It is leftInteger with a Dot marked Once placed between ZeroSequence and the
		/// closing EscapeSpace.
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
		/// Ten rules. The tail reads ZeroSequence, Dot, ZeroSequence marked Any, EscapeSpace.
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
		/// ImplicitConstant marked Once takes the place of the opening EscapeSpace. Everything
		/// after it, including the closing optional EscapeSpace, matches leftInteger.
		/// </summary>
		private readonly TokenSequence rightInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// This is rightInteger plus a Dot after ZeroSequence. When editing the digit core, keep it
		/// in step with leftTrailingDot.
		/// </summary>
		private readonly TokenSequence rightTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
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
		/// This is rightTrailingDot plus a ZeroSequence marked Any after the Dot, for ten rules in
		/// all.
		/// </summary>
		private readonly TokenSequence rightDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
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
		/// Contains no digit kinds. An ExplicitConstant marked Any sits between Fill and the
		/// closing EscapeSpace, where other groups have their digit core.
		/// </summary>
		private readonly TokenSequence topConstant = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		private readonly TokenSequence topConstantAlternate = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// This is topConstant with a QuestionMarkSequence marked Any added before the closing
		/// EscapeSpace, for six rules.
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
		/// At marked Once, between two optional EscapeSpace rules. It is the only bottom shape
		/// here.
		/// </summary>
		private readonly TokenSequence bottomText = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.At, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};
	}
}
