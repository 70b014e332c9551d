/*
 * Byte-sized codes for control kinds; None is 0, and the rest count up from Label at 1 to
 * CrossSectionLine at 17, so reordering them shifts every later code.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public enum ControlType : byte
    {
        None = 0,
        Label,
        Textbox,
        Checkbox,
        Custom,
        Picture,
        Line,
        Shape,
        RichText,
        SubReport,
        PageBreak,
        Barcode,
        OleObject,
        Table,
        Chart,
        ReportInfo,
        CrossSectionBox,
        CrossSectionLine
    }
}
