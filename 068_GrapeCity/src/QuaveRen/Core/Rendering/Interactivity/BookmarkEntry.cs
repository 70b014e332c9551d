/*
 * Represents one bookmark as a metadata dictionary entry that ties a bookmark id and its text to
 * the layout area where it was placed. The report item is read through that area on each access,
 * so it follows any later change to LayoutArea.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal sealed class BookmarkEntry : IMetadataDictionaryEntry, IMetadataEntry
    {
        private ILayoutArea _layoutArea;

        public BookmarkEntry(ILayoutArea area, string id, string bookmark)
        {
            LayoutArea = area;
            ID = id;
            Contents = bookmark;
        }

        /// <summary>
        /// This is not stored, so reading it requires LayoutArea to be non-null.
        /// </summary>
        public IReportItem ReportItem => LayoutArea.ReportItem;


        public ILayoutArea LayoutArea
        {
            get
            {
                return _layoutArea;
            }

            set
            {
                _layoutArea = value;
            }
        }

        public object Contents { get; private set; }

        /// <summary>
        /// The contents are always reported as text metadata.
        /// </summary>
        public MetadataType ContentType => MetadataType.MetaText;

        public string ID { get; private set; }

        /// <summary>
        /// Name is always the same string as ID.
        /// </summary>
        public string Name => ID;
    }
}
