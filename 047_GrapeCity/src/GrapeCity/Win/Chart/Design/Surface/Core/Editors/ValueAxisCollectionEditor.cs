using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    /// <summary>
    /// Represents the collection editor of axis.
    /// </summary>
    public class ValueAxisCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueAxisCollectionEditor"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="collectionType">The type of the collection.</param>
        public ValueAxisCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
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
            // Each element is shown as "ValueAxis"; anything else falls back to the base text.
            switch (value)
            {
                case ValueAxis _:
                    return "ValueAxis";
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
        /// Represents the editor of value axis.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor")]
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
                // Registered under the value axis collection editor export name.
                return new ValueAxisCollectionEditor(serviceProvider, collectionType);
            }
        }

        /// <summary>
        /// Represents the view model of the axis collection editor.
        /// </summary>
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working list the dialog edits; it is written back by OKClick.
            /// </summary>
            private readonly List<ValueAxisItem> _items;

            /// <summary>
            /// Initializes a new instance of the <see cref="ViewModel"/> class.
            /// </summary>
            /// <param name="editor">The axis collection editor.</param>
            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                this._items = new List<ValueAxisItem>();
            }

            /// <summary>
            /// Called when edit value changed.
            /// </summary>
            protected override void OnEditValueChanged()
            {
                this._items.Clear();
                // A value that is not a ValueAxisCollection leaves the list empty.
                if (!(this.EditValue is ValueAxisCollection valueAxisCollection))
                {
                    return;
                }

                foreach (var valueAxis in valueAxisCollection)
                {
                    this._items.Add(new ValueAxisItem(valueAxis));
                }
            }

            /// <summary>
            /// Add the item.
            /// </summary>
            /// <returns>The item data.</returns>
            public ValueAxisItemData AddItem()
            {
                // The new axis also goes straight into the edit value collection, before OK, and
                // stays there even if the dialog is cancelled.
                var valueAxis = new ValueAxis();
                // A null EditValue, or one of another type, makes the as cast give null and Add
                // throw.
                var collection = this.EditValue as ValueAxisCollection;
                collection.Add(valueAxis);

                var item = new ValueAxisItem(valueAxis);
                this._items.Add(item);

                return item.ToData();
            }

            /// <summary>
            /// Moves up the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void MoveUp(int index)
            {
                // Index must be at least 1. For example, with [A, B, C] and index 1, the result is
                // [B, A, C].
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
                // Index must be at most Count - 2, or Insert throws.
                var item = this._items[index];
                this._items.RemoveAt(index);
                this._items.Insert(index + 1, item);
            }

            /// <summary>
            /// Gets the items.
            /// </summary>
            /// <returns>The item data array.</returns>
            public ValueAxisItemData[] GetItems()
            {
                var items = new ValueAxisItemData[this._items.Count];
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
            public ValueAxisItemData GetItem(int index)
            {
                return this._items[index].ToData();
            }

            /// <summary>
            /// Removes the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void RemoveItem(int index)
            {
                // Removes the axis only from the working list until OKClick writes Items.
                this._items.RemoveAt(index);
            }

            /// <summary>
            /// Called when the [ok] button is clicked.
            /// </summary>
            public void OKClick()
            {
                // Replaces the collection's contents with the working list in its current order.
                var items = new object[this._items.Count];
                for (var i = 0; i < this._items.Count; i++)
                {
                    items[i] = this._items[i].ValueAxis;
                }

                this.Items = items;
            }
        }

        /// <summary>
        /// Represents the axis item.
        /// </summary>
        private class ValueAxisItem
        {
            /// <summary>
            /// Gets the axis.
            /// </summary>
            public ValueAxis ValueAxis { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ValueAxisItem"/> class.
            /// </summary>
            /// <param name="valueAxis">The axis.</param>
            /// <exception cref="ArgumentNullException">valueAxis</exception>
            public ValueAxisItem(ValueAxis valueAxis)
            {
                // The exception reports the parameter name "ValueAxis", not "valueAxis".
                this.ValueAxis = valueAxis ?? throw new ArgumentNullException(nameof(ValueAxis));
            }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString() => "ValueAxis";

            /// <summary>
            /// Converts to the data.
            /// </summary>
            /// <returns>The data object.</returns>
            public ValueAxisItemData ToData() => new ValueAxisItemData(this.ValueAxis);
        }
    }
}
