using System;
using System.Drawing;
using System.IO;
using System.Text;
using C1.Win.C1Themes;
using C1.Win.C1Themes.Serialization;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The theme job of 061 without C1ThemeController (which waits for 088's licensing): a theme is made, a property set,
    // saved compressed (a zip written by 088's C1ZipFile) and read back.
    public class ThemeTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "c1theme-" + Guid.NewGuid().ToString("N"));

        public ThemeTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        static C1Theme MakeTheme(Color primary)
        {
            var theme = new C1Theme { Name = "Sample" };
            var section = new BaseThemePropertiesPropBag { Name = "BaseThemeProperties" };
            var material = new BaseThemePropertiesPropBag { Name = "Material" };
            material.Children.AddInt(new ColorProp { Name = "Primary", Value = primary });
            section.Children.AddInt(material);
            theme.Children.AddInt(section);
            return theme;
        }

        [Fact]
        public void CompressedThemeFileLoadsBackWithTheSameValue()
        {
            var path = Path.Combine(_dir, "sample." + C1Theme.CompressedExt);
            MakeTheme(Color.FromArgb(255, 12, 34, 56)).Save(path);

            var bytes = File.ReadAllBytes(path);
            Assert.Equal((byte)'P', bytes[0]);
            Assert.Equal((byte)'K', bytes[1]);

            var loaded = new C1Theme();
            loaded.Load(path);
            Assert.Equal("Sample", loaded.Name);
            Assert.Equal(Color.FromArgb(255, 12, 34, 56).ToArgb(), loaded.GetColor(@"BaseThemeProperties\Material\Primary").ToArgb());
            Assert.Equal("Sample", C1Theme.GetThemeName(path));
        }

        [Fact]
        public void ThemeOfANewerFormatIsRefused()
        {
            var xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><C1Theme DocVersion=\"9.0 9.9.99999.1\" Name=\"Future\">"
                + "<Children Type=\"C1.Win.C1Themes.ThemeItemCollection\" /></C1Theme>";
            var theme = new C1Theme();
            var e = Assert.Throws<SerializerException>(() => theme.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml))));
            Assert.Contains("9.9.99999.1", e.Message);
        }

        [Fact]
        public void MissingValueIsReportedAndDefaultIsUsed()
        {
            var theme = MakeTheme(Color.Red);
            Assert.Throws<Exception>(() => theme.GetColor(@"BaseThemeProperties\Material\Secondary"));
            Assert.Equal(Color.Blue, theme.GetColor(@"BaseThemeProperties\Material\Secondary", Color.Blue));
        }
    }
}
