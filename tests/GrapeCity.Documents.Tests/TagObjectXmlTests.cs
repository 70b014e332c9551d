using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // Worksheet tags are written as one element each (OpenXmlHelper.WriteObject) and read back
    // (ReadObject) inside the reader loop TagStorage runs over sibling elements.
    public class TagObjectXmlTests
    {
        private static string Write(params object[] values)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("tags");
                foreach (var value in values)
                    OpenXmlHelper.WriteObject(writer, "value", value);
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private static List<object> Read(string xml)
        {
            var result = new List<object>();
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.Read();
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                    result.Add(OpenXmlHelper.ReadObject(reader));
            }
            return result;
        }

        [Fact]
        public void TagValuesComeBackWithTheirTypes()
        {
            var date = new DateTime(2024, 2, 29, 13, 14, 15, DateTimeKind.Utc);
            var back = Read(Write("text", 0.1 + 0.2, 7, true, date, DayOfWeek.Friday, ""));
            Assert.Equal(new object[] { "text", 0.1 + 0.2, 7, true, date, DayOfWeek.Friday, "" }, back);
            Assert.Equal(DateTimeKind.Utc, ((DateTime)back[4]).Kind);
        }

        [Fact]
        public void TagOfAnUnknownTypeReadsAsNullAndTheNextOneStillReads()
        {
            string xml = "<tags><value type=\"No.Such.Type, NoSuchAssembly\"><a>1</a></value><value type=\"System.Int32\">5</value></tags>";
            Assert.Equal(new object[] { null, 5 }, Read(xml));
        }

        [Fact]
        public void TagOfAnotherTypeGoesThroughXmlSerializer()
        {
            var back = Read(Write(new List<string> { "a", "b" }, 3));
            Assert.Equal(new List<string> { "a", "b" }, back[0]);
            Assert.Equal(3, back[1]);
        }
    }
}
