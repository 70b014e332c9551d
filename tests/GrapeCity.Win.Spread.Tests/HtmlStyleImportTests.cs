using System.IO;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's HTML style sheets: a sheet that imports itself is read once.
    public class HtmlStyleImportTests
    {
        [Fact]
        public void StyleSheetThatImportsItselfIsReadOnce()
        {
            string name = "self-import-" + System.Guid.NewGuid().ToString("N") + ".css";
            File.WriteAllText(name, "p { color: red; }\n@import \"" + name + "\";");
            try
            {
                var converter = new HtmlStyleConverter(null, false);
                converter.LoadImport(name);
                Assert.NotNull(converter.GetTagStyle("p"));
            }
            finally
            {
                File.Delete(name);
            }
        }
    }
}
