/*
 * Tool strip groups passed to CreateToolStrips; this enum is not flags, and All is 0.
 */
namespace GrapeCity.QuaveRen.Design
{
    public enum DesignerToolStrips
    {
        All,
        Menu,
        Report,
        Edit,
        Undo,
        Zoom,
        Format,
        Layout,
        Borders
    }
}
