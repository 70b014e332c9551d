using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	/// <summary>
	/// Per-page tagging state: the stack of open elements and the next marked-content id.
	/// </summary>
	internal class PageState
	{
		public readonly Stack<Content> Contents = new Stack<Content>();
		public int PageMarkedContentId;
	}

	internal struct Content
	{
		public StructElement StructElement;
		public int Id;
		public bool IsMarked;
		public ILayoutArea LayoutArea;
	}

	internal struct LayoutAreaName
	{
		public ILayoutArea LayoutArea;
		public string Name;
	}
}
