using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

namespace SpreadDesign.Tests
{
    public class FormulaTextBoxDesignerTests
    {
        [Fact]
        public void SmartTagAttachesTheBoxToTheGrid()
        {
            var surface = new DesignSurface(typeof(Form));
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            var spread = (RalraNo)host.CreateComponent(typeof(RalraNo), "fpSpread1");
            spread.Sheets.Add(new SheetView());
            spread.ActiveSheet.SetText(0, 0, "42");
            var box = (FormulaTextBox)host.CreateComponent(typeof(FormulaTextBox), "formulaTextBox1");
            var changed = 0;
            ((IComponentChangeService)host).ComponentChanged += (s, e) => changed++;

            // the designer the server routes FormulaTextBox to, as the host makes it
            var designer = (IDesigner)Activator.CreateInstance(DesignerSession.ServerAssembly.GetType("GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxDesigner"));
            designer.Initialize(box);

            var actions = ((ComponentDesigner)designer).ActionLists[0];
            actions.GetType().GetProperty("Spread").SetValue(actions, spread);

            Assert.Same(spread, box.Spread);
            Assert.Equal("42", box.Text);
            Assert.Equal(1, changed);

            actions.GetType().GetProperty("Spread").SetValue(actions, null);
            Assert.Null(box.Spread);
        }

        [Theory]
        [InlineData(typeof(FormulaTextBox), "FormulaTextBoxDesigner")]
        [InlineData(typeof(NameBox), "NameTextBoxDesigner")]
        public void SmartTagNoticesTheChangeBeforeAttaching(Type boxType, string designerName)
        {
            var host = (IDesignerHost)new DesignSurface(typeof(Form)).GetService(typeof(IDesignerHost));
            var spread = (RalraNo)host.CreateComponent(typeof(RalraNo), "fpSpread1");
            var designer = (IDesigner)Activator.CreateInstance(DesignerSession.ServerAssembly.GetType("GrapeCity.Win.Spread.Design.Surface.Core." + designerName));
            designer.Initialize(host.CreateComponent(boxType, "box1"));
            var actions = ((ComponentDesigner)designer).ActionLists[0];
            var property = actions.GetType().GetProperty("Spread");
            object before = spread;
            // undo keeps what the changing notice sees
            ((IComponentChangeService)host).ComponentChanging += (s, e) => before = property.GetValue(actions);

            property.SetValue(actions, spread);
            Assert.Null(before);
        }
    }
}
