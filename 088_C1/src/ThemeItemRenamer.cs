/*
 * Reads Old and New paths from a serializer and, in Apply, passes path pairs to b on the
 * SelectionPanel given as mapper. A path ending in a backslash counts as a collection: two
 * collections are walked recursively, two single items give one call, and a mixed pair does
 * nothing. The mapper is stored in _theme only for the span of one Apply call.
 */
using System;
using C1.Win.Themes;
using C1.Win.Themes.Serialization;

internal class ThemeItemRenamer : SerializedPropertyBase
{
    #region Fields
    /// <summary>
    /// Set by SetMapper at the start of Apply and cleared at its end; ResetItem and ResetItems
    /// dereference it, so they work only inside Apply.
    /// </summary>
    private SelectionPanel _theme;
    #endregion
    #region Constants
    private const string PROP_OLD = "Old";
    private const string PROP_NEW = "New";
    #endregion
    #region Properties
    protected string OldPath { get; private set; }
    protected string NewPath { get; private set; }
    #endregion
    #region Methods

    public override void Reset()
    {
        OldPath = null;
        NewPath = null;
    }

    public override void ReadProp(Serializer ctx, string name, Type type, string value)
    {
        switch (name)
        {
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
        // OldPath and NewPath must be non-empty, because the checks below read each string's last
        // character.
        SetMapper(mapper);

        // if both nodes are collections (paths end with \)
        bool oldIsCollection = OldPath[OldPath.Length - 1] == '\\';
        bool newIsCollection = NewPath[NewPath.Length - 1] == '\\';

        if (oldIsCollection && newIsCollection)
        {
            if (a(
                core, OldPath,
                parent, NewPath,
                out ThemeItem oldItem, out ThemeItem newItem))
            {
                // drill down and Reset child items
                ResetItems(oldItem, newItem);
            }
        }
        else if (!oldIsCollection && !newIsCollection)
        {
            // Reset particular item
            ResetItem(OldPath, NewPath);
        }
        ClearMapper();
    }

    protected void SetMapper(SelectionPanel mapper)
    {
        this._theme = mapper;
    }

    protected void ClearMapper()
    {
        this._theme = null;
    }

    private void ResetItem(string itemPath, string newItemPath)
    {
        _theme.b(itemPath, newItemPath);
    }

    private void ResetItems(ThemeItem oldItem, ThemeItem newItem)
    {
        if ((oldItem == null) || (newItem == null))
        {
            return;
        }
        _theme.b(oldItem.FullName, newItem.FullName);

        if (!oldItem.HasChildren)
        {
            return;
        }
        foreach (ThemeItem i in oldItem.Children)
        {
            // Children are matched by Name: if the old item has children X and Y and the new one
            // has only X, X is visited and Y with its whole subtree is skipped.
            ThemeItem ni = newItem.Children.GetItemByPath(i.Name);
            if (ni != null)
            {
                ResetItems(i, ni);
            }
        }
    }
    #endregion
}
