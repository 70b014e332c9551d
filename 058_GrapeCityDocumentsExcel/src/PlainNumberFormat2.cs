/*
 * Supplies a FormatSectionsTable base with four border groups of token shapes in which an
 * ExplicitConstant marked Any takes the slot that other tables give to LocalizedCurrency. Their
 * initializers fill the readonly fields, and then the constructor collects them into LeftBorders,
 * RightBorders, TopBorders and BottomBorders. Left shapes end with an optional EscapeSpace. Right
 * shapes bracket the digit core with two ImplicitConstant rules. Top shapes contain
 * ExplicitConstant twice, once on each side of Fill.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A data-only class. No LocalizedCurrency appears in any of its shapes.
	/// </summary>
	internal sealed class PlainNumberFormat2 : FormatSectionsTable
	{
		/// <summary>
		/// This body executes after all the field initializers, so the arrays built here never
		/// capture a null field.
		/// </summary>
		public PlainNumberFormat2()
		{
			// Left shapes grow by suffix: the core, then a Dot, then a Dot followed by
			// ZeroSequence marked Any.
			this.LeftBorders = new TokenSequence[]
			{
				this.leftInteger,
				this.leftTrailingDot,
				this.leftDecimal
			};
			// Right shapes insert ImplicitConstant after Fill and end with a second
			// ImplicitConstant instead of EscapeSpace.
			this.RightBorders = new TokenSequence[]
			{
				this.rightInteger,
				this.rightTrailingDot,
				this.rightDecimal
			};
			// topConstant and topConstantAlternate hold identical rules. topConstantWithDigits is
			// the only top shape with a QuestionMarkSequence.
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
		/// Eight rules. ExplicitConstant marked Any sits before Fill, and three rules are marked
		/// Once: the first SharpSequence, CommaSequence and ZeroSequence.
		/// </summary>
		private readonly TokenSequence leftInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Nine rules. A Dot marked Once follows ZeroSequence.
		/// </summary>
		private readonly TokenSequence leftTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.Dot, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Ten rules. A ZeroSequence marked Any follows the Dot, and an optional EscapeSpace closes
		/// the shape.
		/// </summary>
		private readonly TokenSequence leftDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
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
		/// Nine rules with five marked Once. The leading ExplicitConstant marked Any still comes
		/// before Fill.
		/// </summary>
		private readonly TokenSequence rightInteger = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.CommaSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Once)
		};

		/// <summary>
		/// Ten rules. The Dot falls between ZeroSequence and the closing ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightTrailingDot = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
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
		/// Eleven rules. The ZeroSequence marked Any after the Dot precedes the closing
		/// ImplicitConstant.
		/// </summary>
		private readonly TokenSequence rightDecimal = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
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
		/// Five rules with no digit kinds. ExplicitConstant marked Any appears both before and
		/// after Fill.
		/// </summary>
		private readonly TokenSequence topConstant = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Matches topConstant rule for rule.
		/// </summary>
		private readonly TokenSequence topConstantAlternate = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// Six rules. QuestionMarkSequence marked Any comes after the second ExplicitConstant.
		/// </summary>
		private readonly TokenSequence topConstantWithDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Fill, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};

		/// <summary>
		/// At marked Once, with an optional EscapeSpace on each side.
		/// </summary>
		private readonly TokenSequence bottomText = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional),
			new TokenRule(NumberFormatTokenKind.At, RepeatCount.Once),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, RepeatCount.Optional)
		};
	}
}
