using System;
using System.Linq;
using System.Drawing;
using C1.Framework;
using C1.Framework.Html;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's element framework: the HTML text of a super tooltip parsed into blocks and laid out; a caption
    // button's path icon drawn from its path data.
    public class HtmlAndIconTests
    {
        [Fact]
        public void HtmlWithATableParsesIntoBlocksAndLaysOut()
        {
            var html = new HtmlElement("<p>Hello <b>world</b></p><table><tr><td>A</td><td>B</td></tr></table>", false);
            Assert.Contains(html.Children.Cast<Element>(), e => e is HtmlTable);
            using (var bmp = new Bitmap(300, 200))
            using (var g = Graphics.FromImage(bmp))
            {
                html.Layout(g);
                Assert.True(html.Height > 0);
            }
        }

        [Fact]
        public void CloseButtonIconDrawsItsCross()
        {
            var icon = new C1PathIcon { Data = C1IconTemplate.CloseButton, Size = new Size(10, 10), AllowSmoothing = false };
            using (var renderer = IconRenderer.CreateRenderer(icon))
            {
                renderer.Color = Color.Black;
                using (var image = (Bitmap)renderer.GetImage())
                {
                    Assert.Equal(255, image.GetPixel(1, 1).A);
                    Assert.Equal(0, image.GetPixel(5, 1).A);
                }
            }
        }

        [Fact]
        public void NestedCompositeIconSurvivesSavingAndLoading()
        {
            var inner = new C1CompositeIcon { Size = new Size(8, 8) };
            inner.Icons.Add(new C1PathIcon { Data = C1IconTemplate.CloseButton, Size = new Size(8, 8) });
            var outer = new C1CompositeIcon { Size = new Size(16, 16) };
            outer.Icons.Add(inner);
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text))
                outer.WriteXml(writer);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(text.ToString());
            var loaded = new C1CompositeIcon();
            loaded.ReadXml(doc.DocumentElement);
            Assert.Single(loaded.Icons);
            Assert.Single(Assert.IsType<C1CompositeIcon>(loaded.Icons[0]).Icons);
        }

        [Fact]
        public void OneLineParagraphSpreadVerticallyStaysAtTheTop()
        {
            var paragraph = new ParagraphElement(new Style { VerticalAlignment = Alignment.Spread }, "Hello");
            paragraph.Size = new Size(200, 100);
            using (var bmp = new Bitmap(300, 200))
            using (var g = Graphics.FromImage(bmp))
            {
                paragraph.Layout(g);
                Assert.Equal(paragraph.ContentBounds.Top, paragraph.Children[0].Top);
            }
        }

        [Fact]
        public void GridCellSpanningPastTheLastRowLaysOut()
        {
            var grid = new C1.Framework.GridPanel(1, 1);
            var cell = grid[0, 0];
            cell.Element = new TextElement(null, "A");
            cell.RowSpan = 2;
            using (var bmp = new Bitmap(300, 200))
            using (var g = Graphics.FromImage(bmp))
            {
                grid.Layout(g);
                Assert.True(grid.Rows[0].Height > 0);
            }
        }

        [Fact]
        public void PathDataWithoutACommandIsRefused()
        {
            Assert.Throws<FormatException>(() => PathDataParser.Parse("10 10 L 5 5"));
            Assert.Throws<FormatException>(() => PathDataParser.Parse("M 1 1 L x 5"));
        }
    }
}
