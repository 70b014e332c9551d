/*
 * Represents one cell comment: its rich-text runs, the cell range it belongs to, an index into the
 * owning collection's author list, and shape display settings. AuthorName and RemoveFromOwner both
 * go through Owner, so they need a comment that has been placed in a collection.
 */
namespace GrapeCity.Documents.Excel;

using System.Collections.Generic;

using GrapeCity.Documents.Excel.Drawing;

internal class Comment2 : Drawing.Comment2
{
    private IList<DefaultRichTextFormat> textRuns;
    public IList<DefaultRichTextFormat> TextRuns
    {
        get
        { 
            // Created on first read, so callers can add runs to a new comment without checking for
            // null.
            if (textRuns == null )
            {
                textRuns = new List<DefaultRichTextFormat> ();
            }
            return textRuns;
        }
        set =>  textRuns = value;
    }

    public CommentCollection2 Owner;

    private CellRange4 range;
    public CellRange4 Range
    {
        get => range;
        set => range = value;
    }

    private int authorIndex; 
    public int AuthorIndex
    {
        get => authorIndex;
        set => authorIndex = value;
    }

    private string name;
    public string Name 
    {
        get => name;
        set => name = value;
    }

    private int? shapeId;
    public int? ShapeId
    {
        get => shapeId;
        set => shapeId = value;
    }

    private IShapeProperties properties = new ShapeProperties();
    public IShapeProperties Properties
    {
        get => properties;
        set => properties = value;
    }

    public Comment2 Clone()
    {
        // Owner and AuthorIndex are carried over, so AuthorName on the copy resolves against the
        // same author list; the text runs are cloned one by one below, so editing the copy's runs
        // leaves these alone.
        var copy = new Comment2() 
        {
            Owner = this.Owner, 
            AuthorIndex = AuthorIndex, 
            Name = Name,
            ShapeId = ShapeId,
            Properties = Properties.by(),
            Range = Range,
            TextRuns = new List<DefaultRichTextFormat>()
        };

        foreach (var item in TextRuns)
        {
            copy.TextRuns.Add(item.Clone());
        }

        return copy;
    }

    Drawing.Comment2 Drawing.Comment2.bz()
    {
        return Clone();
    }

    public CellRange4 Bounds { get => range; }

    public string AuthorName => Owner.Authors[AuthorIndex];

    public void RemoveFromOwner()
    {
        this.Owner.Comments.Remove(this);
    }
}
