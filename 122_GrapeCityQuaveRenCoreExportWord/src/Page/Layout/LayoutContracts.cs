using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	/// <summary>
	/// An item placed by absolute position inside its parent: canvases, groups, tables, cells and
	/// report items (written from its implementers and callers).
	/// </summary>
	internal interface LayoutItem2
	{
		Length Left { get; set; }
		Length Top { get; set; }
		Length Width { get; }
		Length Height { get; }
		LayoutItem2 Parent { get; set; }
	}

	/// <summary>
	/// A layout item with a style that output may override (written from its implementers and
	/// callers).
	/// </summary>
	internal interface LayoutContainer : LayoutItem2
	{
		IStyle Style { get; }
		MutableStyle OverrideStyle();
	}
}
