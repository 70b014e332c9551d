/*
 * Provides a designer collection editor for Line collections in which a null entry stands for an
 * automatic line. While editing, a null is shown as the private Automatic subclass. GetItem swaps
 * a null for an Automatic instance, and OKClick turns every Automatic back into null. Lines sit in
 * LineWrapper holders inside LineItem entries of the view model's working list, which
 * OnEditValueChanged rebuilds, AddItem extends by type name and MoveUp, MoveDown and RemoveItem
 * rearrange. Changes reach the edited collection only when OKClick assigns the unwrapped lines to
 * the inherited Items property.
 */
#nullable disable
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class LineCollectionEditor : CollectionEditor
    {
        public LineCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Each Line, including the Automatic subclass, shows as the fixed text "Line"; other
        /// values get the base text.
        /// </summary>
        protected override string GetDisplayText(object value)
        {
            if (!(value is Line))
            {
                return base.GetDisplayText(value);
            }
            return "Line";
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        /// <summary>
        /// Exports this factory under the given editor type name for the design tools.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.LineCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new LineCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working copy the UI edits by index; entries may hold a null line until GetItem
            /// replaces them.
            /// </summary>
            private readonly List<LineItem> _items;

            public ViewModel(CollectionEditor editor) : base(editor)
            {
                _items = new List<LineItem>();
            }

            protected override void OnEditValueChanged()
            {
                // Clearing first means a null or non-LineCollection edit value leaves an empty
                // list.
                _items.Clear();
                if (!(EditValue is LineCollection collection))
                {
                    return;
                }
                foreach (Line item in collection)
                {
                    // Null lines are wrapped as they are; LineItem does not reject them, and Name
                    // reports them as "Automatic".
                    _items.Add(new LineItem(new LineWrapper(item)));
                }
            }

            /// <summary>
            /// Recognised names are "Automatic", "NoLine" and "SolidLine"; a new SolidLine starts
            /// white, and the item joins only the working list.
            /// </summary>
            public LineItemData AddItem(string type)
            {
                LineItem item = null;
                switch (type)
                {
                    case "Automatic":
                        item = new LineItem(new LineWrapper(new Automatic()));
                        break;
                    case "NoLine":
                        item = new LineItem(new LineWrapper(new NoLine()));
                        break;
                    case "SolidLine":
                        item = new LineItem(new LineWrapper(new SolidLine(Color.White)));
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
                LineItem item = _items[index - 1];
                _items.RemoveAt(index - 1);
                _items.Insert(index, item);
            }

            /// <summary>
            /// Moves the item at index down one; index must lie from 0 to Count-2.
            /// </summary>
            public void MoveDown(int index)
            {
                LineItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(index + 1, item);
            }

            public LineItemData[] GetItems()
            {
                LineItemData[] items = new LineItemData[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // ToData is called directly rather than through GetItem, so null lines stay
                    // null in the list here, while their data is still named "Automatic".
                    items[i] = _items[i].ToData();
                }
                return items;
            }

            /// <summary>
            /// A wrapper holding a null line is replaced, in place in the working list, with an
            /// Automatic line, so the returned data always names a type and a later OKClick writes
            /// null back for it.
            /// </summary>
            public LineItemData GetItem(int index)
            {
                // Example: with [null, SolidLine], GetItem(0) stores a new Automatic item at 0 and
                // returns data named "Automatic"; a later OKClick writes [null, SolidLine].
                LineItem item = _items[index];
                if (item.Value.Value == null)
                {
                    item = new LineItem(new LineWrapper(new Automatic()));
                    _items[index] = item;
                }
                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// This writes back the unwrapped Line objects, with null in place of any Automatic
            /// instances made by this editor.
            /// </summary>
            public void OKClick()
            {
                object[] items = new object[_items.Count];
                for (int i = 0; i < _items.Count; i++)
                {
                    // Any other line, NoLine included, is written back as it is.
                    items[i] = _items[i].Value.Value is Automatic ? null : _items[i].Value.Value;
                }
                Items = items;
            }
        }

        /// <summary>
        /// Pairs one LineWrapper with the type name shown for it; the wrapper's line may be null.
        /// </summary>
        private class LineItem
        {
            LineWrapper itemValue;
            public LineItem(LineWrapper value)
            {
                itemValue = value;
            }

            public LineWrapper Value
            {
                get { return itemValue; }
                set { itemValue = value; }
            }

            [Browsable(false)]
            public string Name => itemValue.Value == null ? nameof(Automatic) : itemValue.Value.GetType().Name;

            public LineItemData ToData()
            {
                // Passes the wrapper itself, and OKClick reads through that same wrapper, so a
                // line later assigned to its Value is the one committed.
                return new LineItemData(itemValue, Name);
            }
        }

        private class LineWrapper
        {
            /// <summary>
            /// May be null, standing for an automatic line.
            /// </summary>
            private Line _line;
            public Line Value
            {
                get { return _line; }
                set { _line = value; }
            }

            public LineWrapper(Line line)
            {
                _line = line;
            }
        }

        /// <summary>
        /// Empty Line subclass that marks an automatic entry during editing; OKClick recognises it
        /// by type and writes null in its place.
        /// </summary>
        private class Automatic : Line
        {
            public Automatic()
            {

            }
        }
    }
}
