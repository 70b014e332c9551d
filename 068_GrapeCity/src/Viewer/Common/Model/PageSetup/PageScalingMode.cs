/*
 * How pages scale onto paper: none, fit, shrink, multiple pages or booklet.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public enum PageScalingMode
    {
        None,
        FitToPrintableArea,
        ShrinkToPrintableArea,
        MultiplePages,
        Booklet
    }
}
