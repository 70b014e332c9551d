/*
 * Item collection whose string helpers work only with ButtonControl entries: Add(text) creates a
 * ButtonControl, and IndexOf(text) and Remove(text) match only ButtonControl entries by Text on
 * this level. Every change still goes through RibbonItemCollectionBase for validation, ownership
 * and mirroring.
 */
#nullable disable
using System;
using System.ComponentModel;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.Drawing.Design;

[Editor("C1.Win.Ribbon.Design.RibbonItemCollectionEditor", typeof(UITypeEditor)), ListBindable(false)]
public class RibbonItemCollection2 : RibbonItemCollectionBase
{
    #region Constructors

    internal RibbonItemCollection2(IRibbonItem owner, ItemListType type)
        : base(owner, type)
    {
    }

    #endregion Constructors

    #region Properties

    public RibbonItem2 this[int index]
    {
        get { return (RibbonItem2)InnerList[index]; }
        set { this.List[index] = value; }
    }

    public RibbonItem2 this[string name]
    {
        get
        {
            // Searched depth first through nested item lists; no match throws
            // ArgumentOutOfRangeException with a formatted message.
            var item = this.FindItemByName(name);
            if (item == null)
                throw new ArgumentOutOfRangeException(
                    string.Format(Strings.MiscStrings.RibbonItemNotFound, name));
            return item;
        }
    }

    #endregion Properties

    #region Methods

    public int IndexOf(string text)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            var xitem = this.InnerList[i] as ButtonControl;
            if (xitem != null && xitem.Text == text)
                return i;
        }
        return -1;
    }

    public RibbonItem2 Add(string text)
    {
        ButtonControl item = new ButtonControl(text);
        // List.Add runs the base IList.Add, so the owner's IsValidItem check can reject the new
        // ButtonControl.
        this.List.Add(item);
        return item;
    }

    public void Remove(string text)
    {
        var index = this.IndexOf(text);
        if (index >= 0)
            this.RemoveAt(index);
    }

    #endregion Methods
}
