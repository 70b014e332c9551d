/*
 * Adds an owner-draw switch to a RibbonComboBox2. InitializeElement and the OwnerDraw setter both
 * go through ApplyOwnerDraw, which sets the flag on every item in an element's combo box. The
 * event accessor stores ShouldDrawFont handlers with a compare-and-swap loop, and
 * GetMouseLeaveHandler returns the combined delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.Ribbon;

internal class SharedOwnerDrawItem : RibbonComboBox2
{
    #region "Fields"
    private bool ownerDraw = true;

    private System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> ShouldDrawFont;
    #endregion
    #region "Events"

    internal event System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> MouseEntered
    {
        // The loop reads the field, builds a combined delegate, and CompareExchange installs it
        // only if the field still holds the value that was read; if another thread changed the
        // field in the meantime, the loop retries with the new value so that no subscription is
        // lost.
        add
        {
            System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> eventHandler = ShouldDrawFont;
            System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> value2 = (System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs>)System.Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref ShouldDrawFont, value2, eventHandler2);
            }
            while ((object)eventHandler != (object)eventHandler2);
        }
        // Works the same way for removal; removing a handler that is not in the list leaves the
        // delegate unchanged.
        remove
        {
            System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> eventHandler = ShouldDrawFont;
            System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> value2 = (System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs>)System.Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref ShouldDrawFont, value2, eventHandler2);
            }
            while ((object)eventHandler != (object)eventHandler2);
        }
    }
    #endregion

    #region "Constructor"
    internal SharedOwnerDrawItem(RibbonComboBoxItem item) : base(item)
    {
    }
    #endregion

    /// <summary>
    /// The items get the owner-draw flag before the base initialization runs.
    /// </summary>
    internal override void InitializeElement(XRibbonElement element)
    {
        this.ApplyOwnerDraw(element);
        base.InitializeElement(element);
    }

    #region "Properties"
    internal bool OwnerDraw
    {
        get
        {
            return this.ownerDraw;
        }
        set
        {
            // Only an actual change goes through the synced elements, each of which is updated
            // with ApplyOwnerDraw.
            if (this.ownerDraw != value)
            {
                this.ownerDraw = value;
                foreach (XRibbonElement element in this.SyncElements)
                {
                    this.ApplyOwnerDraw(element);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Requires element.RibbonItem to be a ComboBoxCore and each of its items to be a
    /// ButtonControl, or a cast throws InvalidCastException; with an empty item collection nothing
    /// is changed.
    /// </summary>
    private void ApplyOwnerDraw(XRibbonElement element)
    {
        RibbonItemCollection2 items = ((ComboBoxCore)element.RibbonItem).Items;
        for (int i = 0; i < items.Count; i++)
        {
            ((ButtonControl)items[i]).OwnerDraw = this.ownerDraw;
        }
    }

    /// <summary>
    /// Returns null when no handler is subscribed.
    /// </summary>
    internal System.EventHandler<C1.Win.Ribbon.ShouldDrawFontEventArgs> GetMouseLeaveHandler() { return ShouldDrawFont; }
}
