using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Document.Filters
{
    /// <summary>
    /// Provides methods for creation of <see cref="MetafileReplaceFilter"/>.
    /// </summary>
    public static class MetafileReplaceFilterFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="MetafileReplaceFilter"/>.
        /// </summary>
        /// <returns>The created <see cref="MetafileReplaceFilter"/> instance.</returns>
        public static ISectionDocumentFilter Create()
        {
            // Every call builds a new filter, but all of them share the one canvas-type array
            // below, so changing its contents changes which canvases every filter handles.
            return new MetafileReplaceFilter(MetafilePageFilter.FilterPage, SupportCanvasTypes);
        }
        /// <summary>
        /// Only enhanced metafile canvases, embedded or linked, are passed to the filter. Other
        /// canvas types go unhandled.
        /// </summary>
        private static readonly CanvasType[] SupportCanvasTypes =
        {
            CanvasType.EnhMeta,
            CanvasType.EnhMetaLink
        };
    }
}
