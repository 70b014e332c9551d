/*
 * Edits the charts of one sheet at design time. The ViewModel mirrors the SpreadChartCollection in
 * EditValue as a list of SpreadChartItem wrappers and hands the UI SpreadChartItemData built from
 * each chart and its name. AddItem builds a complete chart at once: it maps a label to a series
 * type, finds a free site name and chart name, creates the chart through the designer host when
 * there is one, and attaches it to the collection's owner sheet. RemoveItem also acts at once,
 * taking the chart off the sheet and destroying its component. Reorders wait for OKClick, which
 * assigns Items and makes sure every listed chart is in the sheet's drawing container.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Editors
{
    public class SpreadChartCollectionEditor : CollectionEditor
    {
        public SpreadChartCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Only SpreadChart is offered as a new item type; the kind of chart is chosen by the
        /// series label passed to AddItem.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            Type[] result = new Type[]
            {
                typeof(SpreadChart)
            };
            return result;
        }

        /// <summary>
        /// A SpreadChart is listed by its ChartName; any other value falls back to the base
        /// editor's text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is SpreadChart spreadChart))
            {
                return base.GetDisplayText(value);
            }
            return spreadChart.ChartName;
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// The factory is exported under this name so the design tools can find it, and it builds a
        /// SpreadChartCollectionEditor for the requested collection type.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new SpreadChartCollectionEditor(serviceProvider, collectionType);
            }
        }

#pragma warning disable CS8765
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Holds the charts in display order. Added and removed charts already affect the
            /// sheet, but the order is committed only by OKClick.
            /// </summary>
            private readonly List<SpreadChartItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<SpreadChartItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first makes a new EditValue replace the list; a value that is not a
                // SpreadChartCollection leaves the list empty.
                _items.Clear();
                if (!(EditValue is SpreadChartCollection spreadcharts))
                {
                    return;
                }

                foreach (SpreadChart spreadchart in spreadcharts)
                {
                    _items.Add(new SpreadChartItem(spreadchart));
                }
            }

            /// <summary>
            /// The label picks the series type and is matched case-sensitively against the names
            /// below. Only "XYZ Surface" also switches the chart to a 3D view.
            /// </summary>
            public SpreadChartItemData AddItem(string type)
            {
                SpreadChartItem item = null;
                bool is3DSurface = false;
                Type seriesType = null;
                switch (type)
                {
                    case "Area":
                        seriesType = typeof(AreaSeries);
                        break;

                    case "Bar":
                        seriesType = typeof(BarSeries);
                        break;

                    case "Candle Stick":
                        seriesType = typeof(CandlestickSeries);
                        break;

                    case "Clustered Bar":
                        seriesType = typeof(ClusteredBarSeries);
                        break;

                    case "High Low Area":
                        seriesType = typeof(HighLowAreaSeries);
                        break;

                    case "High Low Bar":
                        seriesType = typeof(HighLowBarSeries);
                        break;

                    case "Line":
                        seriesType = typeof(LineSeries);
                        break;

                    case "Open High Low Close":
                        seriesType = typeof(HighLowCloseSeries);
                        break;

                    case "Pie":
                        seriesType = typeof(PieSeries);
                        break;

                    case "Sunburst":
                        seriesType = typeof(SunburstSeries);
                        break;

                    case "Treemap":
                        seriesType = typeof(TreemapSeries);
                        break;

                    case "Histogram":
                        seriesType = typeof(HistogramSeries);
                        break;

                    case "Pareto":
                        seriesType = typeof(ParetoSeries);
                        break;

                    case "Funnel":
                        seriesType = typeof(FunnelSeries);
                        break;

                    case "WaterFall":
                        seriesType = typeof(WaterfallSeries);
                        break;

                    case "BoxWhisker":
                        seriesType = typeof(BoxWhiskerSeries);
                        break;

                    case "Point":
                        seriesType = typeof(PointSeries);
                        break;

                    case "Polar Area":
                        seriesType = typeof(PolarAreaSeries);
                        break;

                    case "Polar Line":
                        seriesType = typeof(PolarLineSeries);
                        break;

                    case "Radar Area":
                        seriesType = typeof(RadarAreaSeries);
                        break;

                    case "Radar Line":
                        seriesType = typeof(RadarLineSeries);
                        break;

                    case "Radar Point":
                        seriesType = typeof(RadarPointSeries);
                        break;

                    case "XY Line":
                        seriesType = typeof(XYLineSeries);
                        break;

                    case "XY Point":
                        seriesType = typeof(XYPointSeries);
                        break;

                    case "XYZ Line":
                        seriesType = typeof(XYZLineSeries);
                        break;

                    case "XYZ Point":
                        seriesType = typeof(XYZPointSeries);
                        break;

                    case "XYZ Surface":
                        seriesType = typeof(XYZSurfaceSeries);
                        is3DSurface = true;
                        break;

                    case "Stacked Area":
                        seriesType = typeof(StackedAreaSeries);
                        break;

                    case "Stacked Bar":
                        seriesType = typeof(StackedBarSeries);
                        break;

                    case "Stacked Line":
                        seriesType = typeof(StackedLineSeries);
                        break;

                    case "Stacked Point":
                        seriesType = typeof(StackedPointSeries);
                        break;

                    case "XY Bubble":
                        seriesType = typeof(XYBubbleSeries);
                        break;
                }

                // The owner sheet's Site supplies the designer host, and the host supplies the
                // name creation service. Without a name service both names stay null here.
                SpreadChartCollection spreadcharts = (SpreadChartCollection)EditValue;
                SheetView owner = spreadcharts.Owner;
                IDesignerHost designerHost = (IDesignerHost)owner.Site.GetService(typeof(IDesignerHost));
                string chartName = null;
                INameCreationService nameCreationService = (designerHost == null ? null : (INameCreationService)designerHost.GetService(typeof(INameCreationService)));
                string siteName = null;
                // One counter drives both names so they stay paired. With a sheet sited as
                // "sheetView1" and an existing "SpreadChart1", the first try
                // (sheetView1_SpreadChart1, SpreadChart1) fails, so the loop settles on
                // sheetView1_SpreadChart2 and SpreadChart2. The site name must be valid to the
                // service and the chart name must be absent from the drawing container.
                if (nameCreationService != null)
                {
                    string prefixOfSite = ((owner.Site != null) ? owner.Site.Name + "_SpreadChart" : null);
                    int num = 0;
                    do
                    {
                        ++num;
                        siteName = prefixOfSite + num.ToString();
                        chartName = "SpreadChart" + num.ToString();
                    }
                    while (!nameCreationService.IsValidName(siteName) || ((PSObject)owner.DrawingContainer).ContainedObjects.Find(chartName) != null);
                }

                // With a designer host the chart is created as a component sited under siteName;
                // otherwise it is a bare SpreadChart with no Site.
                SpreadChart chart = (designerHost != null) ? (SpreadChart)designerHost.CreateComponent(typeof(SpreadChart), siteName) : new SpreadChart();
                // The new chart starts with one series of the chosen type, created by the shared
                // SpreadChartExtension instance.
                chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(seriesType));

                if (is3DSurface)
                {
                    chart.ViewType = ChartViewType.View3D;
                }

                // Only a sited chart in design mode gets a context menu strip. The strip is also
                // created as a designer component and named after the chart's site with the first
                // counter value the name service accepts.
                if (((ChartShape)chart).Site != null && ((ChartShape)chart).Site.DesignMode)
                {
                    // design mode add ContextMenu
                    string menuName = null;

                    if (nameCreationService != null)
                    {
                        int num = 0;
                        do
                        {
                            ++num;
                            menuName = ((ChartShape)chart).Site.Name + "_SpreadChartContextMenuStrip" + num.ToString();
                        }
                        while (!nameCreationService.IsValidName(menuName));
                    }

                    SpreadChartContextMenuStrip spreadChartContextMenu = (SpreadChartContextMenuStrip)designerHost.CreateComponent(typeof(SpreadChartContextMenuStrip), menuName);
                    chart.ContextMenuStrip = spreadChartContextMenu;
                }

                SpreadChartExtension.Instance.CreateDefaultLegendArea(chart);

                // Size, position, name and sheet are set between OnComponentChanging and
                // OnComponentChanged, so that the change service, when there is one, is notified
                // about the chart around these edits.
                IComponentChangeService cs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                if (cs != null) cs.OnComponentChanging(chart, null);
                // A new chart is placed at the sheet's top-left corner with a size of 495 by 305.
                chart.Size = new Size(495, 305);
                chart.Location = Point.Empty;
                // chartName is still empty when no name service was found; the extension then
                // supplies a free name from the owner sheet.
                if (string.IsNullOrEmpty(chartName))
                {
                    chartName = SpreadChartExtension.Instance.GetAvailableChartName(owner);
                }
                ((FarPoint.Win.ElementWindowless)chart).Name = chartName;
                // Binding the chart to the owner sheet is the last change made inside the change
                // notification pair.
                chart.SetSheetView(owner);
                if (cs != null) cs.OnComponentChanged(chart, null, null, null);

                // The finished chart is appended at the end of the working list, and its data is
                // returned for the UI.
                item = new SpreadChartItem(chart);

                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the entry at index up one place: for [A,B,C], MoveUp(2) gives [A,C,B]. Index
            /// must be from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                SpreadChartItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the entry at index down one place: for [A,B,C], MoveDown(0) gives [B,A,C].
            /// Index must be from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                SpreadChartItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public SpreadChartItemData[] GetItems()
            {
                SpreadChartItemData[] spreadChartItemDatas = new SpreadChartItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    spreadChartItemDatas[i] = _items[i].ToData();
                }
                return spreadChartItemDatas;
            }

            public SpreadChartItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            /// <summary>
            /// Unlike reordering, removal takes effect at once. The chart leaves the working list
            /// and the owner sheet's Charts, and its component is destroyed through the designer
            /// host reached from the chart's own Site.
            /// </summary>
            public void RemoveItem(int index)
            {
                SpreadChartItem item = _items[index];
                SpreadChart chart = item.SpreadChart;
                _items.RemoveAt(index);

                //remove chart from sheetView ASAP
                SpreadChartCollection spreadcharts = (SpreadChartCollection)EditValue;
                SheetView owner = spreadcharts.Owner;
                owner.Charts.Remove(item.SpreadChart);

                //destroy chart
                IDesignerHost designerHost = ((IServiceProvider)chart.Site).GetService(typeof(IDesignerHost)) as IDesignerHost;
                designerHost.DestroyComponent((IComponent)chart);
            }

            public void OKClick()
            {
                // The charts go to the base editor's Items first, in list order.
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].SpreadChart;
                }
                Items = items;
                SpreadChartCollection spreadcharts = (SpreadChartCollection)EditValue;
                SheetView sheetview = spreadcharts.Owner;
                // Then every listed chart that is missing from the drawing container's
                // ContainedObjects is added to it. The Contains check stops a chart that is
                // already there from being added twice.
                for (int i = 0; i < _items.Count; i++)
                {
                    SpreadChart spreadchart = _items[i].SpreadChart;
                    if (!((PSObject)sheetview.DrawingContainer).ContainedObjects.Contains(spreadchart))
                    {
                        ((PSObject)sheetview.DrawingContainer).ContainedObjects.Add(spreadchart);
                    }
                }
            }
        }
#pragma warning restore CS8765

        /// <summary>
        /// Wraps one chart for the list; the constructor rejects null, so ToString and ToData can
        /// read ChartName without checks.
        /// </summary>
        private class SpreadChartItem
        {
            public SpreadChart SpreadChart { get; }

            public SpreadChartItem(SpreadChart spreadchart)
            {
                SpreadChart = spreadchart ?? throw new ArgumentNullException(nameof(SpreadChart));
            }

            public override string ToString()
            {
                return SpreadChart.ChartName;
            }

            public SpreadChartItemData ToData()
            {
                return new SpreadChartItemData(SpreadChart, ToString());
            }
        }
    }
}
