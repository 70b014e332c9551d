/*
 * A text-typed metadata entry that links a bookmark to the layout area where it was placed. Its
 * Name returns its ID, and its report item is read through that area.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class BookmarkEntry : IMetadataDictionaryEntry, IMetadataEntry
	{
		private ILayoutArea _areaImpl;
		private string _name;
		/// <summary>
		/// RegisterBookmark passes the bookmark string as both the id and the contents.
		/// </summary>
		public BookmarkEntry(ILayoutArea area, string id, string bookmark)
		{
			LayoutArea = area;
			ID = id;
			Contents = bookmark;
		}

		public IReportItem ReportItem => LayoutArea.ReportItem;

		public ILayoutArea LayoutArea { get => _areaImpl;
			set => _areaImpl = value;
		}

		public object Contents { get; private set; }
		
		public MetadataType ContentType => MetadataType.MetaText;
		
		public string ID { get => _name;
			private set => _name = value;
		}

		public string Name => ID;
	}
}
