using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's font picker model: stepping through the font names of its catalog.
    public class FontPickerModelTests
    {
        [Fact]
        public void SteppingBackBeforeAnyFontIsSelectedWrapsToTheLastName()
        {
            // The catalog's own font enumeration needs Windows GDI, so its name list is given directly.
            var catalog = (FontCatalog)FormatterServices.GetUninitializedObject(typeof(FontCatalog));
            typeof(FontCatalog).GetField("_sortedFontFamilyList", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(catalog, new List<string> { "", "Arial", "Courier New" });
            var model = new FontPickerModel(catalog);
            model.ResetFonts();
            Assert.Equal("Courier New", model.SelectedFontFamily);
        }
    }
}
