/*
 * Declares one method through which a table detail is handed over to be released.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

    public interface IReleasableDetail
    {
        void ReleaseDetail(ITableDetail tableDetail);
    }
}
