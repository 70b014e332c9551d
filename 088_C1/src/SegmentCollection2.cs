/*
 * A mutable list of PathSegment objects that implements IList by passing each member straight to a
 * private List. It adds Last, which returns the final segment, and keeps insertion order and
 * duplicates exactly as List does.
 */
using System;
using System.Collections.Generic;
using C1.Framework;

#region SegmentCollection2
internal sealed class SegmentCollection2 : System.Collections.Generic.IList<PathSegment>
{

    // private member
    private List<PathSegment> _collection;

    // default constructor
    public SegmentCollection2()
    {
        this._collection = new List<PathSegment>();
    }
    public PathSegment Last
    {
        get
        {
            // On an empty collection the index is -1, so List throws ArgumentOutOfRangeException
            // instead of returning null.
            return this._collection[this._collection.Count - 1];
        }
    }
    public int IndexOf(PathSegment item)
    {
        return this._collection.IndexOf(item);
    }

    public void Insert(int index, PathSegment item)
    {
        this._collection.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        this._collection.RemoveAt(index);
    }

    public PathSegment this[int index]
    {
        get
        {
            return this._collection[index];
        }
        set
        {
            this._collection[index] = value;
        }
    }

    public void Add(PathSegment item)
    {
        this._collection.Add(item);
    }

    public void Clear()
    {
        this._collection.Clear();
    }

    public bool Contains(PathSegment item)
    {
        return this._collection.Contains(item);
    }

    public void CopyTo(PathSegment[] array, int arrayIndex)
    {
        this._collection.CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get { return this._collection.Count; }
    }

    /// <summary>
    /// The collection always allows changes; Add, Insert, Remove and Clear all act directly on the
    /// private list.
    /// </summary>
    public bool IsReadOnly
    {
        get { return false; }
    }

    public bool Remove(PathSegment item)
    {
        return this._collection.Remove(item);
    }

    public IEnumerator<PathSegment> GetEnumerator()
    {
        return this._collection.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this._collection.GetEnumerator();
    }
}
#endregion
