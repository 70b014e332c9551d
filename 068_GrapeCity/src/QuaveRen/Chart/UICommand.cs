/*
 * Commands numbered 1 to 9, so 0 matches no member; Designer and Customize share 6 and compare
 * equal.
 */
namespace GrapeCity.QuaveRen.Chart {
    public enum UICommand {
        New = 1,
        OpenXml = 2,
        SaveXml = 3,
        PrintPreview = 4,
        Copy = 5,
        Designer = 6,
        Customize = 6,
        Wizard = 7,
        Clear = 8,
        RefreshData = 9
    }
}
