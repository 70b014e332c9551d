/*
 * Holds top and bottom rule sets, each checked by RuleValidator before it is stored, plus a shared
 * DefaultRule that expects a Section, a Semicolon and a Section.
 */
namespace GrapeCity.Documents.Excel
{
	internal class RuleSetSections : IEdgeBorderSets
	{
		internal static TokenSequence DefaultRule { get; private set; }

		public TokenSequence[] TopBorders
		{
			get
			{
				return this.topBorders;
			}
			set
			{
				RuleValidator.ValidateRules(value);
				this.topBorders = value;
			}
		}

		public TokenSequence[] BottomBorders
		{
			get
			{
				return this.bottomBorders;
			}
			set
			{
				RuleValidator.ValidateRules(value);
				this.bottomBorders = value;
			}
		}

		static RuleSetSections()
		{
			// Each kind converts implicitly to a TokenRule that requires a span of one, and the
			// array converts to a TokenSequence.
			RuleSetSections.DefaultRule = new TokenSequence(new TokenRule[]
			{
				NumberFormatTokenKind.Section,
				NumberFormatTokenKind.Semicolon,
				NumberFormatTokenKind.Section
			});
		}

		private TokenSequence[] bottomBorders;

		private TokenSequence[] topBorders;
	}
}
