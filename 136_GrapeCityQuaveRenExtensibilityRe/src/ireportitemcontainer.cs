/*
 * Lets any container expose its child items as a read-only collection.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IReportItemContainer
    {
        IReadOnlyReportItemCollection ReportItems { get; }
    }
}
