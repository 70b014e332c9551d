/*
 * Backs a designer collection editor for a chart's bevel list with an in-memory working list,
 * which the request handlers registered under the same editor name then edit. When the edited
 * value changes, the view model copies each Bevel of the BevelCollection into a BevelItem. Add,
 * remove and move calls change only that list. The items are written back as the editor's Items
 * only when OKClick runs. If the edit value is not a BevelCollection, the list stays empty.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class BevelCollectionEditor : CollectionEditor
    {
        public BevelCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        protected override string GetDisplayText(object value)
        {
            // Every Bevel shows the fixed text "Bevel" rather than its own type name; any other
            // value falls through to the base text.
            if (value is Bevel)
            {
                return "Bevel";
            }
            return base.GetDisplayText(value);
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// The attribute string is the name this factory is exported under; each bevel handler's
        /// request name starts with the same string.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.BevelCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new BevelCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            private readonly List<BevelItem> _items;

            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                _items = new List<BevelItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a new edit value replaces the list rather than adding to
                // it.
                _items.Clear();

                if (!(this.EditValue is BevelCollection bevels))
                    return;

                foreach (Bevel bevel in bevels)
                {
                    _items.Add(new BevelItem(bevel));
                }
            }

            public BevelItemData AddItem(string type)
            {
                BevelItem item = null;

                // Only these three exact, case-sensitive names create an item.
                switch (type)
                {
                    case "Automatic":
                        item = new BevelItem(new Automatic());
                        break;
                    case "NoBevel":
                        item = new BevelItem(new NoBevel());
                        break;
                    case "CircleBevel":
                        item = new BevelItem(new CircleBevel());
                        break;
                }

                // The new item goes at the end of the working list only; the chart sees it after
                // OKClick.
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Swaps positions index-1 and index, so the item at index moves up one place. For
            /// [A,B,C] and index 2, B is removed to give [A,C] and reinserted at 2, giving [A,C,B].
            /// Valid for 1 through Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                var item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one place. For [A,B,C] and index 0, A is removed to
            /// give [B,C] and reinserted at 1, giving [B,A,C]. Valid for 0 through Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                var item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public BevelItemData[] GetItems()
            {
                var items = new BevelItemData[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }
            public BevelItemData GetItem(int index)
            {
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Writes the Bevel objects back in list order, Automatic instances included, replacing
            /// the editor's items in one assignment.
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

        private class BevelItem
        {
            private Bevel itemValue;

            public BevelItem(Bevel value)
            {
                this.itemValue = value;
            }

            public Bevel Value
            {
                get { return this.itemValue; }
                set { this.itemValue = value; }
            }

            [System.ComponentModel.Browsable(false)]
            public string Name => (this.itemValue is Automatic) ? "Automatic" : this.itemValue.GetType().Name;

            public BevelItemData ToData()
            {
                return new BevelItemData(this.itemValue);
            }
        }

        /// <summary>
        /// A zero-sized Bevel that stands for the Automatic choice in the list.
        /// </summary>
        private class Automatic : Bevel
        {
            public override float Height => 0F;
            public override float Width => 0F;
        }
    }
}
