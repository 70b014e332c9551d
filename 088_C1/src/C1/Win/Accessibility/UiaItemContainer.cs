/*
 * Base for automation elements that contain child items, such as a control's root fragment or a
 * nested group. On initialization it copies the source container's inner items into an ordered
 * list and initializes each child in turn. The list order decides child ids, first and last child,
 * sibling order and hit-test priority. Children announce themselves to listening clients with a
 * ChildAdded structure change.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Collections.Generic;
using System.Linq;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;

namespace C1.Win.Accessibility
{
    internal abstract class UiaItemContainer : UiaItem, IRawElementProviderFragmentRoot
    {
        private ISupportUiaContainer _sourceContainer;
        
        /// <summary>
        /// Index in this list is each child's runtime id, as read through GetItemId.
        /// </summary>
        protected List<IRawElementProviderFragment> UiaItems { get; private set; } = new List<IRawElementProviderFragment>();

        protected UiaItemContainer(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            _sourceContainer = sourceContainer;    
        }

        protected UiaItemContainer(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl)
        {
            _sourceContainer = sourceContainer;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // The items must be in the list before any of them is initialized, because Initialize
            // reads the child's id from this list.
            UiaItems.AddRange(_sourceContainer.InnerItems);

            foreach (UiaItem uiaItem in UiaItems)
            {
                uiaItem.Initialize();
                // Raised after Initialize, so the runtime id already includes the child's index.
                this.RaiseUiaEvent(new StructureChangedEventArgs(StructureChangeType.ChildAdded, uiaItem.GetRuntimeId()));
            }
        }
        
        /// <summary>
        /// Does not initialize the item. Once added, the item's id is its position in the list.
        /// </summary>
        public void AddUiaItem(UiaItem uiaItem)
        {
            UiaItems.Add(uiaItem);
            this.RaiseUiaEvent(new StructureChangedEventArgs(StructureChangeType.ChildAdded, uiaItem.GetRuntimeId()));
        }

        public int GetItemId(UiaItem uiaItem)
        {
            // Uses reference position and returns -1 for an item not in the list.
            return UiaItems.IndexOf(uiaItem);
        }

        #region IRawElementValuerFragment

        /// <summary>
        /// Children are tried in list order. A nested root is searched inside before its own bounds
        /// are tested, so the deepest match wins. The first hit returns at once, and null means no
        /// child contains the point.
        /// </summary>
        public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            foreach (var item in UiaItems)
            {
                var root = item as IRawElementProviderFragmentRoot;
                if (root != null)
                {
                    var pt = root.ElementProviderFromPoint(x, y);
                    if (pt != null)
                    {
                        return pt;
                    }
                }

                if (item.BoundingRectangle.Contains(x, y))
                {
                    return item;
                }
            }

            return null;
        }

        public IRawElementProviderFragment GetFocus()
        {
            return null;
        }

        public override IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    {
                        return UiaItems?.FirstOrDefault();
                    }
                case NavigateDirection.LastChild:
                    {
                        return UiaItems?.LastOrDefault();
                    }
                default:
                    {
                        return base.Navigate(direction);
                    }
            }
        }

        public IRawElementProviderFragment GetNextSibling(IRawElementProviderFragment current)
        {
            // For items [A, B, C], B gives C. The last item, or an item not in the list, gives
            // null.
            return UiaItems
                .SkipWhile(x => x != current)
                .Skip(1)
                .FirstOrDefault();
        }

        public IRawElementProviderFragment GetPrevSibling(IRawElementProviderFragment current)
        {
            // For items [A, B, C], B gives A and A gives null. An item not in the list gives C,
            // because TakeWhile keeps the whole list.
            return UiaItems
                .TakeWhile(x => x != current)
                .LastOrDefault();
        }
        
        #endregion
    }
}
