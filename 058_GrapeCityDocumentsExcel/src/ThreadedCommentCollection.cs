/*
 * Holds a sheet's threads in an EntryCollection that is bound to this collection and created on
 * first access to Threads. Add sets Owner before storing, Clone copies each thread into a new
 * collection, and FindById returns the first thread with an equal Id or null.
 */
namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;

using System.Collections;
using System.Collections.Generic;

internal class ThreadedCommentCollection : ThreadedCommentCollectionBase, IEnumerable
{
    private EntryCollection items;
    private EntryCollection Items
    {
        get => items;
        set => items = value;
    }

    public IList<DrawingObject> Threads
    {
        get
        {
            if (Items == null)
            {
                Items = new EntryCollection(this);
            }
            return Items;
        }
    }

    public void Add(IThreadedCommentData commentThreadedData)
    {
        var comment = (DrawingObject)commentThreadedData;
        comment.Owner = this;
        Threads.Add(comment);
    }

    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < Threads.Count; i++)
        {
            yield return Threads[i];
        }
    }

    public ThreadedCommentCollection Clone()
    {
        var copy = new ThreadedCommentCollection();
        // Items is read directly, so cloning an untouched collection creates no empty list on
        // either side.
        if (Items != null)
        {
            copy.Items = new EntryCollection(copy);
            foreach (DrawingObject comment in Items)
                copy.Items.Add(comment.Clone());
        }
        return copy;
    }

    public DrawingObject FindById(string str)
    {
        foreach (var comment in Threads)
        {
            if (comment.Id.Equals(str))
                return comment;
        }
        return null;
    }
}
