using System.IO;
using System.Xml;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The char mask control: its boxes and format set through the control, each typed character run through the editor's
    // key command as its KeyPress runs it (KeyPress itself first peeks the window's queued WM_CHARs through user32, which
    // Mono lacks); each accepted character lands in the next input box, past the literal box.
    public class CharMaskTests
    {
        [Fact]
        public void TypedDigitsLandInTheInputBoxesPastTheLiteralAndALetterIsRefused()
        {
            // Fixed-size boxes and no Dispose: an input box measures its font through gdi32, and the editor's IME assistant
            // asks user32 for the focus on Dispose, which Mono lacks.
            var mask = new GcCharMask();
            mask.CharBoxes.AddRange(new CharBox[] { new InputBox { AutoSize = false }, new InputBox { AutoSize = false },
                new LiteralBox { Text = "-", AutoSize = false }, new InputBox { AutoSize = false } });
            mask.Format = "9";
            int refused = 0;
            mask.Editor.InvalidInput += delegate { refused++; };
            foreach (char c in "1x23")
                new CharMaskEditor.CharKeyCommand(c.ToString()).Execute(mask.Editor);

            Assert.Equal(1, refused);
            Assert.Equal("123", mask.Value);
            Assert.Equal("12-3", mask.Text);
            Assert.Equal("3", mask.CharBoxes[3].InnerText);
        }

        [Fact]
        public void RemovingAnInputBoxCutsTheValueToTheBoxesLeft()
        {
            var mask = new GcCharMask();
            mask.CharBoxes.AddRange(new CharBox[] { new InputBox { AutoSize = false }, new LiteralBox { Text = "-", AutoSize = false },
                new InputBox { AutoSize = false }, new InputBox { AutoSize = false } });
            mask.Value = "123";
            int changed = 0;
            mask.ValueChanged += delegate { changed++; };

            mask.CharBoxes.RemoveAt(3);

            Assert.Equal("12", mask.Value);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void RecommendedValueForMoreThanSixBoxesSurvivesTheXmlRoundTrip()
        {
            var cellType = new GcCharMaskCellType();
            cellType.CharBoxes.AddRange(new CharBoxInfo[] { new InputBoxInfo(), new InputBoxInfo() });
            cellType.RecommendedValue = "12345678";
            var text = new StringWriter();
            using (var w = new XmlTextWriter(text))
            {
                w.WriteStartElement("CellType");
                cellType.Serialize(w);
                w.WriteEndElement();
            }
            var doc = new XmlDocument();
            doc.LoadXml(text.ToString());

            var read = new GcCharMaskCellType();
            read.Deserialize(new XmlNodeReader(doc.DocumentElement));

            Assert.Equal(8, read.CharBoxes.Count);
            Assert.Equal("12345678", read.RecommendedValue);
        }

        [Fact]
        public void PastingOverALiteralInsertsTheCharactersWhereTheInputStands()
        {
            var mask = new GcCharMask();
            mask.CharBoxes.AddRange(new CharBox[] { new InputBox { AutoSize = false }, new InputBox { AutoSize = false },
                new LiteralBox { Text = "-", AutoSize = false }, new InputBox { AutoSize = false }, new InputBox { AutoSize = false },
                new InputBox { AutoSize = false } });
            mask.Value = "125";

            Assert.True(mask.Editor.SetCharBoxesText(2, 2, "-34"));
            Assert.Equal("12345", mask.Value);
        }
    }
}
