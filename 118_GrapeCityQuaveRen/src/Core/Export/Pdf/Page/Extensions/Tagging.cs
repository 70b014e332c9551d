/*
 * Plain data records that pair a layout area with its PDF structure element, id and mark flag, or
 * with a name, plus the set of structure tag kinds.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
	internal struct TaggedArea
	{
		public GrapeCity.Documents.Pdf.Structure.StructElement StructElement;
		public int Id;
		public bool IsMarked;
		public ILayoutArea LayoutArea;
	}
	internal struct NamedArea
	{
		public ILayoutArea LayoutArea;
		public string Name;
	}
}

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	/// <summary>
	/// Member names match standard PDF structure types, such as TOCI for a table-of-contents item
	/// and Lbl for a list label.
	/// </summary>
	internal enum TagType
	{
		Sect,
		TOC,
		TOCI,
		Table,
		P,
		H1, H2, H3, H4, H5, H6,
		TH, TD, TR,
		Div,
		Figure,
		Link,
		Form,
		L,
		LI,
		LBody,
		Lbl
	}
}
