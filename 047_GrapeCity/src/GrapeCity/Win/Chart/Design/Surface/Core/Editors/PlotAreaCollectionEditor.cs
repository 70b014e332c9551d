/*
 * Provides a designer collection editor for PlotArea collections, whose view model keeps a working
 * list of PlotAreaItem holders. OnEditValueChanged rebuilds that list from the edited collection.
 * AddItem creates one of eight plot-area kinds by type name, and MoveUp, MoveDown and RemoveItem
 * rearrange the list by index. Only OKClick changes the edited collection, by assigning the list's
 * plot areas, in order, to the inherited Items property.
 */
#nullable disable
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class PlotAreaCollectionEditor : CollectionEditor
    {
        public PlotAreaCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each PlotArea shows as the fixed text "PlotArea"; other values get the base editor's
        /// text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is PlotArea))
            {
                return base.GetDisplayText(value);
            }
            return "PlotArea";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// Exports this factory under the given editor type name so the design tools can create
        /// this editor for it.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new PlotAreaCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy whose positions are the indexes the UI passes to the index-based
            /// methods.
            /// </summary>
            private readonly List<PlotAreaItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<PlotAreaItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-PlotAreaCollection edit value leaves an empty
                // list.
                _items.Clear();
                if (!(EditValue is PlotAreaCollection collection))
                {
                    return;
                }
                foreach (PlotArea item in collection)
                {
                    // A null plot area in the collection makes the PlotAreaItem constructor throw
                    // ArgumentNullException.
                    _items.Add(new PlotAreaItem(item));
                }
            }

            /// <summary>
            /// Each of the eight recognised names makes the FarPoint.Win.Chart plot area of that
            /// name with its parameterless constructor, e.g. "PiePlotArea" gives a new PiePlotArea;
            /// the new area joins only the working list.
            /// </summary>
            public PlotAreaItemData AddItem(string type)
            {
                PlotAreaItem item = null;
                switch (type)
                {
                    case "YPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.YPlotArea());
                        break;
                    case "XYPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.XYPlotArea());
                        break;
                    case "XYZPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.XYZPlotArea());
                        break;
                    case "PiePlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.PiePlotArea());
                        break;
                    case "TreemapPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.TreemapPlotArea());
                        break;
                    case "PolarPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.PolarPlotArea());
                        break;
                    case "RadarPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.RadarPlotArea());
                        break;
                    case "SunburstPlotArea":
                        item = new PlotAreaItem(new FarPoint.Win.Chart.SunburstPlotArea());
                        break;
                    default:
                        break;
                }
                _items.Add(item);

                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one; e.g. [A,B,C] with index 2 removes B and reinserts it
            /// at 2, giving [A,C,B]; index must lie from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                PlotAreaItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; index must lie from 0 to Count-2, or Insert
            /// throws.
            /// </summary>
            public void MoveDown(int index)
            {
                PlotAreaItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public PlotAreaItemData[] GetItems()
            {
                PlotAreaItemData[] items = new PlotAreaItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            public PlotAreaItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                // Removal reaches the edited collection only through OKClick.
                _items.RemoveAt(index);
            }

            public void OKClick()
            {
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // The array follows the working list's order, so added, moved and removed
                    // areas all show up in the committed collection.
                    items[i] = _items[i].PlotArea;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Holds one non-null PlotArea; ToString gives the same fixed text as GetDisplayText.
        /// </summary>
        private class PlotAreaItem
        {
            public PlotArea PlotArea { get; }

            public PlotAreaItem(PlotArea plotArea)
            {
                PlotArea = plotArea ?? throw new ArgumentNullException(nameof(PlotArea));
            }

            public override string ToString()
            {
                return "PlotArea";
            }

            public PlotAreaItemData ToData()
            {
                return new PlotAreaItemData(PlotArea);
            }
        }
    }
}
