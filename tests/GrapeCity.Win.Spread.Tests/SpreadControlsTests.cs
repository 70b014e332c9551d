using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The spreadsheet's own controls that the ribbon wrapper uses (FarPoint.Win.Spread.Controls).</summary>
    public class SpreadControlsTests
    {
        [Fact]
        public void ContextMenu_TallItem_NamedClickableAndOneLineTaller()
        {
            using (var menu = new ContextMenuStripEx())
            {
                int clicks = 0;
                ToolStripMenuItem plain = menu.AddTallMenuItem("Edit", null, (s, e) => clicks++);
                ToolStripMenuItem named = menu.AddTallMenuItem("Delete", null, null, "DeleteTableStyle",
                    new ToolStripItem[] { new ToolStripMenuItem("Sub") });

                Assert.Equal(2, menu.Items.Count);
                Assert.Same(named, menu.Items["DeleteTableStyle"]);
                Assert.Single(named.DropDownItems);
                Assert.Equal(string.Empty, plain.Name);

                plain.PerformClick();
                Assert.Equal(1, clicks);

                var standard = new ToolStripMenuItem("Edit");
                int half = (menu.Font.Height + 1) / 2;
                Assert.Equal(standard.Padding.Top + half, plain.Padding.Top);
                Assert.Equal(standard.Padding.Bottom + half, plain.Padding.Bottom);
            }
        }

        [Fact]
        public void ScrollBarButtons_ReadFromCommaSeparatedNames()
        {
            var buttons = new FpScrollBarButtonCollection("BackwardLineButton, ThumbTrack,ForwardLineButton,");
            Assert.Equal(new[] { "BackwardLineButton", "ThumbTrack", "ForwardLineButton" }, buttons);
        }

        [Fact]
        public void ColorSetSelector_SelectColorRaisesColorSelectedAndIndexesAcrossSets()
        {
            using (var selector = new ColorSetSelector())
            {
                var red = GrapeCity.Spreadsheet.Color.FromArgb(255, 0, 0);
                var blue = GrapeCity.Spreadsheet.Color.FromArgb(0, 0, 255);
                selector.AddColorSet("Theme", 2, new[] { GrapeCity.Spreadsheet.Color.FromArgb(0, 0, 0), red });
                selector.AddColorSet("Standard", 10, new[] { blue });
                object picked = null;
                selector.ColorSelected += (s, e) => picked = e.Result;

                selector.SelectColor(blue);
                Assert.Equal(blue, picked);
                Assert.Equal(2, selector.GetSelectedIndex());

                selector.SelectColor(GrapeCity.Spreadsheet.Color.FromArgb(1, 2, 3));
                Assert.Equal(-1, selector.GetSelectedIndex());
            }
        }
    }
}
