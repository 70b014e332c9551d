using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.PDF.Font;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class AdobeCmapTests
    {
        // MakeCMap writes the map as C# string escapes (\xHHHH per char); this reads them back.
        private static string MapData(string escaped)
        {
            var sb = new StringBuilder();
            foreach (Match m in Regex.Matches(escaped, @"\\x([0-9A-F]{4})"))
                sb.Append((char)Convert.ToInt32(m.Groups[1].Value, 16));
            return sb.ToString();
        }

        [Fact]
        public void MapBuiltFromCMapFileGivesUnicodeToCid()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cmap-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cmap = Path.Combine(dir, "in.txt"), output = Path.Combine(dir, "out.txt");
            File.WriteAllText(cmap, "3 begincidrange\n<0041> <0043> 34\n<4e00> <4e05> 1200\n<4f00> <4f00> 1300\nendcidrange\n");

            AdobeCmap.MakeCMap(cmap, output);
            var map = new AdobeCmap.AdobeCmapBase(MapData(File.ReadAllText(output)));

            Assert.Equal(34, map.GetCode('A'));
            Assert.Equal(36, map.GetCode('C'));
            Assert.Equal(1203, map.GetCode(0x4E03));
            Assert.Equal(1300, map.GetCode(0x4F00));
            Assert.Equal(0, map.GetCode('D'));       // in the gap after a run
            Assert.Equal(0, map.GetCode(0x4E06));    // past a run's end
            Assert.Equal(0, map.GetCode(0x3000));    // before any run of its block
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OrderingTypeChoosesScriptOrMaps()
        {
            Assert.Equal(AdobeCmap.OrderingType.Hebrew, AdobeCmap.CheckOrderingType(0x5D0, true));
            Assert.Equal(AdobeCmap.OrderingType.Arabic, AdobeCmap.CheckOrderingType(0xFE80, true));
            Assert.Equal(AdobeCmap.OrderingType.Ascii, AdobeCmap.CheckOrderingType('A', true));

            Assert.Equal(65, AdobeCmap.GetCode('A', AdobeCmap.OrderingType.Ascii));
            // The collections' map data is empty, so a CJK character has no CID in any of them.
            Assert.Equal((AdobeCmap.OrderingType)0, AdobeCmap.CheckOrderingType(0x4E00, true));
            Assert.Equal(0, AdobeCmap.GetCode(0x4E00, AdobeCmap.OrderingType.Japan1 | AdobeCmap.OrderingType.GB1));
        }

        [Fact]
        public void InstalledFontsAreListedByCharacterAndCodePage()
        {
            // DejaVu Sans is installed with the fonts package that Mono's System.Drawing uses.
            Assert.Contains("DejaVu Sans\n", AdobeCmap.TestCode('A'));
            Assert.Contains("DejaVu Sans\n", AdobeCmap.TestCodePage(1252));
            Assert.DoesNotContain("DejaVu Sans\n", AdobeCmap.TestCode('\u4E00'));
        }

        [Fact]
        public void CodePointAboveTheBmpHasNoCollection()
        {
            Assert.Equal((AdobeCmap.OrderingType)0, AdobeCmap.CheckOrderingType(0x1F600, true));
        }

        [Fact]
        public void RangeOfMoreThan256CodePointsMapsEveryPoint()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cmap-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cmap = Path.Combine(dir, "in.txt"), output = Path.Combine(dir, "out.txt");
            File.WriteAllText(cmap, "1 begincidrange\n<4e00> <4f2b> 1200\nendcidrange\n");

            AdobeCmap.MakeCMap(cmap, output);
            var map = new AdobeCmap.AdobeCmapBase(MapData(File.ReadAllText(output)));

            Assert.Equal(1300, map.GetCode(0x4E64));
            Assert.Equal(1455, map.GetCode(0x4EFF));
            Assert.Equal(1499, map.GetCode(0x4F2B));
            Assert.Equal(0, map.GetCode(0x4F2C));
            Directory.Delete(dir, true);
        }
    }
}
