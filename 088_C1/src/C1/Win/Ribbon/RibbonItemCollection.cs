/*
 * Typed collection of ribbon items for an owner and list type, built on RibbonItemCollectionBase.
 * Add(string) creates a RibbonButton, and the text-based IndexOf and Remove look only at
 * RibbonButton entries.
 */
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace C1.Win.Ribbon
{
    [ListBindable(false)]
    [Editor("C1.Win.Ribbon.Design.RibbonItemCollectionEditor", typeof(UITypeEditor))]
    public class RibbonItemCollection : RibbonItemCollectionBase
    {
        #region Constructor

        internal RibbonItemCollection(IRibbonItem owner, ItemListType list)
            : base(owner, list)
        {
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Find also searches nested RibbonItemContainer items, so the item returned may not be a
        /// direct member of this collection. A name that is not found throws.
        /// </summary>
        public RibbonItem this[string name]
        {
            get
            {
                var item = Find(name);
                if (item == null)
                {
                    throw new ArgumentOutOfRangeException(string.Format(Strings.MiscStrings.RibbonItemNotFound, name));
                }
                return item;
            }
        }

        public RibbonItem this[int index]
        {
            get                { return (RibbonItem)InnerList[index]; }
            set                { List[index] = value; }
        }

        /// <summary>
        /// Only RibbonButton entries, including derived types, are compared by Text with ==. Any
        /// other item with matching text is skipped, and the result is -1 if no button matches.
        /// </summary>
        public int IndexOf(string text)
        {
            int indx = this.Count;
            for (int i = 0; i < indx; i++)
            {
                var ribbonButton = InnerList[i] as RibbonButton;
                if (ribbonButton != null && ribbonButton.Text == text)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// OnValidate may reject the new button with ArgumentException when the owner does not
        /// accept it in this list type.
        /// </summary>
        public RibbonItem Add(string text)
        {
            var item = new RibbonButton(text);
            List.Add(item);
            return item;
        }

        /// <summary>
        /// Removes only the first button with that text. Text that matches nothing is ignored.
        /// </summary>
        public void Remove(string text)
        {
            var index = IndexOf(text);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        #endregion
    }
}
