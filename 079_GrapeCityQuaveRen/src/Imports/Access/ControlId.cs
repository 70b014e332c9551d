/*
 * Names the control type codes that ControlFactory reads from a control's ControlType property,
 * via a byte cast, to pick a wrapper; codes without a case there get the generic wrapper.
 */
namespace GrapeCity.QuaveRen.Imports.Access
{
    /// <summary>
    /// Identifies the type of a report control.
    /// </summary>
    internal enum ControlId
    {
        Label = 100,
        Rectangle = 101,
        Line = 102,
        Image = 103,
        CommandButton = 104,
        OptionButton = 105,
        CheckBox = 106,
        OptionGroup = 107,
        BoundObjectFrame = 108,
        TextBox = 109,
        ListBox = 110,
        ComboBox = 111,
        Subform = 112,
        ObjectFrame = 114,
        PageBreak = 118,
        CustomControl = 119,
        ToggleButton = 122,
        TabCtl = 123,
        Page = 124
    }
}
