/*
 * A non-draggable top toolbar element whose height is the DPI-scaled quick-access item height from
 * the ribbon style constants. It accepts drops of draggable elements that are not toolbars. In
 * design mode, its hit test searches only XRibbonElement children, from last to first, in local
 * coordinates, and never returns itself.
 */
using System.Drawing;
using C1.Win.Ribbon;
using C1.Framework;
namespace C1.Win.Ribbon
{
    internal class TopToolBarElement : C1.Win.Ribbon.XRibbonElement
    {
        internal TopToolBarElement(C1.Win.Ribbon.IRibbonItem a) : base(a)
        {
        }

        public override bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        public override bool CanAcceptDrop(C1.Win.Ribbon.XRibbonElement a)
        {
            return a.IsDraggable && !(a is C1.Win.Ribbon.ToolBarElement)  ;
        }

        public override C1.Framework.Element HitTest(Point a)
        {
            if (!IsInDesignMode())
                return base.HitTest(a);
            if (!Visible)
                return null;
            a.Offset(-Bounds.X, - Bounds.Y);
            for (int ta = Children.Count - 1; ta >= 0; ta--)
            {
                var tn = Children[ta];
                if (tn is C1.Win.Ribbon.XRibbonElement)
                {
                    var to = tn.HitTest(a);
                    if (to != null)
                        return to;
                }
            }
            return null;
        }

        internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet a)
        {
            Style = ((C1.Win.Ribbon.XStyleSet)a)[C1.Win.Ribbon.XRibbonStyles.TopToolBar];
            // The height is replaced each time the style is reapplied, converted from the logical
            // constant to device units.
            Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(
                ((C1.Win.Ribbon.XStyleSet)a).RibbonStyle.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
            base.ApplyStyleRecursive(a);
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags a)
        {
            base.OnStateChanged(a);
            // Parsed as IsHot XOR (hot bit set), so the update runs only when the two disagree.
            if (IsHot ^ (a & C1.Framework.Element.ElementFlags.Hot) == C1.Framework.Element.ElementFlags.Hot)
            {
                this.UpdateHotState();
            }
        }

        /// <summary>
        /// True only when the element is visible and holds at least one child.
        /// </summary>
        internal bool Clicked
        {
            get
            {
                return Visible && (Children.Count > 0);
            }
        }
    }
}
