using GrapeCity.Documents.Excel.Drawing;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class DrawingFormatTests
    {
        // A shape's reflection reads each value from its parent format until the value is set on it.
        [Fact]
        public void ReflectionTakesParentValuesUntilSetHere()
        {
            var parent = new ReflectionEffect(null) { Blur = 4f };
            var child = new ReflectionEffect(null, parent);
            Assert.Equal(4f, child.Blur);

            child.Blur = 2f;
            Assert.Equal(2f, child.Blur);
            Assert.Equal(4f, parent.Blur);
        }

        // A self-closing gradient fill with attributes ends at itself, so the shape's next element is still read.
        [Fact]
        public void SelfClosingGradientFillLeavesTheNextElement()
        {
            string xml = "<a:spPr xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:gradFill rotWithShape=\"1\"/><a:ln/></a:spPr>";
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                reader.MoveToContent();
                reader.Read();
                new global::GrapeCity.Drawing.GradientBrush().ReadXml(reader);
                Assert.True(reader.Read());
                Assert.Equal("ln", reader.LocalName);
            }
        }

        // A self-closing line break ends at itself, so the formatted run after it keeps its text.
        [Fact]
        public void SelfClosingLineBreakKeepsTheNextRun()
        {
            string xml = "<a:txBody xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:p><a:r><a:t>ab</a:t></a:r><a:br/><a:r><a:rPr b=\"1\"/><a:t>cd</a:t></a:r></a:p></a:txBody>";
            var document = new global::GrapeCity.Drawing.TextDocument(true);
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                reader.MoveToContent();
                document.ReadBody(reader, null, new global::GrapeCity.Spreadsheet.IO.OpenXml.ImportContext(), null);
            }
            Assert.Equal("ab\ncd", document.Text);
        }

        // A geo cache's entity types are each read from their element's text.
        [Fact]
        public void GeoEntityTypesAreReadFromTheirElements()
        {
            string xml = "<cx:entityTypes xmlns:cx=\"http://schemas.microsoft.com/office/drawing/2014/chartex\"><cx:entityType>CountryRegion</cx:entityType><cx:entityType>AdminDistrict</cx:entityType></cx:entityTypes>";
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                reader.MoveToContent();
                var types = global::GrapeCity.Documents.Excel.ChartXmlReaders.ReadEntityTypes(reader);
                Assert.Equal(new[] { global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel.CountryRegion, global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel.AdminDistrict }, types.Colors.ToArray());
            }
        }

        // A chart with two series on the primary axis: moving its chart group to the secondary axis moves the series.
        [Fact]
        public void ChartGroupMovedToSecondaryAxisTakesItsSeries()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            sheet.Range["A1:B3"].Value = new object[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } };
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
            chart.SeriesCollection.Add(sheet.Range["A1:B3"], RowCol.Columns, false, false);

            chart.ColumnGroups[0].AxisGroup = AxisGroup.Secondary;
            Assert.Equal(AxisGroup.Secondary, chart.SeriesCollection[0].AxisGroup);
            Assert.Equal(AxisGroup.Secondary, chart.SeriesCollection[1].AxisGroup);
        }

        // Tick labels turned to 90 degrees can be turned to another angle afterwards.
        [Fact]
        public void TickLabelOrientationCanChangeAfterNinetyDegrees()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            sheet.Range["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
            chart.SeriesCollection.Add(sheet.Range["A1:A3"], RowCol.Columns, false, false);
            ITickLabels labels = chart.Axes.Item(AxisType.Category).TickLabels;

            labels.Orientation = 90;
            labels.Orientation = 45;
            Assert.Equal(45, labels.Orientation);
        }

        // A pie slice set back to no explosion stays unexploded when its series is exploded.
        [Fact]
        public void PointExplosionZeroOverridesTheSeries()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            sheet.Range["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
            IChart chart = sheet.Shapes.AddChart(ChartType.Pie, 0, 0, 300, 200).Chart;
            chart.SeriesCollection.Add(sheet.Range["A1:A3"], RowCol.Columns, false, false);
            ISeries series = chart.SeriesCollection[0];

            series.Explosion = 20;
            series.Points[1].Explosion = 0;
            Assert.Equal(0, series.Points[1].Explosion);
            Assert.Equal(20, series.Points[0].Explosion);
        }

        // The value axis of a chart without series shows the General number format.
        [Fact]
        public void AxisNumberFormatOfAChartWithoutSeriesIsGeneral()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;

            Assert.Equal("General", chart.Axes.Item(AxisType.Value).TickLabels.NumberFormat);
        }

        // A geo cache's copyrights, as written, are read back from their wrapper's children.
        [Fact]
        public void GeoDataCopyrightsRoundTrip()
        {
            var data = new global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry();
            data.Labels.Add("first");
            data.Labels.Add("second");
            var text = new System.IO.StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                global::GrapeCity.Documents.Excel.ChartXmlWriter.WriteGeoData(writer, "cx", "geoData", "http://schemas.microsoft.com/office/drawing/2014/chartex", data);
            }
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(text.ToString())))
            {
                reader.MoveToContent();
                var read = global::GrapeCity.Documents.Excel.ChartXmlReaders.ReadGeoEntityData(reader);
                Assert.Equal(new[] { "first", "second" }, read.Labels.ToArray());
            }
        }

        // A value axis saved with a named display unit, reopened and switched to a custom unit keeps the custom unit through the next save.
        [Fact]
        public void CustomDisplayUnitReplacesTheNamedUnitOnResave()
        {
            var workbook = new GrapeCity.Documents.Excel.Workbook();
            var sheet = workbook.Worksheets[0];
            sheet.Range["A1:A3"].Value = new object[,] { { 1000000 }, { 2000000 }, { 3000000 } };
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
            chart.SeriesCollection.Add(sheet.Range["A1:A3"], RowCol.Columns, false, false);
            chart.Axes.Item(AxisType.Value).DisplayUnit = DisplayUnit.Millions;
            var file = new System.IO.MemoryStream();
            workbook.Save(file);

            var loaded = new GrapeCity.Documents.Excel.Workbook();
            loaded.Open(new System.IO.MemoryStream(file.ToArray()));
            IAxis axis = loaded.Worksheets[0].Shapes[0].Chart.Axes.Item(AxisType.Value);
            axis.DisplayUnit = DisplayUnit.Custom;
            axis.DisplayUnitCustom = 500;
            file = new System.IO.MemoryStream();
            loaded.Save(file);

            var reloaded = new GrapeCity.Documents.Excel.Workbook();
            reloaded.Open(new System.IO.MemoryStream(file.ToArray()));
            axis = reloaded.Worksheets[0].Shapes[0].Chart.Axes.Item(AxisType.Value);
            Assert.Equal(DisplayUnit.Custom, axis.DisplayUnit);
            Assert.Equal(500d, axis.DisplayUnitCustom);
        }

        // A trendline label turned to 90 degrees can be turned back to 0 afterwards.
        [Fact]
        public void TrendlineLabelOrientationCanChangeAfterNinetyDegrees()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            sheet.Range["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
            chart.SeriesCollection.Add(sheet.Range["A1:A3"], RowCol.Columns, false, false);
            ITrendline trendline = chart.SeriesCollection[0].Trendlines.Add();
            trendline.DisplayEquation = true;

            trendline.DataLabel.Orientation = 90;
            trendline.DataLabel.Orientation = 0;
            Assert.Equal(0, trendline.DataLabel.Orientation);
        }

        // Unlinking the number format of labels on a series of typed-in values keeps the labels' format.
        [Fact]
        public void LabelsOfLiteralValuesCanBeUnlinked()
        {
            var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
            IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
            ISeries series = chart.SeriesCollection.NewSeries();
            series.Values = new double?[] { 1, 2, 3 };
            series.HasDataLabels = true;

            series.DataLabels.NumberFormatLinked = false;
            Assert.False(series.DataLabels.NumberFormatLinked);
            Assert.Equal("General", series.DataLabels.NumberFormat);
        }

        // Under a culture with a decimal comma, a polynomial trendline over fractional values shows the fitted equation.
        [Fact]
        public void PolynomialTrendlineEquationUnderCommaCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var sheet = new GrapeCity.Documents.Excel.Workbook().Worksheets[0];
                sheet.Range["A1:B4"].Value = new object[,] { { "a", 0.5 }, { "b", 2.0 }, { "c", 4.5 }, { "d", 8.0 } };
                IChart chart = sheet.Shapes.AddChart(ChartType.ColumnClustered, 0, 0, 300, 200).Chart;
                chart.SeriesCollection.Add(sheet.Range["A1:B4"], RowCol.Columns, false, true);
                ITrendline trendline = chart.SeriesCollection[0].Trendlines.Add();
                trendline.Type = TrendlineType.Polynomial;
                trendline.Order = 2;
                trendline.DisplayEquation = true;

                Assert.StartsWith("y = 0,5x2 ", trendline.DataLabel.Text);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
