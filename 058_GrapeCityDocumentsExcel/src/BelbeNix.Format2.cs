/*
 * Holds four arrays of token sequences, one for each side, behind the IFourSideBorders properties.
 * It also keeps one shared default pattern that the static constructor builds a single time for
 * the type. Only the left and right setters pass their value through RuleValidator.ValidateRules
 * before storing it.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FormatSectionsTable : IFourSideBorders
	{
		private static TokenSequence defaultSections;

		private TokenSequence[] leftBorders;

		private TokenSequence[] rightBorders;

		private TokenSequence[] topBorders;

		private TokenSequence[] bottomBorders;

		internal static TokenSequence DefaultSections
		{
			get
			{
				return defaultSections;
			}
			private set
			{
				defaultSections = value;
			}
		}
		static FormatSectionsTable()
		{
			// Seven rules alternate Section and Semicolon, giving four Section rules separated by
			// three Semicolon rules.
			DefaultSections = (TokenSequence)new TokenRule[]
			{
				(TokenRule)NumberFormatTokenKind.Section,
				(TokenRule)NumberFormatTokenKind.Semicolon,
				(TokenRule)NumberFormatTokenKind.Section,
				(TokenRule)NumberFormatTokenKind.Semicolon,
				(TokenRule)NumberFormatTokenKind.Section,
				(TokenRule)NumberFormatTokenKind.Semicolon,
				(TokenRule)NumberFormatTokenKind.Section
			};
		}

		public TokenSequence[] LeftBorders
		{
			get
			{
				return this.leftBorders;
			}
			set
			{
				// ValidateRules runs before the assignment, so if it throws, the previous array
				// stays in leftBorders; the same holds for RightBorders.
				RuleValidator.ValidateRules(value);
				this.leftBorders = value;
			}
		}

		public TokenSequence[] RightBorders
		{
			get
			{
				return this.rightBorders;
			}
			set
			{
				RuleValidator.ValidateRules(value);
				this.rightBorders = value;
			}
		}

		public TokenSequence[] TopBorders
		{
			get
			{
				return this.topBorders;
			}
			set
			{
				this.topBorders = value;
			}
		}

		public TokenSequence[] BottomBorders
		{
			get
			{
				return bottomBorders;
			}
			set
			{
				bottomBorders = value;
			}
		}

		public FormatSectionsTable()
		{
		}
	}
}
