using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using GrapeCity.Documents.Word;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class WordDocumentTests
    {
        private static string[] Texts(BrabeVelDocument doc) =>
            doc.Body.Paragraphs.Select(p => p.GetRange().Text.TrimEnd('\r', '\n')).ToArray();

        private static BrabeVelDocument SaveAndLoad(BrabeVelDocument doc)
        {
            var ms = new MemoryStream();
            doc.Save(ms);
            // Every saved package keeps the schema (element order of theme, settings and body).
            using (var package = WordprocessingDocument.Open(new MemoryStream(ms.ToArray()), false))
                Assert.Empty(new OpenXmlValidator(FileFormatVersions.Office2019).Validate(package).Select(e => e.Path?.XPath + ": " + e.Description));
            ms.Position = 0;
            var loaded = new BrabeVelDocument();
            loaded.Load(ms);
            return loaded;
        }

        // Job: create a document with paragraphs, save it as .docx, load it, find and replace.
        [Fact]
        public void CreateSaveLoadFindReplace()
        {
            var doc = new BrabeVelDocument();
            doc.Body.Paragraphs.Add("Hello world.");
            doc.Body.Paragraphs.Add("Second paragraph with world in it.");

            var loaded = SaveAndLoad(doc);
            string[] texts = Texts(loaded);

            // Without a licence key the saved document starts with the evaluation notice.
            Assert.Equal(3, texts.Length);
            Assert.Contains("unlicensed", texts[0]);
            Assert.Equal("Hello world.", texts[1]);
            Assert.Equal("Second paragraph with world in it.", texts[2]);

            Assert.Equal(2, loaded.Body.Find("world").Count());
            Assert.Equal(2, loaded.Body.Replace("world", "earth"));
            Assert.Empty(loaded.Body.Find("world"));
            Assert.Equal("Hello earth.", Texts(SaveAndLoad(loaded))[2]);
        }

        // The unlicensed save writes no more than the trial's paragraph limit.
        [Fact]
        public void UnlicensedSaveKeepsTheParagraphLimit()
        {
            var doc = new BrabeVelDocument();
            for (int i = 0; i < 250; i++)
                doc.Body.Paragraphs.Add("p" + i);

            string[] texts = Texts(SaveAndLoad(doc));

            Assert.True(texts.Length <= 201, texts.Length.ToString());
            Assert.DoesNotContain("p249", texts);
        }

        // Built-in styles and list templates come from the built-in formatting and survive a round trip.
        [Fact]
        public void HeadingStyleBulletsAndTableRoundTrip()
        {
            var doc = new BrabeVelDocument();
            doc.Body.Paragraphs.Add("Title").Style = doc.Styles[BuiltInStyleId.Heading1];
            var bullets = doc.ListTemplates.Add(BuiltInListTemplateId.BulletDefault, "bullets");
            for (int i = 0; i < 3; i++)
                doc.Body.Paragraphs.Add("item " + i).ListFormat.Template = bullets;
            doc.Body.Tables.Add(new[] { new[] { "a", "b" }, new[] { "c", "d" } }, doc.Styles[BuiltInStyleId.TableGrid]);

            var loaded = SaveAndLoad(doc);
            var paragraphs = loaded.Body.Paragraphs.ToList();

            Assert.Equal(BuiltInStyleId.Heading1, paragraphs[1].Style.BuiltInId);
            Assert.Equal(3, paragraphs.Count(p => p.ListFormat.Template?.Name == "bullets"));
            Assert.Equal(2, loaded.Body.Tables[0].Rows.Count);
        }

        // Character formatting of a run (the colour reads through the text fill) survives a round trip.
        [Fact]
        public void RunFormattingRoundTrip()
        {
            var doc = new BrabeVelDocument();
            var run = doc.Body.Paragraphs.Add("Plain ").GetRange().Runs.Add("red");
            run.Font.Bold = true;
            run.Font.Size = 18;
            run.Font.Color.RGB = System.Drawing.Color.Red;

            var loaded = SaveAndLoad(doc).Body.Paragraphs[1].GetRange().Runs.Last;

            Assert.True(loaded.Font.Bold);
            Assert.Equal(18, loaded.Font.Size);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), loaded.Font.Color.RGB.ToArgb());
        }

        // A backward search-only pass (no replacement) counts every match once.
        [Fact]
        public void BackwardSearchOnlyCountsEveryMatch()
        {
            var doc = new BrabeVelDocument();
            doc.Body.Paragraphs.Add("xxxaxxxxa");
            Assert.Equal(2, doc.Body.Replace("a", null, new FindReplaceOptions(doc) { SearchBackwards = true }));
        }

        // A data set field is read through its table's row index.
        [Fact]
        public void DataSetSourceReadsFieldByTableIndex()
        {
            var data = new System.Data.DataSet();
            var table = data.Tables.Add("T");
            table.Columns.Add("F");
            table.Rows.Add("a");
            table.Rows.Add("b");
            var source = new GrapeCity.Documents.Core.DataSetSource(data);
            Assert.Equal("b", source.GetValue("T.F", new System.Collections.Generic.List<(string, int)> { ("T", 1) }));
        }

        // A field added without a result has no separator, as Add's contract says.
        [Fact]
        public void ComplexFieldWithoutResultHasNoSeparator()
        {
            var doc = new BrabeVelDocument();
            var field = doc.Body.Paragraphs.Add("Page ").GetRange().ComplexFields.Add("PAGE");
            Assert.Null(field.SeparatorChar);
            Assert.NotNull(doc.Body.Paragraphs.Add("x").GetRange().ComplexFields.Add("PAGE", "1").SeparatorChar);
        }

        // A shape added through the overload with text and geometry gets that geometry.
        [Fact]
        public void AddShapeWithTextArgumentKeepsGeometry()
        {
            var doc = new BrabeVelDocument();
            var run = doc.Body.Paragraphs.Add().GetRange().Runs.Add();
            Assert.Equal(GeometryType.Triangle, run.AddShape(50, 50, null, GeometryType.Triangle).GeometryType);
        }

        // A character style with a linked paragraph style stays the search style.
        [Fact]
        public void FindKeepsLinkedCharacterStyle()
        {
            var doc = new BrabeVelDocument();
            var style = doc.Styles[BuiltInStyleId.Heading1].LinkStyle;
            var options = new FindReplaceOptions(doc);
            options.FormattingOptions.Style = style;
            Assert.Same(style, options.FormattingOptions.Style);
        }

        [Fact]
        public void LoadRejectsDataThatIsNotAPackage()
        {
            var doc = new BrabeVelDocument();
            Assert.Throws<FileFormatException>(() => doc.Load(new MemoryStream(new byte[] { 1, 2, 3 })));
        }

        [Fact]
        public void StyleAndListLookupsRejectWrongArguments()
        {
            var doc = new BrabeVelDocument();
            Assert.Throws<ArgumentException>(() => doc.Styles[BuiltInStyleId.User]);
            // A list template can only be linked to a list style.
            Assert.Throws<ArgumentException>(() => doc.ListTemplates.Add(doc.Styles[BuiltInStyleId.Normal], "x"));
        }

        // A table added without sizes has the documented one row and one cell.
        [Fact]
        public void TableAddedWithoutSizesHasOneCell()
        {
            var doc = new BrabeVelDocument();
            var table = doc.Body.Tables.Add();
            Assert.Equal(1, table.Rows.Count);
            Assert.Equal(1, table.Rows[0].Cells.Count);
        }

        // A style cannot be its own base style.
        [Fact]
        public void StyleRejectsItselfAsBaseStyle()
        {
            var doc = new BrabeVelDocument();
            var style = doc.Styles.Add("Own", StyleType.Paragraph);
            Assert.Throws<ArgumentException>(() => style.BaseStyle = style);
        }

        // Hyperlinks whose address was cleared compare without throwing.
        [Fact]
        public void HyperlinksWithClearedAddressCompare()
        {
            var doc = new BrabeVelDocument();
            var links = doc.Body.Paragraphs.Add().GetRange().Hyperlinks;
            var a = links.Add(new Uri("http://example.com/"), null, "a");
            var b = links.Add(new Uri("http://example.com/"), null, "b");
            a.Address = null;
            b.Address = null;
            Assert.Null(Record.Exception(() => a.Equals(b)));
        }

        // A cell can be added to a row of a math matrix.
        [Fact]
        public void MatrixRowTakesAnAddedCell()
        {
            var doc = new BrabeVelDocument();
            var matrix = doc.Body.Paragraphs.Add().GetRange().OMaths.Add().AddMatrix(1, 1);
            matrix.Rows[0].Cells.Add("x");
            Assert.Equal(2, matrix.Rows[0].Cells.Count);
        }

        public class Named { public string Name => "base"; }
        public class Renamed : Named { public new int Name => 5; }

        // A data object whose class hides an inherited property is read through the hiding one.
        [Fact]
        public void TemplateDataWithHiddenPropertyIsRead()
        {
            Assert.Equal(5, GrapeCity.Documents.Core.MemberAccessor.InvokeMember(new Renamed(), typeof(Renamed), "Name"));
        }

        // An image tag's value may be a JPEG in base64, whose text starts with a slash.
        [Fact]
        public void ImageTagTakesBase64Jpeg()
        {
            var jpeg = new MemoryStream();
            using (var bitmap = new System.Drawing.Bitmap(4, 4))
                bitmap.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
            var image = new GrapeCity.Documents.Core.ImageConverter("image", null, null, null).Format(Convert.ToBase64String(jpeg.ToArray()));
            Assert.NotNull(image);
        }
    }
}
