/*
 * Page orientation for page setup.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public enum Orientation
    {
        Portrait,
        Landscape
    }
}
