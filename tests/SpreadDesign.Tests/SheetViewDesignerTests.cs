using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The sheet's designer on a design surface: the sheet's charts go with the sheet.</summary>
    public class SheetViewDesignerTests
    {
        [Fact]
        public void ASheetsChartsAreItsAssociatedComponentsAndGoWithIt()
        {
            var surface = new DesignSurface(typeof(Form));
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            var spread = (RalraNo)host.CreateComponent(typeof(RalraNo), "fpSpread1");
            var sheet = (SheetView)host.CreateComponent(typeof(SheetView), "fpSpread1_Sheet1");
            spread.Sheets.Add(sheet);

            // the spread chart dialog makes the chart a component of the form, with a context menu of its own
            var session = new DesignerSession();
            var charts = (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor", session.Client.GetProxy(sheet.Charts))).ViewModel;
            session.Client.SendRequest<AddSpreadChartResponse>(new AddSpreadChartRequest(charts, "Line"));
            session.Client.SendRequest<SpreadChartCollectionOKClickResponse>(new SpreadChartCollectionOKClickRequest(charts));
            SpreadChart chart = sheet.Charts.Single();
            Assert.Same(host.Container, chart.Site.Container);
            Assert.IsType<SpreadChartContextMenuStrip>(chart.ContextMenuStrip);

            var designer = (IDesigner)Activator.CreateInstance(DesignerSession.ServerAssembly.GetType("GrapeCity.Win.Spread.Design.Surface.Core.SheetViewDesigner"), true);
            designer.Initialize(sheet);
            Assert.Same(chart, ((ComponentDesigner)designer).AssociatedComponents.Cast<object>().Single());

            // the sheet's designer going (the sheet deleted) destroys its charts
            designer.Dispose();
            Assert.DoesNotContain(chart, host.Container.Components.Cast<IComponent>());
            Assert.Null(chart.Site);
        }
    }
}
