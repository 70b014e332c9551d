using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Controls;
using Xunit;
using StatusBar = GrapeCity.Framework.Views.Controls.StatusBar;
using StatusBarPanel = GrapeCity.Framework.Views.Controls.StatusBarPanel;

namespace GrapeCity.Win.Spread.Tests
{
    // 151's status bar: fixed panels keep their width, a spring panel takes what is left of the bar (less the space
    // between panels), and a point finds the panel under it.
    public class StatusBarLayoutTests
    {
        [Fact]
        public void SpringPanelTakesTheRestAndAPointFindsItsPanel()
        {
            using (var bar = new StatusBar { Bounds = new Rectangle(0, 0, 300, 20), Padding = Padding.Empty })
            {
                var fixedPanel = new StatusBarPanel { Width = 50, AutoSize = StatusBarPanelAutoSize.None };
                var spring = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring, MinWidth = 10 };
                bar.Panels.Add(fixedPanel);
                bar.Panels.Add(spring);
                bar.PerformLayout();
                Assert.Equal(300 - 50 - bar.PanelSpace, spring.Width);
                Assert.Same(fixedPanel, bar.PointToPanel(new Point(49, 5)));
                Assert.Same(spring, bar.PointToPanel(new Point(50 + bar.PanelSpace, 5)));
                Assert.Null(bar.PointToPanel(new Point(299, 25)));
            }
        }
    }
}
