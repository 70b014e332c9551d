/*
 * Represents a metadata entry that holds no contents itself and instead points to a layout area,
 * from which it exposes the report item.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal class MetadataDictionaryEntry : MetadataEntry, IMetadataDictionaryEntry
	{
		private ILayoutArea _layoutArea;

		internal MetadataDictionaryEntry(string id, string name, ILayoutArea area)
			: base(id, name, null)
		{
			_layoutArea = area;
		}

		public override object Contents
		{
			get { return null; }
		}

		#region IMetadataDictionaryEntry Members

		public IReportItem ReportItem
		{
			get
			{
				// With no layout area assigned, the entry reports no report item instead of
				// throwing.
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

		#endregion
	}
}
