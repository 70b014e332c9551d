/*
 * Keeps the items of a gallery-type owner as GalleryItemModel entries on top of
 * RibbonItemCollectionBase, which does the validation, ownership, element-list and mirroring work
 * on every change. Lookups by name recurse through nested item lists and throw when nothing
 * matches, while lookups by text scan only this level. After a change the base calls
 * UpdateRibbonLayout and ResetOwnerState, which here treat the owner as a RibbonGallery2 and push
 * at most one refresh to the ribbon control.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

[Editor("C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor", typeof(UITypeEditor)), ListBindable(false)]
internal class GalleryItemCollection : RibbonItemCollectionBase
{
    #region Constructors

    internal GalleryItemCollection(IRibbonItem owner, ItemListType type) : base(owner, type)
    {
    }

    #endregion

    #region Public Properties

    public GalleryItemModel this[int index]
    {
        get { return (GalleryItemModel)InnerList[index]; }
        // The setter goes through List, so the base IList setter validates, ignores disposed or
        // duplicate values, clones owned items and mirrors the change.
        set { this.List[index] = value; }
    }

    public GalleryItemModel this[string name]
    {
        get
        {
            // FindItemByName searches depth first into nested item lists; a match that is not a
            // GalleryItemModel counts as no match and also throws.
            GalleryItemModel item = this.FindItemByName(name) as GalleryItemModel;
            if (item == null)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(Strings.MiscStrings.GalleryItemNotFound, name));
            }
            return item;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns the index of the first GalleryItemModel on this level whose Text equals text by
    /// ordinal comparison, or -1; nested lists are not searched.
    /// </summary>
    public int IndexOf(string text)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            if (this.InnerList[i] is GalleryItemModel)
            {
                GalleryItemModel xitem = this.InnerList[i] as GalleryItemModel;
                if (xitem != null && xitem.Text == text)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public GalleryItemModel Add(string text)
    {
        GalleryItemModel item = new GalleryItemModel(text);
        this.List.Add(item);
        return item;
    }

    public void Remove(string text)
    {
        // Only the first match by Text is removed; an unknown text does nothing.
        int index = this.IndexOf(text);
        if (index >= 0)
        {
            this.RemoveAt(index);
        }
    }

    #endregion

    #region Overrides

    internal override void UpdateRibbonLayout()
    {
        IRibbonControl ribbonControl = this.Owner.RibbonControl;
        // The cast assumes the owner is a RibbonGallery2 and throws InvalidCastException
        // otherwise; no group size cache is cleared in this version.
        RibbonGallery2 impl = (RibbonGallery2)this.Owner;
        GallerySettings itemPane = impl._shared;
        if (ribbonControl != null && itemPane != null)
        {
            // When UserData holds an item, its position in IsDisplayed, -1 if absent, is stored
            // into IsParentEnabled on the shared settings.
            XRibbonGalleryItem selectedItem = impl.XRibbonGallery.UserData;
            if (selectedItem != null)
            {
                ElementList elements = impl.XRibbonGallery.IsDisplayed;
                itemPane.IsParentEnabled = elements.IndexOf(selectedItem);
            }
            foreach (XRibbonGallery syncGallery in itemPane.SyncElements)
            {
                // One visible sync gallery in gallery mode is enough; the break limits the ribbon
                // to a single Update(true) call.
                if (syncGallery.IsGalleryMode && syncGallery.IsVisible)
                {
                    ribbonControl.Update(true);
                    break;
                }
            }
        }
    }

    internal override void ResetOwnerState()
    {
        // Base handling runs first, then the gallery element is told through NotifyReleased.
        base.ResetOwnerState();
        RibbonGallery2 gallery = this.Owner as RibbonGallery2;
        if (gallery != null && gallery.XRibbonGallery != null)
        {
            gallery.XRibbonGallery.NotifyReleased();
        }
    }

    #endregion
}
