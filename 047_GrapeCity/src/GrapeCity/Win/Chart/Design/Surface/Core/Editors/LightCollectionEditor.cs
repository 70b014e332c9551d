/*
 * Provides a designer collection editor for Light collections. Each light sits in a Wrapper inside
 * a LightItem in the view model's working list. OnEditValueChanged rebuilds the list from the
 * edited collection, AddItem creates a directional or positional light by type name, and MoveUp,
 * MoveDown and RemoveItem rearrange the list by index. Lights added here reach the edited
 * collection only when OKClick unwraps every item and assigns the array to the inherited Items
 * property.
 */
#nullable disable
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class LightCollectionEditor : CollectionEditor
    {
        public LightCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each Light shows as the fixed text "Light"; other values get the base editor's text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is Light))
            {
                return base.GetDisplayText(value);
            }
            return "Light";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// Exports this factory under the given editor type name, so the design tools can create
        /// this editor for it.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.LightEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new LightCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy the UI edits by index; nothing here touches the edited collection until
            /// OKClick.
            /// </summary>
            private readonly List<LightItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<LightItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-LightCollection edit value leaves an empty
                // list.
                _items.Clear();
                if (!(EditValue is LightCollection collection))
                {
                    return;
                }
                foreach (Light item in collection)
                {
                    // Each light gets its own Wrapper, so replacing a wrapper's Value changes only
                    // that item.
                    _items.Add(new LightItem(new Wrapper(item)));
                }
            }

            /// <summary>
            /// Only "DirectionalLight" and "PositionalLight" create a light; the new light joins
            /// the working list only, not the edited collection.
            /// </summary>
            public LightItemData AddItem(string type)
            {
                LightItem item = null;
                switch (type)
                {
                    case "DirectionalLight":
                        item = new LightItem(new Wrapper(new FarPoint.Win.Chart.DirectionalLight()));
                        break;
                    case "PositionalLight":
                        item = new LightItem(new Wrapper(new FarPoint.Win.Chart.PositionalLight()));
                        break;
                }
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one; e.g. [A,B,C] with index 2 removes B to give [A,C]
            /// and reinserts it at 2, giving [A,C,B]; index must lie from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                LightItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; index must lie from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                LightItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public LightItemData[] GetItems()
            {
                LightItemData[] items = new LightItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            public LightItemData GetItem(int index)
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
                    // Two levels are unwrapped: LightItem to Wrapper, then Wrapper to the Light
                    // that is committed.
                    items[i] = _items[i].Value.Value;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Rejects a null Wrapper, though the wrapper itself may hold any Light.
        /// </summary>
        private class LightItem
        {
            Wrapper itemValue;

            public LightItem(Wrapper item)
            {
                itemValue = item ?? throw new ArgumentNullException(nameof(Value));
            }

            public Wrapper Value
            {
                get { return itemValue; }
                set { itemValue = value; }
            }

            [Browsable(false)]
            public string Name => itemValue.Value.GetType().Name;

            public LightItemData ToData()
            {
                // Passes the Light and its type name; a null light in the wrapper would make Name
                // throw.
                return new LightItemData(itemValue.Value, Name);
            }
        }

        /// <summary>
        /// Mutable holder for one Light; OKClick reads through it, so assigning Value changes the
        /// light that is committed.
        /// </summary>
        private class Wrapper
        {
            private Light _item;
            public Light Value
            {
                get { return _item; }
                set { _item = value; }
            }
            public Wrapper(Light item)
            {
                _item = item;
            }
        }
    }
}
