/*
 * Models the quick access toolbar inside the ribbon layout. It starts hidden, cannot be dragged
 * and accepts no drops. SetBottomQat moves it between the top and bottom positions and then
 * notifies the owning item, and ApplyStyleRecursive picks styles and sizes the spacers to match
 * that position. In design mode, HitTest looks through the child elements itself, otherwise it
 * defers to the base element.
 */
using System.Drawing;

namespace C1.Win.Ribbon
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class XRibbonQat : XRibbonElement
    {
        /// <summary>
        /// True when the toolbar sits at the bottom; ApplyStyleRecursive uses it to choose between
        /// the outer style with spacers and the bottom style.
        /// </summary>
        private bool _bottomQat;

        internal XRibbonQat(IRibbonItem item) : base(item)
        {
            // Starts hidden; while hidden, RefreshChildren and design-mode HitTest do nothing.
            Visible = false;
        }

        public override bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Plain accessor that stores the flag without the refresh work done by SetBottomQat.
        /// </summary>
        internal bool IsBottomQat
        {
            get
            {
                return _bottomQat;
            }
            set
            {
                _bottomQat = value;
            }
        }

        internal void SetBottomQat(bool value)
        {
            // Passing the current value again does nothing, so no position change is raised.
            if (IsBottomQat != value)
            {
                // While the item is initializing only the flag is stored: no tab restore,
                // expand-state change or owner notification.
                if (RibbonItem.Initializing)
                {
                    IsBottomQat = value;
                    return;
                }
                ILicenseStatus cl = StyleSettings;
                // Overflow tabs are restored before the flag flips, and the owner is notified
                // last.
                cl.RestoreOverflowTabs();
                IsBottomQat = value;
                if (cl.AccessibilityObject)
                {
                    cl.ApplyExpandState(false, false);
                }
                RefreshOwner();
            }
        }

        internal void RefreshChildren()
        {
            if (Visible)
            {
                foreach (object child in Children)
                {
                    // Children that are not XRibbonElement are skipped.
                    var xr = child as XRibbonElement;
                    if (xr != null)
                    {
                        xr.ResetLayout();
                    }
                }
            }
        }

        public override bool CanAcceptDrop(XRibbonElement xElement)
        {
            return false;
        }

        public override C1.Framework.Element HitTest(Point pt)
        {
            if (!IsInDesignMode())
            {
                return base.HitTest(pt);
            }
            if (!Visible)
            {
                return null;
            }
            // go through items and divisions
            pt.Offset(-Bounds.X, -Bounds.Y);
            int len = Children.Count;
            // Walks from the last child to the first, so the first hit among later children wins.
            for (int i = len - 1; i >= 0; i--)
            {
                C1.Framework.Element child = Children[i];
                if (child is XRibbonElement)
                {
                    var xr = ((XRibbonElement)child);
                    C1.Framework.Element e = xr.HitTest(pt);
                    if (e != null)
                    {
                        return e;
                    }
                }
            }
            return null;
        }

        internal override void ApplyStyleRecursive(XStyleSet style)
        {
            // own
            RibbonThemeStyle cs = style.RibbonStyle;
            ILicenseStatus r = StyleSettings;
            // Height is the theme's item-height constant converted to device units.
            Height = StyleSettings.Host.LogicalToDeviceUnits(cs.ConstSet[StyleConst.QatItemHeight]);
            if (!_bottomQat)
            {
                Style = style[XQatStyles.QatOuter];
                // panels
                C1.Framework.Style ls = style[XQatStyles.QatLeftRightCell];
                Size sz = new Size(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(cs.ConstSet[StyleConst.QatIndent]), -1);
                C1.Framework.RowPanel p = r.QatRightSpacer;
                p.Size = sz;
                p.Style = ls;
                p = r.QatLeftSpacer;
                // A compact app menu halves the left spacer's width by integer division, e.g. 9
                // becomes 4.
                if (r.IsCompactAppMenu)
                    sz.Width /= 2;
                // The left spacer is hidden unless the app menu is compact or the form icon area
                // is visible.
                if (!r.IsCompactAppMenu && !r.FormIconArea.Visible)
                {
                    p.Visible = false;
                }
                else
                {
                    p.Size = sz;
                    p.Visible = true;
                    p.Style = ls;
                }
            }
            else
            {
                Style = style[XQatStyles.BottomQat];
            }
            base.ApplyStyleRecursive(style);
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            var qf = C1.Framework.Element.ElementFlags.Hot;
            // Reacts only when the Hot flag actually changes, either on or off.
            if ((IsHot && !(((oldFlags & qf) == qf))) || ((!IsHot && (oldFlags & qf) == qf)))
            {
                this.UpdateHotState();
            }
        }

        internal void RefreshOwner()
        {
            // Only a RibbonQat2 owner is told of the move; other item types are ignored.
            RibbonQat2 r = RibbonItem as RibbonQat2;
            if (r != null)
            {
                r.RaisePositionChanged();
            }
        }
    }
}
