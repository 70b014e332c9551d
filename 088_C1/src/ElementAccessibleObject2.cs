/*
 * Exposes a ribbon element to Windows Forms accessibility clients by passing each query on to the
 * wrapped IAccessibleElement2. Children come from the element's AccessibleChildren list; each
 * entry is cast to IAccessibleElement2 and represented by its own AccessibilityObject, so the tree
 * is walked one level at a time. Parent walks up the element tree. Navigate uses that parent's
 * child list, taken from another wrapper or from a RibbonPopupAccessibleObject, to find siblings.
 * Screen bounds come from the hosting XView and feed HitTest.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

// ElementAccessibleObject
internal class ElementAccessibleObject2 : AccessibleObject
{
    /// <summary>
    /// Source of every answer; it is set once in the constructor and is also read through other
    /// instances in Navigate.
    /// </summary>
    protected IAccessibleElement2 Item;

    // ctor
    public ElementAccessibleObject2(IAccessibleElement2 item)
    {
        this.Item = item;
    }

    // properties
    public override string Name
    {
        get
        {
            return this.Item.Name;
        }
        set
        {
        }
    }

    public override string Value
    {
        get
        {
            return this.Item.Value;
        }
        set
        {
            this.Item.Value = value;
        }
    }

    public override AccessibleRole Role
    {
        get
        {
            return this.Item.AccessibilityRole;
        }
    }

    public override AccessibleStates State
    {
        get
        {
            return this.Item.AccessibilityStates;
        }
    }

    public override Rectangle Bounds
    {
        get
        {
            Element element = this.Item.Element;
            // Hidden elements report Rectangle.Empty, so HitTest never matches them by their own
            // bounds.
            if (element.IsVisible)
            {
                // GetBounds gives the element rectangle relative to the view, and
                // RectangleToScreen turns it into the screen coordinates that accessibility
                // clients expect.
                XView xView = (XView)(object)element.HostControl;
                if (xView != null)
                    return xView.RectangleToScreen(xView.GetBounds(element));
            }
            return Rectangle.Empty;
        }
    }

    public override AccessibleObject Parent
    {
        get
        {
            // nearest accessible ancestor; tool bars and collapsible groups are skipped
            for (Element e = this.Item.Element.Parent; e != null; e = e.Parent)
            {
                IAccessibleElement2 element = (object)e as IAccessibleElement2;
                if (element != null && !(element is ToolBarElement) && !(element is CollapsibleGroupElement))
                    return element.AccessibilityObject;
            }

            // With no accessible ancestor, the host control's accessibility object becomes the
            // parent; an element with no host has no parent.
            Control host = this.Item.Element.HostControl;
            if (host != null)
                return host.AccessibilityObject;
            return null;
        }
    }

    public override string DefaultAction
    {
        get
        {
            return this.Item.KeyboardShortcut;
        }
    }

    // members
    public override void DoDefaultAction()
    {
        this.Item.DoDefaultAction();
    }

    public override AccessibleObject GetChild(int index)
    {
        System.Collections.IList children = this.Item.AccessibleChildren;
        if (children != null)
        {
            // A null list and an index out of range both give null rather than an exception.
            if (index >= 0 && index < children.Count)
                return ((IAccessibleElement2)children[index]).AccessibilityObject;
        }
        return null;
    }

    public override int GetChildCount()
    {
        System.Collections.IList children = this.Item.AccessibleChildren;
        return children == null ? 0 : children.Count;
    }

    public override AccessibleObject HitTest(int x, int y)
    {
        System.Collections.IList children = this.Item.AccessibleChildren;
        if (children != null)
        {
            // Children are tried in list order and the first non-null result wins, so a matching
            // descendant is returned before this element itself.
            for (int i = 0; i < children.Count; i++)
            {
                AccessibleObject ao = ((IAccessibleElement2)children[i]).AccessibilityObject.HitTest(x, y);
                if (ao != null)
                    return ao;
            }
        }
        if (this.Bounds.Contains(x, y))
            return this;
        return null;
    }

    public override AccessibleObject Navigate(AccessibleNavigation navigationDirection)
    {
        AccessibleObject ao = null;

        if (navigationDirection == AccessibleNavigation.FirstChild ||
            navigationDirection == AccessibleNavigation.LastChild)
        {
            System.Collections.IList children = this.Item.AccessibleChildren;
            if (children != null && children.Count > 0)
            {
                if (navigationDirection == AccessibleNavigation.FirstChild)
                    ao = ((IAccessibleElement2)children[0]).AccessibilityObject;
                else
                    ao = ((IAccessibleElement2)children[children.Count - 1]).AccessibilityObject;
            }
        }
        else
        {
            // Sibling moves need the parent's child list; a parent of any other type, such as the
            // host control, leaves the list null and the result null.
            System.Collections.IList children = null;
            AccessibleObject parent = Parent;
            if (parent is ElementAccessibleObject2)
                children = ((ElementAccessibleObject2)parent).Item.AccessibleChildren;
            else if (parent is RibbonPopupAccessibleObject)
                children = ((RibbonPopupAccessibleObject)parent).DropDownPane.GetChildren();

            if (children != null)
            {
                int index = -1;
                for (int i = 0; i < children.Count; i++)
                {
                    // Matched by reference; if no entry's accessibility object is this instance,
                    // index stays -1 and the result is null.
                    if (this == ((IAccessibleElement2)children[i]).AccessibilityObject)
                    {
                        index = i;
                        break;
                    }
                }

                if (index >= 0)
                {
                    // Previous, Left and Up step back, and every other direction, such as Next,
                    // Right or Down, steps forward. With three siblings and this one at index 2,
                    // Previous gives index 1 and Next gives null.
                    if (
                        navigationDirection == AccessibleNavigation.Previous ||
                        navigationDirection == AccessibleNavigation.Left ||
                        navigationDirection == AccessibleNavigation.Up)
                    {
                        if (index > 0)
                            ao = ((IAccessibleElement2)children[index - 1]).AccessibilityObject;
                    }
                    else
                    {
                        if (index < children.Count - 1)
                            ao = ((IAccessibleElement2)children[index + 1]).AccessibilityObject;
                    }
                }
            }
        }

        return ao;
    }

    public override void Select(AccessibleSelection selectionFlags)
    {
        // When TakeFocus is present the element takes focus and the other flags are not passed on;
        // without it the base class handles them.
        if ((selectionFlags & AccessibleSelection.TakeFocus) == AccessibleSelection.TakeFocus)
            this.Item.SetFocusToElement();
        else
            base.Select(selectionFlags);
    }
}
