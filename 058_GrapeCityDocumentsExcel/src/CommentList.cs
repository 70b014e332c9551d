/*
 * Wraps a List<Comment2> so that Add, Insert and the indexer setter make the collection given at
 * construction the item's Owner, while Clear, Remove and a replaced slot set the outgoing item's
 * Owner to null. Lookups, enumeration and CopyTo pass straight through to the inner list.
 */
namespace GrapeCity.Documents.Excel;

using System.Collections;
using System.Collections.Generic;

internal class CommentList : IList<Comment2>
{
    private readonly CommentCollection2 owner;
    private readonly List<Comment2> innerList = new();

    public CommentList(CommentCollection2 owner)
    {
        this.owner = owner;
    }

    public Comment2 this[int index]
    {
        get => innerList[index];
        set
        {
            // Assigning the item already in that slot changes nothing, so its Owner is not cleared
            // and set again.
            if (innerList[index] != value)
            {
                if (innerList[index] != null)
                    innerList[index].Owner = null;
                if (value != null)
                    value.Owner = owner;

                innerList[index] = value;
            }
        }
    }

    public int Count => innerList.Count;

    public bool IsReadOnly => false;

    public void Add(Comment2 item)
    {
        innerList.Add(item);
        item.Owner = owner;
    }

    public void Clear()
    {
        foreach (Comment2 item in innerList)
            item.Owner = null;

        innerList.Clear();
    }

    public bool Contains(Comment2 item)
    {
        return innerList.Contains(item);
    }

    public void CopyTo(Comment2[] array, int arrayIndex)
    {
        innerList.CopyTo(array, arrayIndex);
    }

    public IEnumerator<Comment2> GetEnumerator()
    {
        return innerList.GetEnumerator();
    }

    public int IndexOf(Comment2 item)
    {
        return innerList.IndexOf(item);
    }

    public void Insert(int index, Comment2 item)
    {
        innerList.Insert(index, item);
        item.Owner = owner;
    }

    public bool Remove(Comment2 item)
    {
        // Owner is cleared only when the item was found, so removing a comment held by another
        // list leaves its Owner as it is.
        var result = innerList.Remove(item);
        if (result)
            item.Owner = null;

        return result;
    }

    public void RemoveAt(int index)
    {
        innerList.RemoveAt(index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return innerList.GetEnumerator();
    }
}
