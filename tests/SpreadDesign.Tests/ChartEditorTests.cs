using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Exceptions;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The chart model's plot area and series dialogs (047) on a grid's chart: edits reach the model on OK only.</summary>
    public class ChartEditorTests
    {
        private static ObjectProxy Open(DesignerSession session, string editor, object collection)
            => (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest(editor, session.Client.GetProxy(collection))).ViewModel;

        [Fact]
        public void ChartOverCellsTurnsIntoAPieAndItsModelHoldsTheSeries()
        {
            var session = new DesignerSession();
            var sheet = new RalraNo(LegacyBehaviors.None).Sheets[0];
            sheet.AddSelection(0, 0, 4, 3);
            InsertChart.GetChartModel(ChartType.Line, out ChartModel lineModel, out ChartViewType viewType);
            new SpreadChartInsertUndoAction(sheet, lineModel, viewType, null).PerformAction(null);
            var chart = sheet.DrawingContainer.ContainedObjects.OfType<SpreadChart>().Single();
            Assert.Equal(sheet.SheetName + "!$A$1:$C$4", chart.DataFormula);

            // the plot area dialog: a pie plot area takes the place of the line chart's Y plot area
            var plotAreas = Open(session, "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor", chart.Model.PlotAreas);
            session.Client.SendRequest<AddPlotAreaResponse>(new AddPlotAreaRequest(plotAreas, "PiePlotArea"));
            session.Client.SendRequest<RemovePlotAreaResponse>(new RemovePlotAreaRequest(plotAreas, 0));
            Assert.IsType<YPlotArea>(chart.Model.PlotAreas.Single());
            session.Client.SendRequest<PlotAreaCollectionOKClickResponse>(new PlotAreaCollectionOKClickRequest(plotAreas));
            var pie = Assert.IsType<PiePlotArea>(chart.Model.PlotAreas.Single());

            // the series dialog on the pie plot area: two added, the second moved up, the first removed
            var series = Open(session, "FarPoint.Win.Chart.Design.SeriesEditor", pie.Series);
            session.Client.SendRequest<AddSeriesResponse>(new AddSeriesRequest(series, "PieSeries"));
            var second = session.Client.SendRequest<AddSeriesResponse>(new AddSeriesRequest(series, "PieSeries")).Item;
            session.Client.SendRequest<MoveUpSeriesResponse>(new MoveUpSeriesRequest(series, 1));
            session.Client.SendRequest<RemoveSeriesResponse>(new RemoveSeriesRequest(series, 1));
            Assert.Empty(pie.Series);
            session.Client.SendRequest<SeriesCollectionOKClickResponse>(new SeriesCollectionOKClickRequest(series));

            Assert.Same(session.Client.GetProxy(pie.Series.Single()), second.Series);
            Assert.IsType<PieSeries>(chart.Model.PlotAreas[0].Series[0]);
        }

        [Fact]
        public void SpreadChartEditorAddsAChartOverCellsAndItsSmartTagChangesItsType()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");
            form.Add(spread.Sheets[0], "fpSpread1_Sheet1");
            SheetView sheet = spread.Sheets[0];
            sheet.Cells[0, 1].Value = "North";
            sheet.Cells[0, 2].Value = "South";
            for (int row = 1; row <= 3; row++)
            {
                sheet.Cells[row, 0].Value = "Q" + row;
                sheet.Cells[row, 1].Value = row * 10;
                sheet.Cells[row, 2].Value = row;
            }

            // the spread chart dialog adds a bar chart; OK puts it on the sheet
            var charts = Open(session, "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor", sheet.Charts);
            Assert.Equal("SpreadChart1", session.Client.SendRequest<AddSpreadChartResponse>(new AddSpreadChartRequest(charts, "Bar")).Item.Text);
            Assert.Empty(sheet.Charts);
            session.Client.SendRequest<SpreadChartCollectionOKClickResponse>(new SpreadChartCollectionOKClickRequest(charts));
            var chart = sheet.Charts.Single();
            Assert.Contains(chart, sheet.DrawingContainer.ContainedObjects.Cast<object>());

            // over the cells: a series a column, named by the header row, its categories from the first column
            chart.DataFormula = sheet.SheetName + "!$A$1:$C$4";
            var bars = chart.Model.PlotAreas.Single().Series.Cast<BarSeries>().ToList();
            Assert.Equal(new[] { "North", "South" }, bars.Select(bar => bar.SeriesName));
            Assert.Equal(new double[] { 10, 20, 30 }, bars[0].Values);
            Assert.Equal(new[] { "Q1", "Q2", "Q3" }, bars[1].CategoryNames);

            // the chart's smart tag changes its type: the insert chart dialog's pie takes over the series and their cells
            var designer = (IDesigner)Activator.CreateInstance(DesignerSession.ServerAssembly.GetType("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartDesigner"), true);
            designer.Initialize(chart);
            var changeType = ((ComponentDesigner)designer).ActionLists[0].GetSortedActionItems().OfType<DesignerActionMethodItem>().Single(item => item.MemberName == "OnChangeChartType");
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.OfType<InsertChart>().FirstOrDefault();
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                var list = dialog.Controls.OfType<ListBox>().Single();
                list.SelectedItem = ChartType.Pie;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            changeType.Invoke();
            timer.Dispose();

            var pies = chart.Model.PlotAreas.Single().Series.Cast<PieSeries>().ToList();
            Assert.Equal(new double[] { 10, 20, 30 }, pies[0].Values);
            Assert.Equal(new double[] { 1, 2, 3 }, pies[1].Values);

            // the form's code puts the chart (a component of the form, as the designer host sites it) on the sheet, with its cells
            form.Add(chart, "fpSpread1_Sheet1_SpreadChart1");
            string code = session.Server.WriteDesignerCode(form, out var errors);
            Assert.Empty(errors);
            Assert.Contains("this.fpSpread1_Sheet1.Charts.Add(this.fpSpread1_Sheet1_SpreadChart1);", code);
            Assert.Contains("this.fpSpread1_Sheet1_SpreadChart1.DataFormula = \"Sheet1!$A$1:$C$4\";", code);
        }

        [Fact]
        public void SpreadChartEditorRefusesAnUnknownChartKind()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");
            form.Add(spread.Sheets[0], "fpSpread1_Sheet1");
            var charts = Open(session, "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor", spread.Sheets[0].Charts);

            Assert.Throws<RemoteRequestException>(() => session.Client.SendRequest<AddSpreadChartResponse>(new AddSpreadChartRequest(charts, "Doughnut")));
            session.Client.SendRequest<SpreadChartCollectionOKClickResponse>(new SpreadChartCollectionOKClickRequest(charts));
            Assert.Empty(spread.Sheets[0].Charts);
        }

        [Fact]
        public void UnknownSeriesKindIsRefused()
        {
            var session = new DesignerSession();
            InsertChart.GetChartModel(ChartType.ClusteredColumn, out ChartModel model, out _);
            var series = Open(session, "FarPoint.Win.Chart.Design.SeriesEditor", model.PlotAreas[0].Series);

            // the dialog sends class names; the chart kinds' display names are the spread chart dialog's
            Assert.Throws<RemoteRequestException>(() => session.Client.SendRequest<AddSeriesResponse>(new AddSeriesRequest(series, "Bar")));
            Assert.IsType<ClusteredBarSeries>(model.PlotAreas[0].Series.Single());
        }

        [Fact]
        public void FillDialogReplacesTheFillsOnOk()
        {
            var session = new DesignerSession();
            var fills = new FillCollection { new NoFill() };
            var viewModel = Open(session, "FarPoint.Win.Chart.Design.FillCollectionEditor", fills);

            session.Client.SendRequest<AddFillResponse>(new AddFillRequest(viewModel, "SolidFill"));
            session.Client.SendRequest<RemoveFillResponse>(new RemoveFillRequest(viewModel, 0));
            Assert.IsType<NoFill>(fills.Single());
            session.Client.SendRequest<FillCollectionOKClickResponse>(new FillCollectionOKClickRequest(viewModel));

            // a new solid fill starts white
            Assert.Equal(Color.White, Assert.IsType<SolidFill>(fills.Single()).Color);
        }

        [Fact]
        public void LineDialogOnTheServerTurnsASolidLineIntoNoLine()
        {
            var session = new DesignerSession();
            // the user picks "no line" and presses OK in the dialog the server shows
            var response = WithDialog("LineDialog", dialog =>
            {
                ((RadioButton)dialog.Controls.Find("radioButtonNoLine", true)[0]).Checked = true;
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => session.Client.SendRequest<ShowLineEditorResponse>(
                new ShowLineEditorRequest(session.Client.GetProxy(new SolidLine(Color.Red, 2f)))));

            Assert.False(response.IsCancelled);
            Assert.True(((ObjectProxy)response.Instance).Is(typeof(NoLine).FullName));
        }
        [Fact]
        public void MarkerDialogOnTheServerMakesABuiltinMarker()
        {
            var session = new DesignerSession();
            var response = WithDialog("MarkerDialog", dialog =>
            {
                ((RadioButton)dialog.Controls.Find("radioButtonBuiltinMarker", true)[0]).Checked = true;
                ((NumericUpDown)dialog.Controls.Find("numericSize", true)[0]).Value = 9;
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => session.Client.SendRequest<ShowMarkerEditorResponse>(new ShowMarkerEditorRequest(session.Client.GetProxy(new NoMarker()))));

            Assert.False(response.IsCancelled);
            Assert.True(((ObjectProxy)response.Instance).Is(typeof(BuiltinMarker).FullName));
        }

        [Fact]
        public void FillDialogOnTheServerMakesAGradient()
        {
            var session = new DesignerSession();
            var response = WithDialog("FillDialog", dialog =>
            {
                ((RadioButton)dialog.Controls.Find("radioButtonGradientFill", true)[0]).Checked = true;
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => session.Client.SendRequest<ShowFillEditorResponse>(new ShowFillEditorRequest(session.Client.GetProxy(new NoFill()))));

            Assert.False(response.IsCancelled);
            Assert.True(((ObjectProxy)response.Instance).Is(typeof(GradientFill).FullName));
        }

        [Fact]
        public void BevelDialogCancelledSendsNoBevel()
        {
            var session = new DesignerSession();
            var response = WithDialog("BevelDialog", dialog =>
            {
                ((RadioButton)dialog.Controls.Find("radioButtonNoBevel", true)[0]).Checked = true;
                ((Button)dialog.CancelButton).PerformClick();
            }, () => session.Client.SendRequest<ShowBevelEditorResponse>(new ShowBevelEditorRequest(session.Client.GetProxy(new CircleBevel()))));

            Assert.True(response.IsCancelled);
            Assert.Null(response.Instance);
        }

        [Fact]
        public void AnXYSeriesKeepsTheXValuesItsSourceGives()
        {
            var spread = new RalraNo(LegacyBehaviors.None);
            var x = new SeriesDataField(spread, "X", "Sheet1!$A$1:$A$3");
            var y = new SeriesDataField(spread, "Y", "Sheet1!$B$1:$B$3");
            var z = new SeriesDataField(spread, "Z", "Sheet1!$C$1:$C$3");
            var source = new SeriesDataSource(null, null, x, new[] { y, z });

            // an XY line takes two rows; with its x values given, neither value row becomes them
            Extension("AssignDataSource", new XYLineSeries(), source);

            Assert.Same(x, source.Category);
            Assert.Equal(new[] { y, z }, source.Data);
        }

        /// <summary>Calls a method of the server's chart extension (033's SpreadChartExtension.Instance).</summary>
        private static void Extension(string method, params object[] arguments)
        {
            Type extension = DesignerSession.ServerAssembly.GetType("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartExtension", true);
            extension.GetMethod(method).Invoke(extension.GetProperty("Instance").GetValue(null), arguments);
        }

        /// <summary>Sends the request while the user works the named dialog that the server shows.</summary>
        private static T WithDialog<T>(string dialogName, System.Action<Form> user, System.Func<T> send)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == dialogName);
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                user(dialog);
            };
            timer.Start();
            try { return send(); }
            finally { timer.Dispose(); }
        }

        [Fact]
        public void FillDialogListsAndKeepsAutomaticFillsAsNull()
        {
            var session = new DesignerSession();
            var fills = new FillCollection { null };
            var viewModel = Open(session, "FarPoint.Win.Chart.Design.FillCollectionEditor", fills);

            session.Client.SendRequest<GetFillCollectionResponse>(new GetFillCollectionRequest(viewModel));
            session.Client.SendRequest<AddFillResponse>(new AddFillRequest(viewModel, "Automatic"));
            session.Client.SendRequest<FillCollectionOKClickResponse>(new FillCollectionOKClickRequest(viewModel));

            Assert.Equal(new Fill[] { null, null }, fills);
        }

        [Fact]
        public void LineDialogListsAndKeepsAutomaticLinesAsNull()
        {
            var session = new DesignerSession();
            var lines = new LineCollection { null };
            var viewModel = Open(session, "FarPoint.Win.Chart.Design.LineCollectionEditor", lines);

            session.Client.SendRequest<GetLineCollectionResponse>(new GetLineCollectionRequest(viewModel));
            session.Client.SendRequest<AddLineResponse>(new AddLineRequest(viewModel, "Automatic"));
            session.Client.SendRequest<LineCollectionOKClickResponse>(new LineCollectionOKClickRequest(viewModel));

            Assert.Equal(new Line[] { null, null }, lines);
        }

        [Fact]
        public void MarkerDialogListsANullMarkerAndKeepsItNull()
        {
            var session = new DesignerSession();
            var markers = new MarkerCollection { new NoMarker(), null };
            var viewModel = Open(session, "FarPoint.Win.Chart.Design.MarkerCollectionEditor", markers);

            session.Client.SendRequest<GetMarkerCollectionResponse>(new GetMarkerCollectionRequest(viewModel));
            session.Client.SendRequest<MarkerCollectionOKClickResponse>(new MarkerCollectionOKClickRequest(viewModel));

            Assert.IsType<NoMarker>(markers[0]);
            Assert.Null(markers[1]);
        }
    }
}
