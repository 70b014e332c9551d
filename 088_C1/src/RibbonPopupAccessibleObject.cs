/*
 * Represents a ribbon drop-down form's view to accessibility clients, with the items of the form's
 * drop-down pane as its children. It pairs with ElementAccessibleObject2, whose Navigate reads
 * this object's DropDownPane to find siblings. Each child is reached through its
 * IAccessibleElement2's own AccessibilityObject.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;

// PopupXViewAccessibleObject
internal class RibbonPopupAccessibleObject : Control.ControlAccessibleObject
{
    private RibbonDropDownForm form;

    // ctor
    public RibbonPopupAccessibleObject(RibbonDropDownForm form)
        : base(form.View)
    {
        this.form = form;
    }

    // properties
    internal XRibbonDropDownPane DropDownPane
    {
        get
        {
            return this.form.RibbonDropDown.DropDownPane;
        }
    }

    public override Rectangle Bounds
    {
        get
        {
            // The view's Bounds are in the form's client coordinates, so the form converts them to
            // screen coordinates.
            return this.form.RectangleToScreen(this.form.View.Bounds);
        }
    }

    public override AccessibleRole Role
    {
        get
        {
            return this.form.AccessibilityRole;
        }
    }

    public override string Name
    {
        get
        {
            return "PopupXView";
        }
        set
        {
        }
    }

    // members
    public override AccessibleObject GetChild(int index)
    {
        System.Collections.IList children = this.DropDownPane.GetChildren();
        // An index out of range gives null, the same rule as in ElementAccessibleObject2.GetChild.
        if (index >= 0 && index < children.Count)
            return ((IAccessibleElement2)children[index]).AccessibilityObject;
        return null;
    }

    public override int GetChildCount()
    {
        return this.DropDownPane.GetChildren().Count;
    }

    public override AccessibleObject HitTest(int x, int y)
    {
        System.Collections.IList children = this.DropDownPane.GetChildren();
        // Items are searched before this object's own bounds, so an item under the point is
        // returned rather than the popup.
        for (int i = 0; i < children.Count; i++)
        {
            AccessibleObject ao = ((IAccessibleElement2)children[i]).AccessibilityObject.HitTest(x, y);
            if (ao != null)
                return ao;
        }
        if (this.Bounds.Contains(x, y))
            return this;
        return null;
    }
}
