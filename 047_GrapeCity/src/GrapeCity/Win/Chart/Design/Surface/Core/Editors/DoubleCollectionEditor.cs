/*
 * Backs a designer collection editor for lists of doubles with a working list of immutable
 * DoubleItem wrappers. When the edit value is a DoubleCollection, its values are copied in order.
 * The request handlers then add, reorder, replace or remove entries in that copy. OKClick writes
 * the values back as the editor's Items, so nothing reaches the chart before it runs.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class DoubleCollectionEditor : CollectionEditor
    {
        public DoubleCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        protected override string GetDisplayText(object value)
        {
            // A double shows as its ToString text under the current culture, so 1.5 may show as
            // "1.5" or "1,5". Any other value shows the fixed text "Double" instead of the base
            // text.
            if (value is double)
            {
                return value.ToString();
            }
            return "Double";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.DoubleCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new DoubleCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            private readonly List<DoubleItem> _items;

            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                _items = new List<DoubleItem>();
            }

            protected override void OnEditValueChanged()
            {
                _items.Clear();

                // If the edit value is not a DoubleCollection, the list stays empty.
                if (!(this.EditValue is DoubleCollection doubles))
                    return;

                foreach (var d in doubles)
                {
                    _items.Add(new DoubleItem(d));
                }
            }

            /// <summary>
            /// A new entry always starts at 0.0 and goes at the end of the list.
            /// </summary>
            public DoubleItemData AddItem()
            {
                var item = new DoubleItem(0.0);
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one place; index must be 1 through Count-1. For [1,2,3]
            /// and index 1, the result is [2,1,3].
            /// </summary>
            public void MoveUp(int index)
            {
                var item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one place; index must be 0 through Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                var item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public DoubleItemData[] GetItems()
            {
                var items = new DoubleItemData[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            /// <summary>
            /// DoubleItem has no setter, so an edit replaces the entry at index with a new wrapper;
            /// the index must already exist.
            /// </summary>
            public void UpdateItem(int index, double value)
            {
                _items[index] = new DoubleItem(value);
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Copies the plain double values back in list order; an empty list writes an empty
            /// array.
            /// </summary>
            public void OKClick()
            {
                var values = new object[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    values[i] = _items[i].Value;
                }

                this.Items = values;
            }
        }

        private class DoubleItem
        {
            public double Value { get; }

            public DoubleItem(double item)
            {
                this.Value = item;
            }

            public override string ToString()
            {
                return this.Value.ToString();
            }

            public DoubleItemData ToData()
            {
                return new DoubleItemData(this.Value);
            }
        }
    }
}
