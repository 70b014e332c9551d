/*
 * Groups placement and item-list data for drawing objects. ShapeData holds optional cell-anchor
 * coordinates and offsets, an id, a label, a TwoCellAnchor style and a raw byte payload; Clone
 * gives the copy its own style. ItemCollection joins two optional lists of ControlItem, one
 * holding relation pairs whose First is the item and one holding plain items. It walks both in
 * that order, and it removes items by ItemValue from both. ItemGroup does the same one level up
 * over one or two ItemCollections, passing enumeration and removal down to them.
 */
using System.Collections.Generic;
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// 描画オブジェクトの配置情報
    /// </summary>
    internal class ShapeData
    {
        /// <summary>
        /// Every coordinate is nullable, so null means "not given" and stays separate from a real
        /// zero row, column or offset.
        /// </summary>
        int? startRow;
        int? startColumn;
        int? endRow;
        int? endColumn;
        int? startRowOffset;
        int? startColumnOffset;
        int? endRowOffset;
        string id;
        string label;
        TwoCellAnchor style;
        /// <summary>
        /// Raw bytes that travel with the shape; no method here reads or changes their contents.
        /// </summary>
        byte[] payload;
        public ShapeData()
        {
        }
        /// <summary>
        /// Sets every placement value, id, label and style through the properties, but not Payload,
        /// so Payload stays null until it is assigned.
        /// </summary>
        public ShapeData(int? startRow,
            int? startColumn,
            int? endRow,
            int? endColumn,
            int? startRowOffset,
            int? startColumnOffset,
            int? endRowOffset,
            string id,
            string label,
            TwoCellAnchor style)
        {
            StartRow = startRow;
            StartColumn = startColumn;
            EndRow = endRow;
            EndColumn = endColumn;
            StartRowOffset = startRowOffset;
            StartColumnOffset = startColumnOffset;
            EndRowOffset = endRowOffset;
            Id = id;
            Label = label;
            Style = style;
        }

        public int? StartRow
        {
            get
            {
                return this.startRow;
            }
            set
            {
                this.startRow = value;
            }
        }
        public int? StartColumn
        {
            get
            {
                return this.startColumn;
            }
            set
            {
                this.startColumn = value;
            }
        }
        public int? EndRow
        {
            get
            {
                return this.endRow;
            }
            set
            {
                this.endRow = value;
            }
        }
        public int? EndColumn
        {
            get
            {
                return this.endColumn;
            }
            set
            {
                this.endColumn = value;
            }
        }
        public int? StartRowOffset
        {
            get
            {
                return this.startRowOffset;
            }
            set
            {
                this.startRowOffset = value;
            }
        }
        public int? StartColumnOffset
        {
            get
            {
                return this.startColumnOffset;
            }
            set
            {
                this.startColumnOffset = value;
            }
        }
        public int? EndRowOffset
        {
            get
            {
                return this.endRowOffset;
            }
            set
            {
                this.endRowOffset = value;
            }
        }
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }
        public TwoCellAnchor Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }
        public byte[] Payload
        {
            get
            {
                return this.payload;
            }
            set
            {
                this.payload = value;
            }
        }
        /// <summary>
        /// 位置情報のコピーを作成する
        /// </summary>
        public ShapeData Clone()
        {
            // MemberwiseClone copies all fields by value, so the nullable ints and strings are
            // independent, but the copy and the original share the same Payload array.
            ShapeData copy = (ShapeData)this.MemberwiseClone();
            // Replaces the shared Style reference with a clone, so changing the copy's anchor does
            // not move the original shape.
            copy.Style = this.Style.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Either list may be null, and a null list counts as empty both when enumerating and when
    /// removing.
    /// </summary>
    internal class ItemCollection : IEnumerable<ControlItem>
    {
        IList<RelationPair<ControlItem>> _wrappedItems;
        IList<ControlItem> _items;

        public ItemCollection()
        {
        }
        public ItemCollection(IList<RelationPair<ControlItem>> wrappedItems, IList<ControlItem> items)
        {
            WrappedItems = wrappedItems;
            Items = items;
        }

        public IList<RelationPair<ControlItem>> WrappedItems
        {
            get
            {
                return this._wrappedItems;
            }
            set
            {
                this._wrappedItems = value;
            }
        }
        public IList<ControlItem> Items
        {
            get
            {
                return this._items;
            }
            set
            {
                this._items = value;
            }
        }

        /// <summary>
        /// The iterator is lazy, so it reads WrappedItems and Items only when enumeration starts.
        /// It yields every wrapped item's First before any plain item, so for wrapped [A] and items
        /// [B, C] the order is A, B, C.
        /// </summary>
        public IEnumerator<ControlItem> GetEnumerator()
        {
            var wrappedItems = this.WrappedItems;
            if (wrappedItems != null)
            {
                foreach (var pair in wrappedItems)
                {
                    var item = pair.First;
                    {
                        yield return item;
                    }
                }
            }

            var items = this.Items;
            if (items != null)
            {
                foreach (var item in items)
                {
                    yield return item;
                }
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void RemoveItems(HashSet<int> values)
        {
            var wrappedItems = WrappedItems;
            if (wrappedItems != null)
            {
                // The loop walks backwards so that RemoveAt only shifts indices that were already
                // visited. For ItemValues [3, 5, 3] and values {3}, index 2 is removed, index 1 is
                // kept and index 0 is removed, which leaves [5].
                for (int i = wrappedItems.Count - 1; i >= 0; --i)
                {
                    var item = wrappedItems[i].First;
                    if (values.Contains(item.ItemValue))
                    {
                        wrappedItems.RemoveAt(i);
                    }
                }
            }

            // The plain list is filtered by the same ItemValue test, so one call clears matching
            // values from both lists.
            var items = Items;
            if (items != null)
            {
                for (int i = items.Count - 1; i >= 0; --i)
                {
                    var item = items[i];
                    if (values.Contains(item.ItemValue))
                    {
                        items.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wraps up to two ItemCollections: one reached through a relation pair's First and one held
    /// directly.
    /// </summary>
    internal class ItemGroup : IEnumerable<ControlItem>
    {
        RelationPair<ItemCollection> _wrappedGroup;
        ItemCollection _group;
        public RelationPair<ItemCollection> WrappedGroup
        {
            get
            {
                return this._wrappedGroup;
            }
            set
            {
                this._wrappedGroup = value;
            }
        }
        public ItemCollection Group
        {
            get
            {
                return this._group;
            }
            set
            {
                this._group = value;
            }
        }
        /// <summary>
        /// Yields the wrapped collection's items first and then Group's items. When the same
        /// collection is set in both places, its items appear twice.
        /// </summary>
        public IEnumerator<ControlItem> GetEnumerator()
        {
            var wrappedGroup = this.WrappedGroup;
            if (wrappedGroup != null)
            {
                // The pair itself and its First are each checked for null, so a group with an
                // empty relation simply contributes nothing.
                var inner = wrappedGroup.First;
                if (inner != null)
                {
                    foreach (var item in inner)
                        yield return item;
                }
            }
            var group = this.Group;
            if (group != null)
            {
                foreach (var item in group)
                    yield return item;
            }
        }

        /// <summary>
        /// Hands the same value set to each collection that is present. The removal works in place
        /// on the lists those collections hold, so any other holder of those lists sees the change.
        /// </summary>
        public void RemoveItems(HashSet<int> values)
        {
            var wrappedGroup = this.WrappedGroup;
            if (wrappedGroup != null)
            {
                wrappedGroup.First?.RemoveItems(values);
            }

            var group = this.Group;
            group?.RemoveItems(values);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            GetEnumerator();
    }
}
