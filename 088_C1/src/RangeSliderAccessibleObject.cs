/*
 * Accessibility object for the range slider control that reports the Slider role and a fixed
 * default name, and exposes the control's SliderModel, captured once at construction, as the
 * holder of its accessible child elements.
 */
using System.Windows.Forms;
using C1.Framework.Accessibility;

internal class RangeSliderAccessibleObject : C1ControlAccessibleObject
{
    private readonly IAccessibleElementsHolder _elementsHolder;

    protected override string DefaultName
    {
        get
        {
            return "Range slider";
        }
    }

    public override AccessibleRole Role
    {
        get
        {
            return AccessibleRole.Slider;
        }
    }
    public override IAccessibleElementsHolder ElementsHolder
    {
        get
        {
            return _elementsHolder;
        }
    }

    public RangeSliderAccessibleObject(RangeSliderControl ownerControl)
        : base(ownerControl)
    {
        _elementsHolder = ownerControl.SliderModel;
    }
}
