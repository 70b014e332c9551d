/*
 * Element list that raises ListModified on each list change, before the base class handles that
 * change.
 */
using System;

using C1.Framework;

internal class SplitElementList : ElementList
{
    public event EventHandler ListModified;

    public SplitElementList(Element parent)
        : base(parent)
    {
    }

    protected override void OnListChanged()
    {
        if (ListModified != null)
            ListModified(this, EventArgs.Empty);
        base.OnListChanged();
    }
}
