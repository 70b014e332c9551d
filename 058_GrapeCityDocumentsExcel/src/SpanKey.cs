/*
 * Provides two small helpers. SpanKey is a mutable value that bundles a string with four integers
 * and compares all five for equality. OwnedList is an IList wrapper that keeps each item's Parent
 * in step with its membership. It assigns its owner to Parent when an item comes in through Add,
 * Insert or the indexer, and sets Parent to null when an item leaves through Remove, RemoveAt,
 * Clear or being overwritten. Null items raise ArgumentNullException unless allowNulls was set,
 * and are never given a Parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Because this is a struct, a copy read from a collection or property must be stored back
    /// after a property is changed.
    /// </summary>
    internal struct SpanKey : IEquatable<SpanKey>
    {
        private string text;
        private int index;
        private int start;
        private int end;
        private int flags;

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }

            set
            {
                index = value;
            }
        }

        public int Start
        {
            get
            {
                return start;
            }

            set
            {
                start = value;
            }
        }

        public int End
        {
            get
            {
                return end;
            }

            set
            {
                end = value;
            }
        }

        public int Flags
        {
            get
            {
                return flags;
            }

            set
            {
                flags = value;
            }
        }

        // <summary>
        // 比較册的相等性。
        // </summary>
        // <param name="other">要比較的物件。</param>
        // <returns>如果兩個物件相同，則為 <c>true</c>，否則為 <c>false</c>。</returns>
        public bool Equals(SpanKey other)
        {
            // Text is compared with string ==, which is ordinal and case-sensitive and treats two
            // null texts as equal. The integers must match exactly.
            return Text == other.Text && Index == other.Index && Start == other.Start && End == other.End && Flags == other.Flags;
        }
    }

    internal class OwnedList<TItem, TOwner> : IList<TItem>
        where TItem : class, IValueHolder<TOwner>
        where TOwner : class
    {
        /// <summary>
        /// Backing store that every IList member delegates to.
        /// </summary>
        private readonly List<TItem> items = new List<TItem>();
        /// <summary>
        /// Written into Parent of each non-null item for as long as it belongs to the list.
        /// </summary>
        private readonly TOwner owner;
        /// <summary>
        /// When false, Add, Insert and the indexer setter throw ArgumentNullException for null
        /// items.
        /// </summary>
        private readonly bool allowNulls;

        public OwnedList(TOwner owner, bool allowNulls = false)
        {
            this.owner = owner;
            this.allowNulls = allowNulls;
        }

        // <summary>
        // 將物件新增到完整的清單末端。
        // </summary>
        // <param name="item">要新增至清單尾端的物件。至少為陣元類型的值可為 <c>null</c>。</param>
        public void Add(TItem item)
        {
            items.Add(item);
            if (item != null)
            {
                // An item that already has a Parent is simply re-parented; nothing here removes it
                // from another list.
                item.Parent = owner;
            }
            else if (!allowNulls)
            {
                throw new ArgumentNullException(nameof(item));
            }
        }

        // <summary>
        // 從完整的清單中移除所有項目。
        // </summary>
        public void Clear()
        {
            // Every item is detached before the backing list is emptied, so none keeps a stale
            // Parent.
            foreach (var item in items)
            {
                if (item != null)
                {
                    item.Parent = default(TOwner);
                }
            }

            items.Clear();
        }

        // <summary>
        // 判斷某個元素是否在完整的清單中。
        // </summary>
        // <param name="item">要在清單中找出的物件。</param>
        // <returns>如果在清單中找到 <paramref name="item" />，則為 <c>true</c>，否則為 <c>false</c>。</returns>
        public bool Contains(TItem item)
        {
            // Contains, IndexOf and Remove use the item type's default equality, while the indexer
            // setter compares references.
            return items.Contains(item);
        }

        // <summary>
        // 從特定的陣列索引開始，將完整的清單的項目複製至相容的一維陣列。
        // </summary>
        // <param name="array">要複製項目的一維陣列。</param>
        // <param name="arrayIndex"><paramref name="array" /> 中的以零起始的索引，指出從這裡開始複製。</param>
        public void CopyTo(TItem[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        // <summary>
        // 傳回逐一查看完整的清單的項目之列舉值。
        // </summary>
        // <returns>完整的清單的列舉值。</returns>
        public IEnumerator<TItem> GetEnumerator()
        {
            // The List enumerator throws InvalidOperationException if the list is modified during
            // iteration.
            return items.GetEnumerator();
        }

        // <summary>
        // 判斷完整的清單中項目的索引。
        // </summary>
        // <param name="item">要在清單中尋找的物件。</param>
        // <returns>如果在清單中找到 <paramref name="item" />，則為清單中 <paramref name="item" /> 的索引，否則為 -1。</returns>
        public int IndexOf(TItem item)
        {
            return items.IndexOf(item);
        }

        // <summary>
        // 將物件插入清單中的指定索引處。
        // </summary>
        // <param name="index"><paramref name="item" /> 應該插入之處的以零起始的索引。</param>
        // <param name="item">要插入至清單的物件。至少為陣元類型的值可為 <c>null</c>。</param>
        public void Insert(int index, TItem item)
        {
            this.items.Insert(index, item);
            if (item != null)
            {
                item.Parent = this.owner;
            }
            else if (!allowNulls)
            {
                throw new ArgumentNullException(nameof(item));
            }
        }

        // <summary>
        // 從清單中移除第一個出現的特定物件。
        // </summary>
        // <param name="item">要從清單中移除的物件。</param>
        // <returns>如果已在清單中找到且成功移除 <paramref name="item" />，則為 <c>true</c>，否則 <c>false</c>。如果在原始清單中找不到 <paramref name="item" />，則也會傳回 <c>false</c>。</returns>
        public bool Remove(TItem item)
        {
            // Parent is cleared only when the list actually held the item; an item that is not
            // found is left untouched.
            if (items.Remove(item))
            {
                if (item != null)
                {
                    item.Parent = default(TOwner);
                }
                return true;
            }

            return false;
        }

        // <summary>
        // 移除位於完整的清單中指定索引處的項目。
        // </summary>
        // <param name="index">要移除的項目之以零起始的索引。</param>
        public void RemoveAt(int index)
        {
            // The item is read before removal so it can be detached. An out-of-range index throws
            // here, before anything changes.
            var removed = items[index];
            if (removed != null)
            {
                removed.Parent = default(TOwner);
            }
            items.RemoveAt(index);
        }

        // <summary>
        // 傳回逐一查看集合的列舉值。
        // </summary>
        // <returns>集合的列舉值。</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)items).GetEnumerator();
        }

        // <summary>
        // 取得指定索引處的元素。
        // </summary>
        public TItem this[int index]
        {
            get
            {
                return items[index];
            }

            set
            {
                var current = items[index];
                // Assigning the same instance again does nothing; != on this class-constrained
                // type compares references.
                if (current != value)
                {
                    // The null check runs before any change, so a rejected value leaves both the
                    // slot and the old item's Parent as they were.
                    if (!allowNulls && (value == null))
                    {
                        throw new ArgumentNullException(nameof(value));
                    }

                    // The old occupant is detached before the new one is stored and attached.
                    if (current != null)
                    {
                        current.Parent = default(TOwner);
                    }
                    items[index] = value;
                    if (value != null)
                    {
                        value.Parent = this.owner;
                    }
                }
            }
        }

        // <summary>
        // 取得完整的清單中包含的項目數目。
        // </summary>
        // <returns>完整的清單中包含的項目數目。</returns>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        // <summary>
        // 取得值，指出清單是否唯讀。
        // </summary>
        // <returns>表示此完整的清單是否唯讀的值。一律為 <c>false</c>。</returns>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
    }
}
