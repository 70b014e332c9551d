using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Themes;
using C1.Win.C1Themes.Serialization;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The theme jobs of 061: a theme is made, a property set, saved compressed (a zip written by 088's C1ZipFile) and read
    // back; a theme is applied to a form and its controls; the controller component stays behind its licence check.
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
        public void ARegisteredThemeIsListedAndFoundItsNameTakenOnceUntilUnregistered()
        {
            var theme = MakeTheme(Color.FromArgb(255, 1, 2, 3));
            theme.Name = "Registered-" + Guid.NewGuid().ToString("N");
            var stream = new MemoryStream();
            theme.Save(stream);
            var bytes = stream.ToArray();

            Assert.Equal(theme.Name, C1ThemeController.RegisterTheme(new MemoryStream(bytes)));
            Assert.Contains(theme.Name, C1ThemeController.GetThemes());
            Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(),
                C1ThemeController.GetThemeByName(theme.Name, false).GetColor(@"BaseThemeProperties\Material\Primary").ToArgb());
            Assert.Throws<Exception>(() => C1ThemeController.RegisterTheme(new MemoryStream(bytes)));

            C1ThemeController.UnregisterTheme(theme.Name);
            Assert.DoesNotContain(theme.Name, C1ThemeController.GetThemes());
            Assert.Null(C1ThemeController.GetThemeByName(theme.Name, false));
        }

        [Fact]
        public void TheThemeNamedInTheAppConfigurationBecomesTheApplicationTheme()
        {
            var theme = new C1Theme { Name = "Configured-" + Guid.NewGuid().ToString("N") };
            var stream = new MemoryStream();
            theme.Save(stream);
            C1ThemeController.RegisterTheme(new MemoryStream(stream.ToArray()));
            var file = Path.Combine(_dir, "app.config");
            File.WriteAllText(file, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"C1ApplicationTheme\" value=\"" + theme.Name + "\" /></appSettings></configuration>");
            var configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(
                new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = file }, System.Configuration.ConfigurationUserLevel.None);
            var before = C1ThemeController.ApplicationTheme;
            try
            {
                C1ThemeController.ApplyConfigurationTheme(configuration, false);
                Assert.Equal(theme.Name, C1ThemeController.ApplicationTheme);
            }
            finally
            {
                C1ThemeController.ApplicationTheme = before;
                C1ThemeController.UnregisterTheme(theme.Name);
            }
        }

        [Fact]
        public void ThemeAppliedToAFormColoursTheFormAndItsLabel()
        {
            var theme = new C1Theme { Name = "Sample" };
            var winForms = new BaseThemePropertiesPropBag { Name = "WinForms" };
            var containers = new BaseThemePropertiesPropBag { Name = "Containers" };
            containers.Children.AddInt(new ColorProp { Name = "BackColor", Value = Color.FromArgb(255, 10, 20, 30) });
            var labels = new BaseThemePropertiesPropBag { Name = "Labels" };
            labels.Children.AddInt(new ColorProp { Name = "ForeColor", Value = Color.FromArgb(255, 200, 100, 50) });
            winForms.Children.AddInt(containers);
            winForms.Children.AddInt(labels);
            theme.Children.AddInt(winForms);

            using (var form = new Form())
            using (var label = new Label())
            {
                form.Controls.Add(label);
                C1ThemeController.ApplyThemeToControlTree(form, theme);
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), form.BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(255, 200, 100, 50).ToArgb(), label.ForeColor.ToArgb());

                C1ThemeController.ApplyThemeToControlTree(form, null);
                Assert.Equal(SystemColors.Control.ToArgb(), form.BackColor.ToArgb());
            }
        }

        [Fact]
        public void UnlicensedThemeControllerIsRefused()
        {
            // no licence is installed: the controller's constructor resolves the run-time licence and refuses
            var e = Assert.Throws<System.ComponentModel.LicenseException>(() => new C1ThemeController());
            Assert.Equal("No License", e.Message);
        }

        [Fact]
        public void UnlicensedThemeSettingsDialogIsRefused()
        {
            // the controller editor's settings dialog holds two colour pickers; unlicensed, the first one refuses
            var e = Assert.Throws<System.ComponentModel.LicenseException>(() => new C1.Win.C1Themes.Design.ThemeSettingsForm());
            Assert.Equal(typeof(ColorPickerControl), e.LicensedType);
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

        [Fact]
        public void AnItemReplacedByOneOfAnotherNameLeavesOnlyTheNewName()
        {
            var bag = new BaseThemePropertiesPropBag { Name = "Material" };
            bag.Children.AddInt(new ColorProp { Name = "Primary", Value = Color.Red });
            bag.Children.AddInt(new ColorProp { Name = "Secondary", Value = Color.Blue });

            bag.Children.SetInt(0, new ColorProp { Name = "Accent", Value = Color.Green });

            Assert.Equal(2, bag.Children.Count);
            Assert.Equal("Accent", bag.Children[0].Name);
            Assert.True(bag.Children.Contains("Accent"));
            Assert.False(bag.Children.Contains("Primary"));
            Assert.Same(bag.Children[0], bag.Children["Accent"]);
        }

        [Fact]
        public void AThemeWithAnImageIsSavedAndLoadsTheImageBack()
        {
            var theme = MakeTheme(Color.Red);
            using (var picture = new Bitmap(7, 5))
            {
                theme.Children[0].Children[0].Children.AddInt(new ImageProp { Name = "Logo", Value = new ThemeImage(picture) });
                var stream = new MemoryStream();
                theme.Save(stream);

                var loaded = new C1Theme();
                loaded.Load(new MemoryStream(stream.ToArray()));
                var image = loaded.GetImage(@"BaseThemeProperties\Material\Logo");
                Assert.NotNull(image);
                Assert.Equal(new Size(7, 5), image.Size);
            }
        }

        [Fact]
        public void AMultiColourLinearBrushWithoutColoursStillPaints()
        {
            var brush = new ThemeMultiColorLinearBrush { Angle = 90 };
            using (var gdiBrush = brush.GetBrush(new Rectangle(0, 0, 10, 10)))
                Assert.NotNull(gdiBrush);
        }

        [Fact]
        public void MaterialSettingsWithoutASecondaryColourKeepThePrimaryOne()
        {
            var settings = (C1MaterialThemeSettings)C1ThemeSettings.FromString("ThemeFamily=1;PrimaryColor=255033150243;");
            Assert.Equal(Color.FromArgb(255, 33, 150, 243), settings.PrimaryColor);
            Assert.Equal(Color.Empty, settings.SecondaryColor);
            Assert.Null(C1ThemeSettings.FromString("PrimaryColor=255033150243;"));
        }
    }
}
