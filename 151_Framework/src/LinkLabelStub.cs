/*
 * Declares an empty ControlBase-derived control with no members of its own.
 */
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;
internal class LinkLabelStub : ControlBase
{
    public LinkLabelStub()
    {
    }
}
