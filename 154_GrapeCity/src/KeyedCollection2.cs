/*
 * An ordered, name-keyed collection of copyable elements, where a dictionary maps each item's Name
 * to its position in the items array. Every add and remove updates both structures together. The
 * array doubles when full, and its spare slots are filled with fillItem. Subclasses supply
 * CreateInstance for cloning and may override CreateDefaultItem.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System;
using System.Collections.Generic;

public abstract class KeyedCollection2<T> where T: CopyableElement
{
    private T[] items;
    private Dictionary<string, int> indexByName;
    private int count;
    /// <summary>
    /// Set in the constructor by a virtual call, so a subclass override runs before that subclass's
    /// own constructor body.
    /// </summary>
    private T fillItem;

    public KeyedCollection2(bool ignoreCase)
    {
        this.items = EmptyArray<T>.Instance;
        this.indexByName = new Dictionary<string, int>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        this.fillItem = this.CreateDefaultItem();
    }

    protected abstract KeyedCollection2<T> CreateInstance(bool ignoreCase);

    internal KeyedCollection2<T> CloneCollection()
    {
        IEqualityComparer<string> comparer = this.indexByName.Comparer;
        // Whether the clone ignores case is recovered by comparing the comparer reference with
        // OrdinalIgnoreCase; the clone's dictionary is then replaced by one that uses the same
        // comparer.
        KeyedCollection2<T> clone = this.CreateInstance(ReferenceEquals(comparer, StringComparer.OrdinalIgnoreCase));
        int itemCount = this.count;
        T[] source = this.items;
        // The copy is sized exactly to count, so the clone has no spare capacity, and each item is
        // copied through Clone.
        T[] copies = new T[itemCount];
        Dictionary<string, int> index = new Dictionary<string, int>(comparer);
        for (int i = 0; i < itemCount; i++)
        {
            copies[i] = (T)source[i].Clone();
            index.Add(source[i].Name, i);
        }
        clone.items = copies;
        clone.count = itemCount;
        clone.indexByName = index;
        return clone;
    }

    protected virtual T CreateDefaultItem() =>
        default(T);

    /// <summary>
    /// A missing name returns default(T) instead of throwing.
    /// </summary>
    public virtual T this[string name]
    {
        get
        {
            int index;
            if (!this.indexByName.TryGetValue(name, out index))
            {
                return default(T);
            }
            return this.items[index];
        }
    }

    /// <summary>
    /// Reads the backing array directly, so an index at or past Count but within capacity returns a
    /// filler or cleared slot instead of throwing.
    /// </summary>
    public T this[int index] =>
        this.items[index];

    public int Count =>
        this.count;

    /// <summary>The items in their order (a designer's serializer writes them out).</summary>
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < this.count; i++)
            yield return this.items[i];
    }

    public bool TryAdd(T item)
    {
        // Duplicate names are rejected by returning false.
        if (this.indexByName.ContainsKey(item.Name))
        {
            return false;
        }
        this.Append(item);
        return true;
    }

    /// <summary>
    /// Does not check for duplicates; Dictionary.Add throws on an existing name after the item has
    /// already been written to the array.
    /// </summary>
    internal void Append(T item)
    {
        if (this.count == this.items.Length)
        {
            // Capacity grows 0→1→2→4, and new slots take fillItem.
            Array.Resize(ref this.items, Math.Max(1, this.count << 1));
            for (int i = this.count; i < this.items.Length; i++)
            {
                this.items[i] = this.fillItem;
            }
        }
        this.items[this.count] = item;
        this.indexByName.Add(item.Name, this.count);
        this.count++;
    }

    public void Clear()
    {
        this.items = EmptyArray<T>.Instance;
        this.count = 0;
        this.indexByName.Clear();
    }

    public bool ContainsName(string name) =>
        this.indexByName.ContainsKey(name);

    public int IndexOfName(string name)
    {
        int index;
        if (!this.indexByName.TryGetValue(name, out index))
        {
            return -1;
        }
        return index;
    }

    public void RemoveByName(string name)
    {
        int index;
        if (this.indexByName.TryGetValue(name, out index))
        {
            this.RemoveAt(index);
        }
    }

    public void RemoveAt(int index)
    {
        // An index outside the current items is ignored.
        if (index < 0 || index >= this.count)
        {
            return;
        }
        T[] list = this.items;
        this.indexByName.Remove(list[index].Name);
        int next = index + 1;
        if (next < this.count)
        {
            // For example, removing index 1 from [A,B,C] renumbers C from 2 to 1, copies C into
            // slot 1, sets count to 2 and clears slot 2. Names are read before the shift, while
            // each item is still at its old position.
            for (int from = next, to = index; from < this.count; from++, to++)
            {
                this.indexByName[list[from].Name] = to;
            }
            Array.Copy(list, next, list, index, this.count - next);
        }
        this.count--;
        list[this.count] = default(T);
    }

    public void DeleteAll()
    {
        T[] list = this.items;
        // Calls Delete on each item from last to first, but does not itself change count or the
        // dictionary.
        for (int i = this.count - 1; i >= 0; i--)
        {
            list[i].Delete();
        }
    }
}
