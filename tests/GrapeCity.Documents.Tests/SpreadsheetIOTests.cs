using System;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Excel.Encryption;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // The spreadsheet readers' container and decryption steps (154 IO) and the exchangeable object form.
    public class SpreadsheetIOTests
    {
        private static MemoryStream CompoundFile(string name, byte[] data)
        {
            var document = new CompoundFileDocument();
            document.Root.Streams.Add(name, data);
            var storage = new StorageNode();
            storage.Streams.Add("Inner", new byte[] { 9 });
            document.Root.Storages.Add("Storage", storage);
            var stream = new MemoryStream();
            document.Save(stream);
            return stream;
        }

        // The BIFF8 reader finds the Workbook stream by name (without case) from wherever the stream was left;
        // a storage or a missing name is no stream.
        [Fact]
        public void CompoundFileReaderFindsRootStreamsByNameOnly()
        {
            var stream = CompoundFile("WORKBOOK", new byte[] { 1, 2, 3 });
            stream.Seek(8, SeekOrigin.Begin);
            var reader = new CompoundFileReader(stream);
            var entry = reader.FindStream("Workbook");
            Assert.NotNull(entry);
            var data = new MemoryStream();
            reader.GetStreamEnumerator(entry).CopyTo(data);
            Assert.Equal(new byte[] { 1, 2, 3 }, data.ToArray());
            Assert.Null(reader.FindStream("Storage"));
            Assert.Null(reader.OpenStream("Book"));
        }

        // A package encrypted with a password opens with that password only (standard encryption, as saved).
        [Fact]
        public void EncryptionEngineDecryptsWithTheRightPasswordOnly()
        {
            byte[] package = Encoding.ASCII.GetBytes("PK package bytes " + new string('x', 5000));
            Assert.True(EncryptionUtil.TryEncrypt(new MemoryStream(package), out MemoryStream encrypted, "secret"));
            var container = new CompoundFileReader(encrypted);

            using (var engine = new EncryptionEngine())
            {
                Assert.True(engine.LoadEncryptionInfo(container.OpenStream("EncryptionInfo")));
                Assert.Null(engine.Decrypt(container.OpenStream("EncryptedPackage"), "other"));
                var result = engine.Decrypt(container.OpenStream("EncryptedPackage"), "secret");
                Assert.NotNull(result);
                var data = new MemoryStream();
                result.Seek(0, SeekOrigin.Begin);
                result.CopyTo(data);
                Assert.Equal(package, data.ToArray());
            }
        }

        [Fact]
        public void EncryptionEngineRefusesUnknownEncryptionInfo()
        {
            using (var engine = new EncryptionEngine())
            {
                Assert.False(engine.LoadEncryptionInfo(new MemoryStream(new byte[] { 9, 0, 9, 0, 0, 0, 0, 0 })));
                Assert.Null(engine.Decrypt(new MemoryStream(new byte[16]), "secret"));
            }
        }

        public enum Kind { First, Second }

        public class Point
        {
            public int X { get; set; }
            public string Label { get; set; }
        }

        // Tags of any type are written and read back, each reader left on its element's end so the next
        // element follows; an element without a type is null.
        [Fact]
        public void WriteObjectThenReadObjectKeepsValuesOfEachKind()
        {
            var date = new DateTime(2020, 2, 29, 13, 5, 7, DateTimeKind.Utc);
            var values = new object[] { 42, 1.5, "a b", true, date, Kind.Second, new Point { X = 3, Label = "p" }, null };
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("cells");
                foreach (var value in values)
                    OpenXmlHelper.WriteObject(writer, "value", value);
                writer.WriteEndElement();
            }

            using (var reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                var read = new System.Collections.Generic.List<object>();
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                    read.Add(OpenXmlHelper.ReadObject(reader));
                Assert.Equal(values.Length, read.Count);
                Assert.Equal(42, read[0]);
                Assert.Equal(1.5, read[1]);
                Assert.Equal("a b", read[2]);
                Assert.Equal(true, read[3]);
                Assert.Equal(date, read[4]);
                Assert.Equal(Kind.Second, read[5]);
                var point = Assert.IsType<Point>(read[6]);
                Assert.Equal(3, point.X);
                Assert.Equal("p", point.Label);
                Assert.Null(read[7]);
            }
        }

        // A shape's text body read with a warp preset and shrink-to-fit keeps both when saved, and
        // a font scale read as a whole number is saved as that whole number.
        [Fact]
        public void TextBodyKeepsWarpAndAutofitOnSave()
        {
            const string a = "http://schemas.openxmlformats.org/drawingml/2006/main";
            Func<string, string> resave = body =>
            {
                var properties = new global::GrapeCity.Drawing.TextBodyProperties();
                using (var reader = XmlReader.Create(new StringReader("<a:bodyPr xmlns:a=\"" + a + "\">" + body + "</a:bodyPr>")))
                {
                    reader.MoveToContent();
                    properties.ReadFromXml(reader, null, new UnitConverter(96));
                }
                var text = new StringBuilder();
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("a", "sp", a);
                    properties.WriteToXml(writer, null, new ExportContext());
                    writer.WriteEndElement();
                }
                return text.ToString();
            };

            string saved = resave("<a:prstTxWarp prst=\"textArchUp\"><a:avLst/></a:prstTxWarp><a:normAutofit/>");
            Assert.Contains("<a:prstTxWarp prst=\"textArchUp\"><a:avLst /></a:prstTxWarp>", saved);
            Assert.Contains("<a:normAutofit />", saved);

            saved = resave("<a:normAutofit fontScale=\"92500\" lnSpcReduction=\"10000\"/>");
            Assert.Contains("<a:normAutofit fontScale=\"92500\" lnSpcReduction=\"10000\" />", saved);
        }
    }
}
