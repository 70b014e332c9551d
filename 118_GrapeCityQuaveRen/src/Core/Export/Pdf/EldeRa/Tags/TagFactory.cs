/*
 * Holds the tagging state shared by every renderer on a page: a stack of open tagged areas and the
 * next marked-content id.
 */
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
	using Page = GrapeCity.Documents.Pdf.Page;
	using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;

	internal class PageTagState
	{
		public readonly Stack<TaggedArea> Contents = new Stack<TaggedArea>();
		/// <summary>
		/// Read and then incremented on every push, so each pushed entry gets a new id.
		/// </summary>
		public int PageMarkedContentId;
	}
}
