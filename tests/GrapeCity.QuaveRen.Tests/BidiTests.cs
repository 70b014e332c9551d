using GrapeCity.QuaveRen.Rendering.Bidi;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// Lines with right-to-left text are put in display order before they are drawn (the PDF
	/// engine's text shaping goes through this).
	/// </summary>
	public class BidiTests
	{
		[Fact]
		public void RightToLeftRunsAreReversedAndNumbersKeepTheirOrder()
		{
			Assert.False(BiDiHelper.ContainsRtlCharacters("hello world"));
			Assert.Equal("abc \u05D2\u05D1\u05D0", BiDiHelper.ProcessString("abc \u05D0\u05D1\u05D2", false));
			Assert.Equal("\u05D2\u05D1\u05D0 abc", BiDiHelper.ProcessString("abc \u05D0\u05D1\u05D2", true));
			Assert.Equal("\u05D2 123 \u05D1\u05D0", BiDiHelper.ProcessString("\u05D0\u05D1 123 \u05D2", false));
		}

		[Fact]
		public void SupplementaryCharacterInARightToLeftRunKeepsItsSurrogatePair()
		{
			Assert.Equal("abc \u05D1\uD83D\uDE00\u05D0", BiDiHelper.ProcessString("abc \u05D0\uD83D\uDE00\u05D1", false));
		}
	}
}
