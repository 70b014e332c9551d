// The sample's main window, which Program.Main runs; the form is in no part, so it is written for this build as the
// shortest form over the report designer: the Designer with the toolbox, property grid, report explorer and layer
// list its API connects, and the Designer's own menu and report tool strip (new, open, save) and its preview tab.
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Toolbox;
using Explorer = GrapeCity.QuaveRen.Design.ReportExplorer.ReportExplorer;

namespace GrapeCity.QuaveRen.Samples.EndUserDesigner
{
    public class EndUserDesigner : Form
    {
        public EndUserDesigner()
        {
            Text = "Report Designer";
            Width = 1200;
            Height = 800;
            Designer = new Designer { Dock = DockStyle.Fill };
            Toolbox = new BaseToolbox { Dock = DockStyle.Left, Width = 180 };
            PropertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
            ReportExplorer = new Explorer { Dock = DockStyle.Fill };
            LayerList = new LayerList { Dock = DockStyle.Bottom, Height = 120 };
            var side = new SplitContainer { Dock = DockStyle.Right, Width = 300, Orientation = Orientation.Horizontal };
            side.Panel1.Controls.Add(ReportExplorer);
            side.Panel1.Controls.Add(LayerList);
            side.Panel2.Controls.Add(PropertyGrid);
            Controls.Add(Designer);
            Controls.Add(Toolbox);
            Controls.Add(side);
            var strips = Designer.CreateToolStrips(DesignerToolStrips.Menu, DesignerToolStrips.Report);
            for (var i = strips.Length - 1; i >= 0; i--)
            {
                strips[i].Dock = DockStyle.Top;
                Controls.Add(strips[i]);
            }
            MainMenuStrip = strips[0] as MenuStrip;
            Designer.Toolbox = Toolbox;
            Designer.PropertyGrid = PropertyGrid;
            ReportExplorer.ReportDesigner = Designer;
            LayerList.ReportDesigner = Designer;
        }

        public Designer Designer { get; }
        public BaseToolbox Toolbox { get; }
        public PropertyGrid PropertyGrid { get; }
        public Explorer ReportExplorer { get; }
        public LayerList LayerList { get; }
    }
}
