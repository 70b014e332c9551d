using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    /// <summary>
    /// Represents the collection editor of series.
    /// </summary>
    public class SeriesCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesCollectionEditor"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="collectionType">The type of the collection.</param>
        public SeriesCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The display text.
        /// </returns>
        protected override string GetDisplayText(object value)
        {
            // Each element is shown as its type label "Series", whatever its concrete series type
            // or settings; anything else falls back to the base text.
            switch (value)
            {
                case Series _:
                    return "Series";
                default:
                    return base.GetDisplayText(value);
            }
        }

        /// <summary>
        /// Creates the collection view model.
        /// </summary>
        /// <returns>The view model.</returns>
        protected override CollectionEditorViewModel CreateCollectionViewModel() => new ViewModel(this);

        /// <summary>
        /// Represents the editor of series.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.SeriesEditor")]
        // ReSharper disable once UnusedMember.Local
        private class Factory : CollectionEditorFactory
        {
            /// <summary>
            /// Creates the collection editor.
            /// </summary>
            /// <param name="serviceProvider">The service provider.</param>
            /// <param name="collectionType">The type of the collection.</param>
            /// <returns>A new collection editor.</returns>
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                // The factory is found through its export name, so that string must match the
                // designer's editor name for series.
                return new SeriesCollectionEditor(serviceProvider, collectionType);
            }
        }

        /// <summary>
        /// Represents the view model of the series collection editor.
        /// </summary>
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working list the dialog edits; the chart's collection is only replaced when OKClick
            /// runs.
            /// </summary>
            private readonly List<SeriesItem> _items;

            /// <summary>
            /// Initializes a new instance of the <see cref="ViewModel"/> class.
            /// </summary>
            /// <param name="editor">The series collection editor.</param>
            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                this._items = new List<SeriesItem>();
            }

            /// <summary>
            /// Called when edit value changed.
            /// </summary>
            protected override void OnEditValueChanged()
            {
                // Cleared first so a new edit value never mixes with items from an earlier one; a
                // value that is not a SeriesCollection leaves the list empty.
                this._items.Clear();
                if (!(this.EditValue is SeriesCollection seriesCollection))
                {
                    return;
                }

                foreach (var series in seriesCollection)
                {
                    this._items.Add(new SeriesItem(series));
                }
            }

            /// <summary>
            /// Add the item.
            /// </summary>
            /// <param name="type">The series type.</param>
            /// <returns>The item data.</returns>
            public SeriesItemData AddItem(string type)
            {
                // An unknown type name matches no case, leaving item null, so the Add below puts a
                // null entry in the list and ToData then throws NullReferenceException.
                var item = (SeriesItem)null;
                // The names must match the type strings the dialog sends exactly, including case;
                // each creates a fresh series with default settings.
                switch (type)
                {
                    case "LineSeries":
                        item = new SeriesItem(new LineSeries());
                        break;
                    case "StackedLineSeries":
                        item = new SeriesItem(new StackedLineSeries());
                        break;
                    case "PointSeries":
                        item = new SeriesItem(new PointSeries());
                        break;
                    case "StackedPointSeries":
                        item = new SeriesItem(new StackedPointSeries());
                        break;
                    case "BarSeries":
                        item = new SeriesItem(new BarSeries());
                        break;
                    case "ClusteredBarSeries":
                        item = new SeriesItem(new ClusteredBarSeries());
                        break;
                    case "StackedBarSeries":
                        item = new SeriesItem(new StackedBarSeries());
                        break;
                    case "HighLowBarSeries":
                        item = new SeriesItem(new HighLowBarSeries());
                        break;
                    case "HighLowCloseSeries":
                        item = new SeriesItem(new HighLowCloseSeries());
                        break;
                    case "OpenHighLowCloseSeries":
                        item = new SeriesItem(new OpenHighLowCloseSeries());
                        break;
                    case "CandlestickSeries":
                        item = new SeriesItem(new CandlestickSeries());
                        break;
                    case "AreaSeries":
                        item = new SeriesItem(new AreaSeries());
                        break;
                    case "StackedAreaSeries":
                        item = new SeriesItem(new StackedAreaSeries());
                        break;
                    case "HighLowAreaSeries":
                        item = new SeriesItem(new HighLowAreaSeries());
                        break;
                    case "ClusteredBoxWhiskerSeries":
                        item = new SeriesItem(new ClusteredBoxWhiskerSeries());
                        break;
                    case "HistogramSeries":
                        item = new SeriesItem(new HistogramSeries());
                        break;
                    case "ParetoSeries":
                        item = new SeriesItem(new ParetoSeries());
                        break;
                    case "WaterfallSeries":
                        item = new SeriesItem(new WaterfallSeries());
                        break;
                    case "FunnelSeries":
                        item = new SeriesItem(new FunnelSeries());
                        break;
                    case "XYPointSeries":
                        item = new SeriesItem(new XYPointSeries());
                        break;
                    case "XYLineSeries":
                        item = new SeriesItem(new XYLineSeries());
                        break;
                    case "XYBubbleSeries":
                        item = new SeriesItem(new XYBubbleSeries());
                        break;
                    case "XYZPointSeries":
                        item = new SeriesItem(new XYZPointSeries());
                        break;
                    case "XYZLineSeries":
                        item = new SeriesItem(new XYZLineSeries());
                        break;
                    case "XYZSurfaceSeries":
                        item = new SeriesItem(new XYZSurfaceSeries());
                        break;
                    case "PieSeries":
                        item = new SeriesItem(new PieSeries());
                        break;
                    case "SunburstSeries":
                        item = new SeriesItem(new SunburstSeries());
                        break;
                    case "TreemapSeries":
                        item = new SeriesItem(new TreemapSeries());
                        break;
                    case "PolarPointSeries":
                        item = new SeriesItem(new PolarPointSeries());
                        break;
                    case "PolarLineSeries":
                        item = new SeriesItem(new PolarLineSeries());
                        break;
                    case "PolarAreaSeries":
                        item = new SeriesItem(new PolarAreaSeries());
                        break;
                    case "RadarPointSeries":
                        item = new SeriesItem(new RadarPointSeries());
                        break;
                    case "RadarLineSeries":
                        item = new SeriesItem(new RadarLineSeries());
                        break;
                    case "RadarAreaSeries":
                        item = new SeriesItem(new RadarAreaSeries());
                        break;
                }

                // The new series is added only to the working list, not to the edit value, so it
                // reaches the chart only through OKClick.
                this._items.Add(item);

                return item.ToData();
            }

            /// <summary>
            /// Moves up the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void MoveUp(int index)
            {
                // Moves the item at index up by swapping it with the one before it. For example,
                // with [A, B, C] and index 2, B is removed and put back at 2, giving [A, C, B].
                // Index must be at least 1.
                var item = this._items[index - 1];
                this._items.RemoveAt(index - 1);
                this._items.Insert(index, item);
            }

            /// <summary>
            /// Moves down the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void MoveDown(int index)
            {
                // Moves the item at index down one place. For example, with [A, B, C] and index 1,
                // B is removed and put back at 2, giving [A, C, B]. Index must be at most Count -
                // 2, or Insert throws.
                var item = this._items[index];
                this._items.RemoveAt(index);
                this._items.Insert(index + 1, item);
            }

            /// <summary>
            /// Gets the items.
            /// </summary>
            /// <returns>The item data array.</returns>
            public SeriesItemData[] GetItems()
            {
                // Builds a fresh data object for every item on each call, so callers get snapshots
                // and never the list itself.
                var items = new SeriesItemData[this._items.Count];
                for (var i = 0; i < this._items.Count; i++)
                {
                    items[i] = this._items[i].ToData();
                }

                return items;
            }

            /// <summary>
            /// Gets the item.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <returns>The item data.</returns>
            public SeriesItemData GetItem(int index)
            {
                return this._items[index].ToData();
            }

            /// <summary>
            /// Removes the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void RemoveItem(int index)
            {
                // Removes the item only from the working list; the chart keeps it until OKClick
                // writes Items.
                this._items.RemoveAt(index);
            }

            /// <summary>
            /// Called when the [ok] button is clicked.
            /// </summary>
            public void OKClick()
            {
                // Writes the working list back in its current order, so additions, moves and
                // removals all take effect at this point.
                var items = new object[this._items.Count];
                for (var i = 0; i < this._items.Count; i++)
                {
                    items[i] = this._items[i].Series;
                }

                this.Items = items;
            }
        }

        /// <summary>
        /// Represents the series item.
        /// </summary>
        private class SeriesItem
        {
            /// <summary>
            /// Gets the series.
            /// </summary>
            public Series Series { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="SeriesItem"/> class.
            /// </summary>
            /// <param name="series">The series.</param>
            /// <exception cref="ArgumentNullException">series</exception>
            public SeriesItem(Series series)
            {
                // The exception reports the parameter name "Series", not "series".
                this.Series = series ?? throw new ArgumentNullException(nameof(Series));
            }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString() => "Series";

            /// <summary>
            /// Converts to the data.
            /// </summary>
            /// <returns>The data object.</returns>
            public SeriesItemData ToData() => new SeriesItemData(this.Series);
        }
    }
}
