using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Layers
{
	#region LayersBaseState
	/// <summary>
	/// Specifies the base state of layers.
	/// </summary>
	public enum LayersBaseState
	{
		/// <summary>
		/// The content in all layers are visible. Equivalent to ShowAllLayersCommand in Acrobat.
		/// </summary>
		ON,

		/// <summary>
		/// The content in all layers is hidden. Equivalent to HideAllLayersCommand in Acrobat.
		/// </summary>
		OFF,

		/// <summary>
		/// The content in each layer is based on its current visibility. This is the default state.
		/// </summary>
		Unchanged
	}
	#endregion LayersBaseState

	#region LayerInitialViewState
	/// <summary>
	/// Specifies how the layers will be seen initially when the document is loaded in EldeRaViewer.
	/// </summary>
	public enum LayerInitialViewState
	{
		/// <summary>
		/// The content is visible depending on the status in <see cref="PDFLayer.ContentState"/>. This is the default state.
		/// </summary>
		VisibleWhenOn,

		/// <summary>
		/// The content is never visible on its own. It is only visible if its visibility is controlled by another layer.
		/// </summary>
		Never,

		/// <summary>
		/// The content is always visible, unless its visibility is controlled by another layer.
		/// </summary>
		Always,
	}
	#endregion LayerInitialViewState

	#region LayerPrintState
	/// <summary>
	/// Specifies whether content associated with <see cref="PDFLayer"/> prints if the content is visible when printed.
	/// </summary>
	public enum LayerPrintState
	{
		/// <summary>
		/// The content in the <see cref="PDFLayer"/> is printed if the content is visible.
		/// </summary>
		PrintIfVisible,

		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is never printed.
		/// </summary>
		Never,

		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is always printed.
		/// </summary>
		Always,
	}
	#endregion LayerPrintState

	#region LayersListMode
	/// <summary>
	/// Specifies the list of pages associated with the layers.
	/// </summary>
	internal enum LayersListMode
	{
		/// <summary>
		/// All pages exist in the page hierarchy.
		/// </summary>
		AllPages,
		/// <summary>
		/// Only pages which are currently visible in EldeRaDocument object exist in the page hierarchy. 
		/// </summary>
		VisiblePages
	}
	#endregion LayersListMode

	/// <summary>
	/// Specifies the visibility policy of the content membership dictionary.
	/// A policy is used to determine the visibility of the content in a group.
	/// The content in a <see cref="PDFLayer"/> belongs to a group only if the layer is an <see cref="OptionalContentMembershipDictionary"/>. 
	/// The content in a <see cref="PDFLayer"/> may be composed of a layer group with more than one <see cref="PDFLayer"/> in the <see cref="OptionalContentMembershipDictionary"/>. 
	/// This generally occurs if the <see cref="PDFLayer"/> is used as headers in the <see cref="PDFLayerPanel"/>.
	/// </summary>
	internal enum OptionalContentMembershipVisibilityPolicy
	{
		/// <summary>
		/// Content is visible if and only if all of the content group are ON.
		/// </summary>
		AllOn,

		/// <summary>
		/// Content is visible if and only if any of the content group are ON.
		/// </summary>
		AnyOn,

		/// <summary>
		/// Content is visible if and only if any of the content group are OFF.
		/// </summary>
		AnyOff,

		/// <summary>
		/// Content is visible if and only if all of the content group are OFF.
		/// </summary>
		AllOff
	}
}
