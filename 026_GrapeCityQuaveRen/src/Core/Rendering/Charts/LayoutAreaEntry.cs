/*
 * A metadata entry tied to a layout area, with no visual shape and no contents; its report item is
 * read through the area and is null while no area is set. LayoutArea is virtual, and
 * MetadataDictionary overrides it to pass a new area on to its entries.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class LayoutAreaEntry : MetadataEntry, IMetadataDictionaryEntry, IMetadataEntry
	{
		private ILayoutArea _layoutArea;

		public override object Contents => null;

		public IReportItem ReportItem
		{
			get
			{
				if (_layoutArea == null)
				{
					return null;
				}
				return _layoutArea.ReportItem;
			}
		}

		public virtual ILayoutArea LayoutArea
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

		internal LayoutAreaEntry(string id, string name, ILayoutArea area)
			: base(id, name, null)
		{
			_layoutArea = area;
		}
	}
}
