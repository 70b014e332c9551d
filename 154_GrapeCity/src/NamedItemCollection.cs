/*
 * Stores items in insertion order in a growable array. Alongside it, a dictionary maps each item's
 * Name to its array index, using an ordinal comparer that is case-sensitive or not as chosen at
 * construction. Name lookups, Contains and IndexOf go through the dictionary. Removal shifts later
 * items down and rewrites their indices so the array and the map stay in step. Subclasses supply
 * the fresh instance that Clone fills and, optionally, a default item used for unused array slots.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

internal abstract class NamedItemCollection<TItem> where TItem : NamedItem
{
	private TItem[] items;

	private Dictionary<string, int> indexByName;

	private int count;

	private TItem defaultItem;

	public TItem this[int index] => items[index];

	/// <summary>
	/// A missing name returns default(TItem) instead of throwing.
	/// </summary>
	public virtual TItem this[string name]
	{
		get
		{
			int value;
			if (!indexByName.TryGetValue(name, out value))
			{
				return default(TItem);
			}
			return items[value];
		}
	}

	public int Count => count;

	public NamedItemCollection(bool ignoreCase)
	{
		items = EmptyArray<TItem>.Instance;
		// Clone later recovers the case mode by comparing this comparer against
		// StringComparer.OrdinalIgnoreCase.
		indexByName = new Dictionary<string, int>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
		defaultItem = CreateDefaultItem();
	}

	protected virtual TItem CreateDefaultItem()
	{
		return default(TItem);
	}

	protected abstract NamedItemCollection<TItem> CreateInstance(bool ignoreCase);

	internal NamedItemCollection<TItem> Clone()
	{
		IEqualityComparer<string> comparer = indexByName.Comparer;
		NamedItemCollection<TItem> result = CreateInstance(comparer == StringComparer.OrdinalIgnoreCase);
		int num = count;
		TItem[] array = items;
		TItem[] array2 = new TItem[num];
		Dictionary<string, int> dictionary = new Dictionary<string, int>(comparer);
		for (int i = 0; i < num; i++)
		{
			// Each copy is the result of m_b on the source item, cast back to TItem, and keeps
			// index i so names map to the same positions.
			array2[i] = (TItem)array[i].m_b();
			dictionary.Add(items[i].Name, i);
		}
		result.items = array2;
		result.count = num;
		result.indexByName = dictionary;
		return result;
	}

	public bool Add(TItem item)
	{
		string name = item.Name;
		// A duplicate name returns false and leaves the collection unchanged.
		if (indexByName.TryGetValue(name, out var _))
		{
			return false;
		}
		Append(item);
		return true;
	}

	internal void Append(TItem item)
	{
		// Capacity doubles when full, starting from 1 (0→1→2→4), and the new slots are filled with
		// defaultItem.
		if (count == items.Length)
		{
			Array.Resize(ref items, Math.Max(1, count << 1));
			for (int i = count; i < items.Length; i++)
			{
				items[i] = defaultItem;
			}
		}
		items[count] = item;
		// No duplicate check happens here, and Dictionary.Add throws ArgumentException for a name
		// that is already present.
		indexByName.Add(item.Name, count);
		count++;
	}

	public void Clear()
	{
		items = EmptyArray<TItem>.Instance;
		count = 0;
		indexByName.Clear();
	}

	public bool Contains(string name)
	{
		int value;
		return indexByName.TryGetValue(name, out value);
	}

	public int IndexOf(string name)
	{
		if (!indexByName.TryGetValue(name, out var value))
		{
			return -1;
		}
		return value;
	}

	public void RemoveByName(string name)
	{
		if (indexByName.TryGetValue(name, out var value))
		{
			RemoveAt(value);
		}
	}

	public void RemoveAt(int index)
	{
		// An out-of-range index is ignored without error.
		if (index < 0 || index >= count)
		{
			return;
		}
		TItem[] array = items;
		indexByName.Remove(array[index].Name);
		int num = index + 1;
		if (num < count)
		{
			int num2 = num;
			int num3 = index;
			// For example, with count 4 and index 1 removed, names at 2 and 3 are remapped to 1
			// and 2, the array shifts down, the old last slot is cleared, and count becomes 3.
			while (num2 < count)
			{
				indexByName[array[num2].Name] = num3;
				num2++;
				num3++;
			}
			Array.Copy(array, num, array, index, count - num);
		}
		array[count - 1] = default(TItem);
		count--;
	}

	public void DeleteAll()
	{
		TItem[] array = items;
		int num = count;
		// Calls Delete on each item from last to first. With zero items the loop ends at once, and
		// the items themselves stay in the collection.
		while (--num != -1)
		{
			array[num].Delete();
		}
	}
}
