/*
 * Stores a sheet's comments and the author list their AuthorIndex values point into. Comments pass
 * through CommentList, which sets each comment's Owner to this collection.
 */
namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;
using System.Collections;
using System.Collections.Generic;

internal class CommentCollection2 : CommentCollectionBase, IEnumerable
{
    private List<string> authors = new List<string>() { "" };
    public List<string> Authors
    {
        get => authors;
        set => authors = value;
    }

    private CommentList comments;
    public IList<Comment2> Comments
    {
        get
        {
            if (comments == null)
            {
                comments = new CommentList(this);
            }
            return comments;
        }
    }

    public void Add(Drawing.Comment2 commentData)
    {
        Comment2 comment = (Comment2)commentData;
        if (comment.Owner != this)
        {
            // AuthorName is read before Comments.Add changes Owner, so the name comes from the
            // previous owner's list and is then found or appended here.
            comment.AuthorIndex = GetAuthorIndex(comment.AuthorName);
        }
        Comments.Add(comment);
    }

    public int GetAuthorIndex(string str)
    {
        var index = Authors.IndexOf(str);
        if (index >= 0)
            return index;

        Authors.Add(str);
        return Authors.Count - 1;
    }

    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < Comments.Count; i++)
        {
            yield return Comments[i];
        }
    }

    public CommentCollection2 Clone()
    {
        var copy = new CommentCollection2();
        // The constructor seeds the list with one entry, so it is cleared first to keep that entry
        // from appearing twice after the copy.
        copy.authors.Clear();
        copy.authors.AddRange(this.authors);
        if (comments != null)
        {
            copy.comments = new CommentList(copy);
            // Each clone starts out with this collection as Owner; CommentList.Add then repoints
            // it to copy.
            foreach (var comment in comments)
                copy.comments.Add(comment.Clone());
        }
        return copy;
    }

}
