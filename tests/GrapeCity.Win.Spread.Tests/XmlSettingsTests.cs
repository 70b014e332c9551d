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

        public class Grid
        {
            public int[] Marks { get; set; }
            public int[,] Table { get; set; } = new int[0, 3];
        }

        [Fact]
        public void NullArrayMemberIsWrittenAndReadBackAsNull()
        {
            var serializer = new XmlSerializer();
            var read = (Grid)serializer.XmlToObject(serializer.ObjectToXml(new Grid { Table = new int[1, 1] }));
            Assert.Null(read.Marks);
        }

        [Fact]
        public void TwoDimensionalArrayWithNoRowsIsWrittenAndReadBack()
        {
            var serializer = new XmlSerializer();
            var read = (Grid)serializer.XmlToObject(serializer.ObjectToXml(new Grid { Marks = new[] { 1 } }));
            Assert.Equal(0, read.Table.GetLength(0));
            Assert.Equal(3, read.Table.GetLength(1));
        }

        public class Tail
        {
            public int Count { get; set; }
            public int[] Marks { get; set; }
        }

        [Fact]
        public void NullArrayMemberSortedLastIsReadBackWithoutHanging()
        {
            var serializer = new XmlSerializer();
            string xml = serializer.ObjectToXml(new Tail { Count = 2 });
            Tail read = null;
            var reading = System.Threading.Tasks.Task.Run(() => read = (Tail)serializer.XmlToObject(xml));
            Assert.True(reading.Wait(5000), "reading back hangs");
            Assert.Equal(2, read.Count);
            Assert.Null(read.Marks);
        }

        [Fact]
        public void ListWithANullItemIsWrittenAndReadBack()
        {
            var settings = new Settings { Name = "list" };
            settings.Items.Add("a"); settings.Items.Add(null); settings.Items.Add("b");
            var serializer = new XmlSerializer();
            var read = (Settings)serializer.XmlToObject(serializer.ObjectToXml(settings));
            Assert.Equal(new object[] { "a", null, "b" }, read.Items.ToArray());
        }
    }
}
