/*
 * Provides a designer collection editor for Marker collections in which a null entry stands for an
 * automatic marker. Markers sit in Wrapper holders inside MarkerItem entries of the view model's
 * working list. GetItem, and through it GetItems, replace any null with the private Automatic
 * subclass before producing MarkerItemData. OKClick turns each Automatic back into null when it
 * assigns the unwrapped markers to the inherited Items property. AddItem, MoveUp, MoveDown and
 * RemoveItem change only the working list.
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
    public class MarkerCollectionEditor : CollectionEditor
    {
        public MarkerCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each Marker, Automatic included, shows as the fixed text "Marker"; other values get the
        /// base text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is Marker))
            {
                return base.GetDisplayText(value);
            }
            return "Marker";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// Exports this factory under the given editor type name for the design tools.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.MarkerCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new MarkerCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy the UI edits by index; entries may hold a null marker until GetItem
            /// replaces them.
            /// </summary>
            private readonly List<MarkerItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<MarkerItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-MarkerCollection edit value leaves an empty
                // list.
                _items.Clear();
                if (!(EditValue is MarkerCollection collection))
                {
                    return;
                }
                foreach (Marker item in collection)
                {
                    // Null markers are wrapped as they are and replaced only when GetItem reaches
                    // them.
                    _items.Add(new MarkerItem(new Wrapper(item)));
                }
            }

            /// <summary>
            /// Recognised names are "Automatic", "NoMarker" and "BuiltinMarker", the last made with
            /// MarkerShape.Square and 7.0f; the item joins only the working list.
            /// </summary>
            public MarkerItemData AddItem(string type)
            {
                MarkerItem item = null;
                switch (type)
                {
                    case "Automatic":
                        item = new MarkerItem(new Wrapper(new Automatic()));
                        break;
                    case "NoMarker":
                        item = new MarkerItem(new Wrapper(new NoMarker()));
                        break;
                    case "BuiltinMarker":
                        item = new MarkerItem(new Wrapper(new BuiltinMarker(MarkerShape.Square, 7.0f)));
                        break;
                }
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one by reinserting its predecessor after it; index must
            /// lie from 1 to Count-1.
            /// </summary>
            public void MoveUp(int index)
            {
                MarkerItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; e.g. [A,B,C] with index 0 gives [B,A,C]; index
            /// must lie from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                MarkerItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public MarkerItemData[] GetItems()
            {
                MarkerItemData[] items = new MarkerItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // Goes through GetItem so each null marker is replaced first; MarkerItem.Name
                    // calls GetType on the marker without a null check, so ToData on a null marker
                    // would throw.
                    items[i] = GetItem(i);
                }
                return items;
            }

            /// <summary>
            /// A wrapper holding a null marker is replaced in place with an Automatic marker, so
            /// the returned data always has a type name and OKClick later writes null back for it.
            /// </summary>
            public MarkerItemData GetItem(int index)
            {
                // Example: with [BuiltinMarker, null], GetItem(1) stores a new Automatic item at 1
                // and returns data named "Automatic"; OKClick later writes [BuiltinMarker, null].
                MarkerItem item = _items[index];
                if (item.Value.Value == null)
                {
                    item = new MarkerItem(new Wrapper(new Automatic()));
                    _items[index] = item;
                }
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// This writes back the unwrapped Marker objects, in the order of the list, with null in
            /// place of any Automatic instances made by this editor.
            /// </summary>
            public void OKClick()
            {
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // Any other marker, NoMarker included, is written back as it is.
                    items[i] = _items[i].Value.Value is Automatic ? null : _items[i].Value.Value;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Pairs one Wrapper with the type name shown for it.
        /// </summary>
        private class MarkerItem
        {
            Wrapper itemValue;

            public MarkerItem(Wrapper value)
            {
                itemValue = value;
            }

            public Wrapper Value
            {
                get { return itemValue; }
                set { itemValue = value; }
            }

            [Browsable(false)]
            public string Name => itemValue.Value.GetType().Name;

            public MarkerItemData ToData()
            {
                // Passes the wrapper itself, and OKClick reads through that same wrapper, so a
                // marker later assigned to its Value is the one committed.
                return new MarkerItemData(itemValue, Name);
            }

        }

        private class Wrapper
        {
            /// <summary>
            /// May be null, standing for an automatic marker.
            /// </summary>
            private Marker _item;
            public Marker Value
            {
                get { return _item; }
                set { _item = value; }
            }
            public Wrapper(Marker item)
            {
                _item = item;
            }
        }

        /// <summary>
        /// Empty Marker subclass that marks an automatic entry during editing; OKClick recognises
        /// it by type and writes null in its place.
        /// </summary>
        private class Automatic : Marker
        {
            public Automatic()
            {

            }
        }
    }
}
