/*
 * Backs a designer collection editor for a chart's fill list, where a missing fill is shown as an
 * Automatic placeholder. Each Fill of the edited FillCollection, null included, is put in a
 * Wrapper inside a FillItem. GetItem swaps a null fill for a new Automatic one before sending data
 * out, and OKClick turns every Automatic back into null. So a collection [null, SolidFill] reads
 * as [Automatic, SolidFill] and, if left unchanged, is written back as [null, SolidFill].
 */
using System;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Editors;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    public class FillCollectionEditor : CollectionEditor
    {
        public FillCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        protected override string GetDisplayText(object value)
        {
            // Every Fill shows the fixed text "Fill"; any other value gets the base text.
            if (value is Fill)
            {
                return "Fill";
            }
            return base.GetDisplayText(value);
        }

        protected override CollectionEditorViewModel CreateCollectionViewModel()
        {
            return new ViewModel(this);
        }

        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.FillCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new FillCollectionEditor(serviceProvider, collectionType);
            }
        }

        internal class ViewModel : CollectionEditorViewModel
        {
            private readonly List<FillItem> _items;

            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                _items = new List<FillItem>();
            }

            protected override void OnEditValueChanged()
            {
                _items.Clear();

                // If the edit value is not a FillCollection, the list stays empty.
                if (!(this.EditValue is FillCollection fills))
                    return;

                foreach (var f in fills)
                {
                    // A null entry is kept here as a Wrapper holding null, and GetItem resolves it
                    // later.
                    _items.Add(new FillItem(new Wrapper(f)));
                }
            }

            public FillItemData AddItem(string type)
            {
                FillItem item = null;

                // Only these five names create an item. Each new fill starts white, and the image
                // fill gets a one-pixel white bitmap so it has an image to show.
                switch (type)
                {
                    case "Automatic":
                        item = new FillItem(new Wrapper(new Automatic()));
                        break;
                    case "NoFill":
                        item = new FillItem(new Wrapper(new NoFill()));
                        break;
                    case "SolidFill":
                        item = new FillItem(new Wrapper(new SolidFill(Color.White)));
                        break;
                    case "GradientFill":
                        item = new FillItem(new Wrapper(new GradientFill(Color.White, Color.White)));
                        break;
                    case "ImageFill":
                        var img = new Bitmap(1, 1);
                        img.SetPixel(0, 0, Color.White);
                        item = new FillItem(new Wrapper(new ImageFill(img)));
                        break;
                }

                // The item is appended to the working list only; the chart sees it after OKClick.
                _items.Add(item);
                return item.ToData();
            }

            /// <summary>
            /// Moves the item at index up one place; index must be 1 through Count-1.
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

            public FillItemData[] GetItems()
            {
                var items = new FillItemData[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    // Goes through GetItem so that every null fill is replaced before the array is
                    // built.
                    items[i] = GetItem(i);
                }
                return items;
            }

            public FillItemData GetItem(int index)
            {
                // The item is replaced, not just read, so the Automatic placeholder stays in the
                // list and OKClick later turns it back to null.
                if (_items[index].Value.Value == null)
                {
                    _items[index] = new FillItem(new Wrapper(new Automatic()));
                }

                return _items[index].ToData();
            }

            public void RemoveItem(int index)
            {
                _items.RemoveAt(index);
            }

            /// <summary>
            /// Unwraps each item, so OK writes the Fill objects themselves in list order, with null
            /// in place of each Automatic placeholder.
            /// </summary>
            public void OKClick()
            {
                var values = new object[_items.Count];
                for (var i = 0; i < _items.Count; i++)
                {
                    values[i] = _items[i].Value.Value is Automatic ? null : _items[i].Value.Value;
                }

                this.Items = values;
            }
        }

        private class FillItem
        {
            private Wrapper itemValue;

            public FillItem(Wrapper value)
            {
                this.itemValue = value;
            }
            public Wrapper Value
            {
                get { return this.itemValue; }
                set { this.itemValue = value; }
            }

            [System.ComponentModel.Browsable(false)]
            public string Name => this.itemValue.Value.GetType().Name;

            public FillItemData ToData()
            {
                return new FillItemData(this.itemValue, this.Name);
            }
        }

        /// <summary>
        /// A mutable holder for one Fill, which may be null; FillItemData receives the holder
        /// itself.
        /// </summary>
        private class Wrapper
        {
            private Fill _item;

            public Fill Value
            {
                get { return _item; }
                set { _item = value; }
            }

            public Wrapper(Fill item)
            {
                _item = item;
            }
        }

        /// <summary>
        /// An empty Fill subclass used only as the placeholder for a null entry.
        /// </summary>
        private class Automatic : Fill
        {
        }
    }
}
