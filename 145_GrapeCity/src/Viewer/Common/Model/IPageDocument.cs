namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Описывает контейнер страниц
    /// </summary>
    public interface IPageDocument
    {
        /// <summary>
        /// Page index is zero-based.
        /// </summary>
        DocumentModel.IPage GetPage(int pageIndex);
    }
}
