using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Supported message types of validation message box
	/// </summary>
	public enum MessageKind
	{
		/// <summary>
		/// No message
		/// </summary>
		None,

		/// <summary>
		/// Something important cannot be missed, but the product has default
		/// configuration that works.
		/// </summary>
		Warning,

		/// <summary>
		/// There is serious problem that must be fixed.
		/// </summary>
		Error
	}
}
