/*
 * Reads Path, Old and New strings from a serializer and, in Apply, calls c on the parent theme's
 * item at Path with New, but only while that item's Ref still matches what Old resolves to.
 * ReadProp fills the strings by property name, passing other names to the base class, and Reset
 * clears them.
 */
using System;
using C1.Win.Themes;
using C1.Win.Themes.Serialization;

internal class ThemeItemRelocator : SerializedPropertyBase
{
    #region Constants
    private const string PROP_PATH = "Path";
    private const string PROP_OLD = "Old";
    private const string PROP_NEW = "New";
    #endregion
    #region Properties
    protected string ItemPath { get; private set; }
    protected string OldPath { get; private set; }
    protected string NewPath { get; private set; }
    #endregion
    #region Methods

    public override void Reset()
    {
        ItemPath = null;
        OldPath = null;
        NewPath = null;
    }

    public override void ReadProp(Serializer ctx, string name, Type type, string value)
    {
        switch (name)
        {
            case PROP_PATH:
                ItemPath = ctx.ReadString();
                break;
            case PROP_OLD:
                OldPath = ctx.ReadString();
                break;
            case PROP_NEW:
                NewPath = ctx.ReadString();
                break;

            default:
                base.ReadProp(ctx, name, type, value);
                break;
        }
    }

    public override void Apply(C1Theme core, C1Theme parent, SelectionPanel mapper)
    {
        if (!a(
            core, ItemPath,
            parent, ItemPath,
            out ThemeItem item,
            out ThemeItem parentItem
        ))
        {
            return;
        }
        // Compared below by object identity, so two distinct items with the same content never
        // match.
        var parentRefItem = parent.Children.GetItemByPath(OldPath);

        // check whether Ref path has not changed in theme hierarchy (compare Ref items)
        if (!ReferenceEquals(parentItem.Ref, parentRefItem))
        {
            return;
        }

        // Here parentItem.Ref is parentRefItem, so when Old resolves in the parent, or there is no
        // Old path, c runs at once.
        if ((parentRefItem != null) || string.IsNullOrEmpty(OldPath))
        {
            c(parent, parentItem, NewPath);
            return;
        }

        // Old is missing from the parent, so the core theme decides: its item must exist and
        // reference the item Old resolves to in core.
        if (item != null)
        {
            var referer = core.Children.GetItemByPath(OldPath);
            if (ReferenceEquals(item.Ref, referer) && (referer != null))
            {
                c(parent, parentItem, NewPath);
            }
        }
    }
    #endregion
}
