/*
 * Provides a designer collection editor for LegendArea collections. Its view model keeps a working
 * list of item holders that the designer UI edits by index. OnEditValueChanged rebuilds that list
 * from the edited collection. AddItem, MoveUp, MoveDown and RemoveItem change the list, and
 * AddItem also appends the new area to the edited collection at once. GetItems and GetItem return
 * LegendAreaItemData snapshots, and OKClick commits the list's order and contents by assigning the
 * unwrapped areas to the inherited Items property.
 */
#nullable disable
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class LegendAreaCollectionEditor : CollectionEditor
    {
        public LegendAreaCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each LegendArea shows as the fixed text "LegendArea"; any other value gets the base
        /// editor's text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is LegendArea))
            {
                return base.GetDisplayText(value);
            }
            return "LegendArea";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// The export attribute registers this factory under the given editor type name, so the
        /// design tools can create this editor when that name is requested.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new LegendAreaCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy of the collection; its positions are the indexes the UI passes to
            /// MoveUp, MoveDown, GetItem and RemoveItem.
            /// </summary>
            private readonly List<LegendAreaItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<LegendAreaItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-LegendAreaCollection edit value leaves an
                // empty list rather than stale items.
                _items.Clear();
                if (!(EditValue is LegendAreaCollection collection))
                {
                    return;
                }
                // A null entry in the collection makes the LegendAreaItem constructor throw
                // ArgumentNullException, which ends the rebuild.
                foreach (LegendArea item in collection)
                {
                    _items.Add(new LegendAreaItem(item));
                }
            }

            public LegendAreaItemData AddItem()
            {
                LegendArea legendArea = new LegendArea();
                // Expects EditValue to be a LegendAreaCollection, since the as-cast gives null
                // otherwise; the area joins the edited collection here, before OKClick.
                LegendAreaCollection collection = (EditValue as LegendAreaCollection);
                collection.Add(legendArea);
                LegendAreaItem item = new LegendAreaItem(legendArea);
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one by taking out its predecessor and reinserting it
            /// after it; e.g. [A,B,C] with index 1 removes A to give [B,C], then inserts A at 1 to
            /// give [B,A,C]; index must lie from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                LegendAreaItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; e.g. [A,B,C] with index 0 gives [B,C] then
            /// [B,A,C]; index must lie from 0 to Count-2, or Insert throws.
            /// </summary>
            public void MoveDown(int index)
            {
                LegendAreaItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public LegendAreaItemData[] GetItems()
            {
                LegendAreaItemData[] items = new LegendAreaItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            public LegendAreaItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            /// <summary>
            /// Only the working list shrinks; the edited collection sees the removal when OKClick
            /// assigns Items.
            /// </summary>
            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            public void OKClick()
            {
                // The array follows the working list's order, so moves made with MoveUp and
                // MoveDown become the committed order.
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].LegendArea;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Holds one non-null LegendArea; the constructor throws on null, so LegendArea is never
        /// null.
        /// </summary>
        private class LegendAreaItem
        {
            public LegendArea LegendArea { get; }

            public LegendAreaItem(LegendArea legendArea)
            {
                LegendArea = legendArea ?? throw new ArgumentNullException(nameof(LegendArea));
            }

            public override string ToString()
            {
                return "LegendArea";
            }

            public LegendAreaItemData ToData()
            {
                return new LegendAreaItemData(LegendArea);
            }
        }
    }
}
