/*
 * Content panel that stacks its visible children vertically at one common width and reports any
 * change to its children list. Layout runs only while the panel is dirty. Every child list must be
 * a SplitElementList, so its ListModified event can be forwarded as ChildrenModified.
 */
using System;
using System.Linq;
using System.Drawing;

using C1.Framework;

internal class SplitContentPanel : BasePanel
{
    public event EventHandler ChildrenModified;

    public SplitContentPanel()
        : base()
    {
        // Assigned directly to the field, so construction raises no ChildrenModified.
        _children = new SplitElementList(this);
        ((SplitElementList)_children).ListModified += ListChanged;
    }

    /// <summary>
    /// Works in two passes. Each child's width is reset to -1 and visible children are laid out to
    /// find the widest; then visible children get that width and are stacked from the top. For
    /// example, widths 80 and 120 with heights 20 and 24 give both children width 120, positions 0
    /// and 20, and a content size of 120 by 44.
    /// </summary>
    public override void Layout(Graphics g)
    {
        if (IsDirty)
        {
            int maxWidth = 0;
            Size size = Size.Empty;
            foreach (Element e in Children)
            {
                e.Width = -1;
                if (e.Visible)
                {
                    e.Layout(g);
                    maxWidth = Math.Max(e.Width, maxWidth);
                }
            }
            Point p = Point.Empty;
            foreach (Element e in Children)
            {
                if (e.Visible)
                {
                    e.Width = maxWidth;
                    e.Location = p;
                    e.Layout(g);
                    p.Y += e.Height;
                    size.Height += e.Height;
                }
            }
            size.Width = maxWidth;
            SizeToContent(g, false, size);
            SetDirty(false);
        }
    }

    public override ElementList Children
    {
        get
        {
            return this._children;
        }
        set
        {
            // Any other list type throws. The handler moves from the old list to the new one, and
            // ChildrenModified fires for the swap itself.
            if (!(value is SplitElementList))
                throw new Exception(C1.Win.Input.Localization.Strings.ExceptionMessages.ExpectedSplitElementList);
            if (_children != null)
                ((SplitElementList)_children).ListModified -= ListChanged;
            this._children = value;
            if (ChildrenModified != null)
                ChildrenModified(this, EventArgs.Empty);
            ((SplitElementList)value).ListModified += ListChanged;
        }
    }

    void ListChanged(object sender, EventArgs e)
    {
        if (ChildrenModified != null)
            ChildrenModified(this, EventArgs.Empty);
    }
}
