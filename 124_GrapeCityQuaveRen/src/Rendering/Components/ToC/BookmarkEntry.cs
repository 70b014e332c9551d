/*
 * Exposes a bookmark as a text metadata entry tied to a layout area, with a Name equal to its ID.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.ToC
{
	internal sealed class BookmarkEntry : IMetadataDictionaryEntry
    {
	    public BookmarkEntry(ILayoutArea area, string id, string bookmark)
	    {
		    LayoutArea = area;
		    ID = id;
		    Contents = bookmark;
	    }
	    /// <summary>
	    /// Reads through LayoutArea, so it needs a non-null area, and that area can be replaced
	    /// after construction.
	    /// </summary>
	    public IReportItem ReportItem => LayoutArea.ReportItem;
	    public ILayoutArea LayoutArea { get; set; }
        public object Contents { get; private set; }
		public MetadataType ContentType => MetadataType.MetaText;
	    public string ID { get; private set; }
        public string Name => ID;
    }
}
