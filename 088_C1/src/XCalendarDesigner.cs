/*
 * Small ribbon elements. A read-only proxy reports another accessible element's name, value and
 * states as static text. Two row panels pass hover or mouse events on to their XRibbonElement. An
 * up-down panel reports itself as a spin button whose parts are its first two children.
 */
using System;
using C1.Framework;
using C1.Win.Ribbon;
using System.Windows.Forms;
using System.Collections;

#pragma warning disable 1591

/// <summary>
/// The element that exposes another accessible element as static text to accessibility client applications.
/// </summary>
internal class AccessibleProxyElement : TextElement, IAccessibleElement2
{
    /// <summary>
    /// Must implement IAccessibleElement2, because Name, Value and AccessibilityStates cast it on
    /// every read.
    /// </summary>
    private object wrapped;
    private ElementAccessibleObject2 accessibleObject;

    internal AccessibleProxyElement(object element)
    {
        this.wrapped = element;
    }

    Element IAccessibleElement2.Element
    {
        get { return this; }
    }

    AccessibleObject IAccessibleElement2.AccessibilityObject
    {
        get
        {
            if (accessibleObject == null)
            {
                accessibleObject = new ElementAccessibleObject2(this);
            }
            return accessibleObject;
        }
    }

    AccessibleRole IAccessibleElement2.AccessibilityRole
    {
        get { return AccessibleRole.StaticText; }
    }

    string IAccessibleElement2.Name
    {
        // Name and Value are read live from the wrapped element, so they follow its changes;
        // writes to Value are ignored.
        get { return ((IAccessibleElement2)wrapped).Name; }
    }

    string IAccessibleElement2.Value
    {
        get { return ((IAccessibleElement2)wrapped).Value; }
        set { }
    }

    AccessibleStates IAccessibleElement2.AccessibilityStates
    {
        // Adds ReadOnly to whatever states the wrapped element reports.
        get { return ((IAccessibleElement2)wrapped).AccessibilityStates | AccessibleStates.ReadOnly; }
    }

    ArrayList IAccessibleElement2.AccessibleChildren
    {
        get { return null; }
    }

    string IAccessibleElement2.KeyboardShortcut
    {
        get { return string.Empty; }
    }

    void IAccessibleElement2.DoDefaultAction()
    {
    }

    void IAccessibleElement2.SetFocusToElement()
    {
    }
}

/// <summary>
/// Hit-testable panel that calls SetPressed(true) on its ribbon element whenever IsHot differs from
/// the Hot bit in flags; it never passes false.
/// </summary>
internal class LicenseDialog : RowPanel
{
    private XRibbonElement ribbonElement = null;

    internal LicenseDialog(XRibbonElement ribbonElement)
    {
        this.ribbonElement = ribbonElement;
        this.HitTestable = true;
    }

    protected override void OnStateChanged(ElementFlags flags)
    {
        base.OnStateChanged(flags);
        if (this.IsHot != ((flags & ElementFlags.Hot) == ElementFlags.Hot))
        {
            ribbonElement.SetPressed(true);
        }
    }
}

internal class LicenseDialog2 : RowPanel
{
    private XRibbonElement ribbonElement = null;

    internal LicenseDialog2(XRibbonElement ribbonElement)
    {
        this.ribbonElement = ribbonElement;
        this.HitTestable = true;
    }

    /// <summary>
    /// The left button calls OnDragLeave on the ribbon element. The right button starts the
    /// element's mouse-down handling, which OnMouseUp finishes with HandleMouseUp. Other buttons
    /// are ignored.
    /// </summary>
    public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            ribbonElement.OnDragLeave();
        }
        else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            ribbonElement.BeginMouseDown(e);
    }

    public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        if (e.Button == System.Windows.Forms.MouseButtons.Right)
            ribbonElement.HandleMouseUp(e);
    }
}

/// <summary>
/// Spin-button wrapper. Its states come from the ribbon element, which must implement
/// IAccessibleElement2.
/// </summary>
internal class UpDownPanel : DockPanel, IAccessibleElement2
{
    private XRibbonElement ribbonElement = null;
    private ElementAccessibleObject2 accessibleObject = null;

    internal UpDownPanel(XRibbonElement ribbonElement)
    {
        this.ribbonElement = ribbonElement;
    }

    Element IAccessibleElement2.Element
    {
        get { return this; }
    }

    AccessibleObject IAccessibleElement2.AccessibilityObject
    {
        get
        {
            if (accessibleObject == null)
                accessibleObject = new ElementAccessibleObject2(this);
            return accessibleObject;
        }
    }

    AccessibleRole IAccessibleElement2.AccessibilityRole
    {
        get { return AccessibleRole.SpinButton; }
    }

    string IAccessibleElement2.Name
    {
        get { return "Up-Down"; }
    }

    string IAccessibleElement2.Value
    {
        get { return String.Empty; }
        set { }
    }

    AccessibleStates IAccessibleElement2.AccessibilityStates
    {
        get { return ((IAccessibleElement2)ribbonElement).AccessibilityStates; }
    }

    ArrayList IAccessibleElement2.AccessibleChildren
    {
        // Requires at least two children; the first two are listed as the spin parts, and any
        // further children are left out.
        get { return new ArrayList(new object[] { this.Children[0], this.Children[1] }); }
    }

    string IAccessibleElement2.KeyboardShortcut
    {
        get { return string.Empty; }
    }

    void IAccessibleElement2.DoDefaultAction()
    {
    }

    void IAccessibleElement2.SetFocusToElement()
    {
    }
}
