using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Editors;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    /// <summary>
    /// Represents the collection editor of axis stripe.
    /// </summary>
    public class StripeCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StripeCollectionEditor"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="collectionType">The type of the collection.</param>
        public StripeCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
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
            // Each element is shown as "Stripe"; anything else falls back to the base text.
            switch (value)
            {
                case Stripe _:
                    return "Stripe";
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
        /// Represents the editor of axis stripe.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.StripeCollectionEditor")]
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
                // Registered under the stripe collection editor export name.
                return new StripeCollectionEditor(serviceProvider, collectionType);
            }
        }

        /// <summary>
        /// Represents the view model of the axis stripe collection editor.
        /// </summary>
        internal class ViewModel : CollectionEditorViewModel
        {
            /// <summary>
            /// Working list the dialog edits; its order and membership are written back by OKClick.
            /// </summary>
            private readonly List<StripeItem> _items;

            /// <summary>
            /// Initializes a new instance of the <see cref="ViewModel"/> class.
            /// </summary>
            /// <param name="editor">The axis stripe collection editor.</param>
            public ViewModel(CollectionEditor editor)
                : base(editor)
            {
                this._items = new List<StripeItem>();
            }

            /// <summary>
            /// Called when edit value changed.
            /// </summary>
            protected override void OnEditValueChanged()
            {
                this._items.Clear();
                // A value that is not a StripeCollection leaves the list empty.
                if (!(this.EditValue is StripeCollection stripeCollection))
                {
                    return;
                }

                foreach (var stripe in stripeCollection)
                {
                    this._items.Add(new StripeItem(stripe));
                }
            }

            /// <summary>
            /// Add the item.
            /// </summary>
            /// <returns>The item data.</returns>
            public StripeItemData AddItem()
            {
                // Unlike the series editor, the new stripe also goes straight into the edit value
                // collection, so it is added there before OK and even if the dialog is cancelled.
                var stripe = new Stripe();
                // A null EditValue, or one of another type, makes the as cast give null and Add
                // throw.
                var collection = this.EditValue as StripeCollection;
                collection.Add(stripe);

                var item = new StripeItem(stripe);
                this._items.Add(item);

                return item.ToData();
            }

            /// <summary>
            /// Moves up the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void MoveUp(int index)
            {
                // Index must be at least 1. For example, with [A, B, C] and index 2, the result is
                // [A, C, B].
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
                // Index must be at most Count - 2. For example, with [A, B, C] and index 0, the
                // result is [B, A, C].
                var item = this._items[index];
                this._items.RemoveAt(index);
                this._items.Insert(index + 1, item);
            }

            /// <summary>
            /// Gets the items.
            /// </summary>
            /// <returns>The item data array.</returns>
            public StripeItemData[] GetItems()
            {
                var items = new StripeItemData[this._items.Count];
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
            public StripeItemData GetItem(int index)
            {
                return this._items[index].ToData();
            }

            /// <summary>
            /// Removes the item.
            /// </summary>
            /// <param name="index">The index.</param>
            public void RemoveItem(int index)
            {
                // Removes the stripe only from the working list; it stays in the collection until
                // OKClick writes Items.
                this._items.RemoveAt(index);
            }

            /// <summary>
            /// Called when the [ok] button is clicked.
            /// </summary>
            public void OKClick()
            {
                // Writes the working list back in its current order, replacing the collection's
                // contents.
                var items = new object[this._items.Count];
                for (var i = 0; i < this._items.Count; i++)
                {
                    items[i] = this._items[i].Stripe;
                }

                this.Items = items;
            }
        }

        /// <summary>
        /// Represents the axis stripe item.
        /// </summary>
        private class StripeItem
        {
            /// <summary>
            /// Gets the axis stripe.
            /// </summary>
            public Stripe Stripe { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="StripeItem"/> class.
            /// </summary>
            /// <param name="stripe">The stripe.</param>
            /// <exception cref="ArgumentNullException">stripe</exception>
            public StripeItem(Stripe stripe)
            {
                // The exception reports the parameter name "Stripe", not "stripe".
                this.Stripe = stripe ?? throw new ArgumentNullException(nameof(Stripe));
            }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString() => "Stripe";

            /// <summary>
            /// Converts to the data.
            /// </summary>
            /// <returns>The data object.</returns>
            public StripeItemData ToData() => new StripeItemData(this.Stripe);
        }
    }
}
