using System.Drawing;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using Xunit;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Tests
{
    public class PdfDocumentTests
    {
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        // Job: create a PDF document with a page, text and an image, save it and load it back.
        [Fact]
        public void CreateSaveLoadText()
        {
            var doc = new EldeRaDocument();
            var page = doc.Pages.Add();
            var font = Font.FromFile(FontFile);
            page.Graphics.DrawString("Hello from the PDF library", font, 14, Color.Black, new PointF(72, 72));
            var bitmap = new GcBitmap(40, 30, true);
            using (var g = bitmap.CreateGraphics(Color.Red))
                g.FillRectangle(new RectangleF(5, 5, 20, 10), Color.Blue);
            page.Graphics.DrawImage(bitmap, new RectangleF(72, 100, 80, 60), null, GrapeCity.Documents.Drawing.ImageAlign.StretchImage);

            var ms = new MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            Assert.StartsWith("%PDF-", System.Text.Encoding.ASCII.GetString(ms.ToArray(), 0, 5));

            var loaded = new EldeRaDocument();
            loaded.Load(ms);
            Assert.Equal(1, loaded.Pages.Count);
            Assert.Contains("Hello from the PDF library", loaded.Pages[0].GetText());
            Assert.Single(loaded.GetImages());
        }

        // Job (as program 106 runs it): every marker-delimited run is deleted from a loaded PDF.
        [Fact]
        public void DeleteMarkedText()
        {
            var doc = new EldeRaDocument();
            doc.Pages.Add().Graphics.DrawString("Keep this ##secret## and this", Font.FromFile(FontFile), 14, Color.Black, new PointF(72, 72));
            var ms = new MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            var loaded = new EldeRaDocument();
            loaded.Load(ms);

            var find = new FindTextParams("##(.*?)##", false, false, 72f, 72f, false, true);
            loaded.DeleteText(find, GrapeCity.Documents.Pdf.TextMap.DeleteTextMode.Standard, null);
            var saved = new MemoryStream();
            loaded.Save(saved);
            saved.Position = 0;
            var result = new EldeRaDocument();
            result.Load(saved);

            string text = result.Pages[0].GetText();
            Assert.Contains("Keep this", text);
            Assert.Contains("and this", text);
            Assert.DoesNotContain("secret", text);
        }

        // Job: the class map and role map of the structure tree are listed, as a tagged-PDF editor does.
        [Fact]
        public void StructureMapsListTheirEntries()
        {
            var doc = new EldeRaDocument();
            doc.StructTreeRoot.ClassMap.Add("Note", new GrapeCity.Documents.Pdf.Structure.AttrCollection());
            doc.StructTreeRoot.RoleMap.Add("Heading", "H1");
            var names = new System.Collections.Generic.List<string>();
            foreach (var pair in doc.StructTreeRoot.ClassMap)
                names.Add(pair.Key);
            foreach (var pair in doc.StructTreeRoot.RoleMap)
                names.Add(pair.Key + "=" + pair.Value);
            Assert.Equal(new[] { "Note", "Heading=H1" }, names);
        }

        // Job: a loaded PDF with bookmarks is saved with the page mode left to the library.
        [Fact]
        public void AutomaticPageModeOpensTheOutlinesOfALoadedDocument()
        {
            var doc = new EldeRaDocument();
            doc.Pages.Add();
            doc.Outlines.Add(new OutlineNode("Start"));
            var ms = new MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            var loaded = new EldeRaDocument();
            loaded.Load(ms);
            loaded.PageMode = PageMode.Automatic;
            var saved = new MemoryStream();
            loaded.Save(saved);
            saved.Position = 0;
            var result = new EldeRaDocument();
            result.Load(saved);
            Assert.Equal(PageMode.UseOutlines, result.PageMode);
        }

        // Job: form data is imported from an FDF file that was updated incrementally, so its
        // catalog object is defined twice; the later definition counts.
        [Fact]
        public void ImportFormDataFromIncrementallyUpdatedFdf()
        {
            var doc = new EldeRaDocument();
            doc.Pages.Add();
            var field = new GrapeCity.Documents.Pdf.AcroForms.TextField { Name = "name" };
            doc.AcroForm.Fields.Add(field);

            string fdf = "%FDF-1.2\n1 0 obj\n<</FDF<</Fields[<</T(name)/V(old)>>]>>>>\nendobj\n"
                + "trailer\n<</Root 1 0 R>>\n"
                + "1 0 obj\n<</FDF<</Fields[<</T(name)/V(new)>>]>>>>\nendobj\n"
                + "trailer\n<</Root 1 0 R>>\n%%EOF\n";
            doc.ImportFormDataFromFDF(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(fdf)));

            Assert.Equal("new", field.Value);
        }

        // Job: load a PDF whose document title holds balanced parentheses around a slash.
        [Fact]
        public void LoadTitleWithNestedParentheses()
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Title (Minutes (1/2) draft) /Author (Ann) >>",
            };
            var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 5\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size 5 /Root 1 0 R /Info 4 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

            var doc = new EldeRaDocument();
            doc.Load(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(pdf.ToString())));
            Assert.Equal("Minutes (1/2) draft", doc.DocumentInfo.Title);
            Assert.Equal("Ann", doc.DocumentInfo.Author);
        }

        // Job: make a PDF sound object from an RF64 wave file (ds64 chunk with the standard 28 bytes).
        [Fact]
        public void SoundFromRf64Wave()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            System.Action<string> tag = t => w.Write(System.Text.Encoding.ASCII.GetBytes(t));
            tag("RF64"); w.Write(uint.MaxValue); tag("WAVE");
            tag("ds64"); w.Write(28); w.Write(80L); w.Write(8L); w.Write(4L); w.Write(0);
            tag("fmt "); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            tag("data"); w.Write(uint.MaxValue); w.Write(new byte[8]);
            w.Flush();
            ms.Position = 0;

            var sound = SoundObject.FromStream(ms);
            Assert.Equal(8000f, sound.SamplingRate);
            Assert.Equal(16, sound.BitsPerSample);
        }

        // Job: a redaction area is built from two polygons.
        [Fact]
        public void RedactAreaFromTwoPolygons()
        {
            var redact = new GrapeCity.Documents.Pdf.Annotations.RedactAnnotation();
            redact.AddPolygon(new[] { new PointF(10, 10), new PointF(50, 10), new PointF(30, 40) });
            redact.AddPolygon(new[] { new PointF(60, 10), new PointF(90, 10), new PointF(75, 40) });
            Assert.Equal(2, redact.Area.Count);
        }

        // Job: the only bead of an article thread is replaced.
        [Fact]
        public void ReplaceOnlyArticleBead()
        {
            var thread = new GrapeCity.Documents.Pdf.Articles.ArticleThread();
            thread.Beads.Add(new GrapeCity.Documents.Pdf.Articles.ArticleBead());
            var bead = new GrapeCity.Documents.Pdf.Articles.ArticleBead();
            thread.Beads[0] = bead;
            Assert.Equal(1, thread.Beads.Count);
            Assert.Same(bead, thread.Beads[0]);
        }

        // Job: a document with no pages is saved linearized and loads back.
        [Fact]
        public void SaveLinearizedEmptyDocument()
        {
            var ms = new MemoryStream();
            new EldeRaDocument().Save(ms, SaveMode.Linearized);
            ms.Position = 0;
            var loaded = new EldeRaDocument();
            loaded.Load(ms);
            Assert.Equal(0, loaded.Pages.Count);
        }

        // Job: load a PDF whose bookmark children link Next from the last child back to the second.
        [Fact]
        public void LoadOutlineWhoseSiblingChainLoopsBack()
        {
            var doc = LoadObjects(new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Type /Outlines /First 5 0 R /Last 5 0 R /Count 4 >>",
                "<< /Title (Top) /Parent 4 0 R /First 6 0 R /Last 8 0 R /Count 3 >>",
                "<< /Title (A) /Parent 5 0 R /Next 7 0 R >>",
                "<< /Title (B) /Parent 5 0 R /Prev 6 0 R /Next 8 0 R >>",
                "<< /Title (C) /Parent 5 0 R /Prev 7 0 R /Next 7 0 R >>",
            }, "");
            var load = System.Threading.Tasks.Task.Run(() => doc.Outlines[0].Children.Count);
            Assert.True(load.Wait(System.TimeSpan.FromSeconds(30)));
            Assert.Equal(3, load.Result);
        }

        // Job: a page with a form field is cloned with its annotations but without the fields option.
        [Fact]
        public void ClonePageWithAnnotationsClonesItsFields()
        {
            var doc = new EldeRaDocument();
            var page = doc.Pages.Add();
            var field = new GrapeCity.Documents.Pdf.AcroForms.TextField { Name = "name" };
            field.Widget.Page = page;
            field.Widget.Rect = new RectangleF(72, 72, 100, 20);
            doc.AcroForm.Fields.Add(field);

            doc.Pages.ClonePage(0, 1, true, false);

            Assert.Equal(2, doc.AcroForm.Fields.Count);
            Assert.Single(doc.Pages[1].Annotations);
        }

        // Job: encryption set on a new document is turned off again before saving.
        [Fact]
        public void EncryptionCanBeTurnedOffAgain()
        {
            var doc = new EldeRaDocument();
            doc.Pages.Add();
            doc.Security.EncryptHandler = new GrapeCity.Documents.Pdf.Security.StandardSecurityHandlerRev4 { UserPassword = "u" };
            doc.Security.EncryptHandler = null;
            var ms = new MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            var loaded = new EldeRaDocument();
            loaded.Load(ms);
            Assert.Equal(GrapeCity.Documents.Pdf.Security.DecryptionStatus.NotEncrypted, loaded.Security.DecryptionStatus);
        }

        // Job: load a PDF whose Info entry leads to a reference that refers back to itself.
        [Fact]
        public void LoadInfoReferenceCycle()
        {
            var doc = LoadObjects(new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "5 0 R",
                "4 0 R",
            }, " /Info 4 0 R");
            Assert.Equal(1, doc.Pages.Count);
            Assert.Null(doc.DocumentInfo?.Title);
        }

        private static EldeRaDocument LoadObjects(string[] objects, string trailer)
        {
            var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R").Append(trailer)
                .Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var doc = new EldeRaDocument();
            doc.Load(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(pdf.ToString())));
            return doc;
        }

        // Job: the operators of a page that shows text with ' before any font is set are listed.
        [Fact]
        public void DescribeNextLineTextWithoutFont()
        {
            var doc = LoadObjects(new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R >>",
                "<< /Length 11 >>\nstream\nBT (x) ' ET\nendstream",
            }, "");
            var ops = GrapeCity.Documents.Pdf.Operators.OperatorList.Build(doc.Pages[0], 72, 72, true, false);
            Assert.Equal("Move to the next line and show text []", ops.Find(o => o.Name == "'").Desc);
        }
    }
}
