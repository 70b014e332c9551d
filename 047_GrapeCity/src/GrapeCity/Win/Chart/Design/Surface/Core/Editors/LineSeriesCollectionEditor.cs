/*
 * Provides a designer collection editor for LineSeries collections. Its view model keeps a working
 * list of LineSeriesItem holders, rebuilt from the edited collection whenever the edit value
 * changes. AddItem creates a series and appends it both to the edited collection and to the list.
 * MoveUp, MoveDown and RemoveItem rearrange only the list, and OKClick commits the list's order
 * and contents by assigning the unwrapped series to the inherited Items property.
 */
#nullable disable
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class LineSeriesCollectionEditor : CollectionEditor
    {
        public LineSeriesCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each LineSeries shows as the fixed text "LineSeries"; other values get the base editor's
        /// text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is LineSeries))
            {
                return base.GetDisplayText(value);
            }
            return "LineSeries";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// Exports this factory under the given editor type name so the design tools can create
        /// this editor for it.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new LineSeriesCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy whose positions are the indexes the UI passes to the index-based
            /// methods.
            /// </summary>
            private readonly List<LineSeriesItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<LineSeriesItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-LineSeriesCollection edit value leaves an
                // empty list.
                _items.Clear();
                if (!(EditValue is LineSeriesCollection collection))
                {
                    return;
                }
                foreach (LineSeries item in collection)
                {
                    // A null series in the collection makes the LineSeriesItem constructor throw
                    // ArgumentNullException.
                    _items.Add(new LineSeriesItem(item));
                }
            }

            public LineSeriesItemData AddItem()
            {
                LineSeries lineSeries = new LineSeries();
                // Expects EditValue to be a LineSeriesCollection, as the as-cast gives null
                // otherwise; the series joins the edited collection here as well as the working
                // list.
                LineSeriesCollection collection = (EditValue as LineSeriesCollection);
                collection.Add(lineSeries);
                LineSeriesItem item = new LineSeriesItem(lineSeries);
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one; e.g. [A,B,C] with index 1 removes A and reinserts it
            /// at 1, giving [B,A,C]; index must lie from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                LineSeriesItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; e.g. [A,B,C] with index 1 gives [A,C,B]; index
            /// must lie from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                LineSeriesItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public LineSeriesItemData[] GetItems()
            {
                LineSeriesItemData[] items = new LineSeriesItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            public LineSeriesItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                // Removal reaches the edited collection only when OKClick assigns Items.
                _items.RemoveAt(index);
            }

            public void OKClick()
            {
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // The array follows the working list's order, so moves become the committed
                    // order.
                    items[i] = _items[i].LineSeries;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Holds one non-null LineSeries; ToString gives the same fixed text as GetDisplayText.
        /// </summary>
        private class LineSeriesItem
        {
            public LineSeries LineSeries { get; }

            public LineSeriesItem(LineSeries lineSeries)
            {
                LineSeries = lineSeries ?? throw new ArgumentNullException(nameof(LineSeries));
            }

            public override string ToString()
            {
                return "LineSeries";
            }

            public LineSeriesItemData ToData()
            {
                return new LineSeriesItemData(LineSeries);
            }
        }
    }
}
