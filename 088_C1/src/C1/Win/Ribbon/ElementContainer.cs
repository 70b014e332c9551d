using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The element of a ribbon list item (GroupOwner): a row in the application menu's right pane
    /// whose children are the elements of the list item's items. Key tips and the drop-down
    /// navigator treat it as one entry; its own click is the list item's Click (written from the
    /// callers in the application menu, the navigator and XRibbonButton).
    /// </summary>
    internal class ElementContainer : XRibbonElement, IPopupLocator
    {
        internal ElementContainer(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            HitTestable = true;
        }

        string IPopupLocator.GetCaption()
        {
            return GetDisplayText();
        }

        Point IPopupLocator.GetLocation(Size keyTipSize, Rectangle ribbonRect)
        {
            return ComputeAnchorPoint(keyTipSize, ribbonRect);
        }

        /// <summary>
        /// A key tip clicks the list item and selects it in the navigator; there is no popup host.
        /// </summary>
        IPopupContainer IPopupLocator.GetOwnerHost()
        {
            OnClickInternal();
            RibbonDropDownNavigator navigator = ActiveElement as RibbonDropDownNavigator;
            if (navigator != null)
                navigator.SelectedElement = this;
            return null;
        }

        /// <summary>
        /// Adds the key-tip entries of the visible children after the container's own.
        /// </summary>
        internal void a(List<IPopupLocator> items)
        {
            RibbonHelpers.CollectVisibleItems(items, Children);
        }

        internal override string GetToolTipTextInternal()
        {
            return ((RibbonItem2)RibbonItem).SharedItem.ToolTipText ?? string.Empty;
        }

        public override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            OnClickInternal();
        }

        internal override void OnClickInternal()
        {
            ((GroupOwner)RibbonItem).PerformClick();
        }
    }
}
