/*
 * Accessibility object for drop-down controls that reports the Pane role and a fixed default name,
 * and exposes the control's DropDownView, read once in the constructor, as the holder of its
 * accessible child elements.
 */
using System.Windows.Forms;
using C1.Framework.Accessibility;
using C1.Win.Input.Base;

internal class DropDownAccessibleObject : C1ControlAccessibleObject
{
    private readonly IAccessibleElementsHolder _elementsHolder;

    protected override string DefaultName
    {
        get
        {
            return "DropDownControl";
        }
    }

    public override AccessibleRole Role
    {
        get
        {
            return AccessibleRole.Pane;
        }
    }
    public override IAccessibleElementsHolder ElementsHolder
    {
        get
        {
            return _elementsHolder;
        }
    }

    public DropDownAccessibleObject(C1DropDownControlBase ownerControl)
        : base(ownerControl)
    {
        _elementsHolder = ownerControl.DropDownView;
    }
}
