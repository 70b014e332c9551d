using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.Documents.Excel;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // The built-in table style definitions the spreadsheet's TableStyleCollection.InitBuiltInTableStyle takes:
    // 058's builder by name, each element's format written as a dxf for the workbook's dxf reader.
    public class BuiltInTableStyleTests
    {
        private static XmlDocument HeaderDxf(string styleName)
        {
            var sheet = new StyleSheet(null);
            var definition = new PivotStyleBuilder(new CustomStyleManager(sheet)).GetStyle(styleName);
            var header = definition.Elements.Single(e => e.ElementType == TableStyleElementType.HeaderRow);
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                StyleSheetWriter.WriteDxf(writer, sheet.GetDefaultStyle(header.DxfIndex), sheet);
            var document = new XmlDocument();
            document.LoadXml(text.ToString());
            return document;
        }

        [Fact]
        public void MediumTwoHeaderIsBoldOnASolidAccentOneFill()
        {
            var dxf = HeaderDxf("TableStyleMedium2");
            Assert.NotNull(dxf.SelectSingleNode("/dxf/font/b"));
            var fill = dxf.SelectSingleNode("/dxf/fill/patternFill");
            Assert.Equal("solid", fill.Attributes["patternType"].Value);
            Assert.Equal("4", fill.SelectSingleNode("bgColor").Attributes["theme"].Value);
        }

        [Fact]
        public void NameOutsideTheBuiltInsGivesNoDefinition()
        {
            Assert.Null(new PivotStyleBuilder(new CustomStyleManager(new StyleSheet(null))).GetStyle("Table Style 1"));
        }
    }
}
