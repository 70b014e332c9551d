using System.Collections;
using GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's settings persistence: the framework's XmlSerializer writes an object's public members as XML and reads them
    // back into a new object of the same type, lists and dictionaries item by item.
    public class XmlSettingsTests
    {
        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public ArrayList Items { get; set; } = new ArrayList();
            public Hashtable Widths { get; set; } = new Hashtable();
        }

        [Fact]
        public void SettingsWrittenAsXmlReadBackIntoANewObject()
        {
            var settings = new Settings { Name = "list", Count = 3 };
            settings.Items.Add("a"); settings.Items.Add("b");
            settings.Widths[1] = 40;
            var serializer = new XmlSerializer();
            string xml = serializer.ObjectToXml(settings);
            var read = (Settings)serializer.XmlToObject(xml);
            Assert.Equal("list", read.Name);
            Assert.Equal(3, read.Count);
            Assert.Equal(new object[] { "a", "b" }, read.Items.ToArray());
            Assert.Equal(40, read.Widths[1]);
        }
    }
}
