using System.Drawing;
using MivoVia;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// A section report's style sheet: named rules parsed from CSS text (MivoVia).
	/// </summary>
	public class SectionStyleSheetTests
	{
		[Fact]
		public void RuleRemovedThroughTheListCanBeAddedAgain()
		{
			var sheet = new StyleSheet();
			var rule = sheet.Add("Heading", "color: red");
			sheet.RemoveAt(sheet.IndexOf(rule));
			Assert.Null(sheet.GetRuleByClassName("Heading"));
			Assert.Equal(Color.Blue.ToArgb(), sheet.Add("Heading", "color: blue").ForeColor.ToArgb());
		}

		[Fact]
		public void BoxShorthandFollowedByAnotherDeclarationKeepsBoth()
		{
			var rule = new StyleSheet().Add("Body", "margin: 1pt 2pt; color: red");
			Assert.Equal(Color.Red.ToArgb(), rule.ForeColor.ToArgb());
		}

		[Fact]
		public void UnknownPropertyKeepsItsValueText()
		{
			var rule = new StyleSheet().Add("Body", "x-spacing: 2pt");
			Assert.Equal("x-spacing: 2pt", rule.CSSText);
		}

		[Fact]
		public void RuleWithoutADeclarationReadsItsDefaultColors()
		{
			var rule = new StyleSheet().Add("Body", "color: red");
			rule.Declaration = null;
			Assert.Equal(Color.Transparent.ToArgb(), rule.ForeColor.ToArgb());
		}

		[Fact]
		public void FractionalPointLengthIsRoundedToWholeTwips()
		{
			Assert.Equal(30f, new CSSValue(1.5f, eCSSUnit.Point).GetLengthTwips(1f));
		}
	}
}
