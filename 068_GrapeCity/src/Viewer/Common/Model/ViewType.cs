/*
 * Page layout of the view: single page, multiple pages or continuous.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ViewType
    {
        SinglePage,
        MultiPage,
        Continuous
    }
}
