namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Marks the smart panel's container panels (pages, chart galleries, PanelEx): the typed value
	/// editor's top and bottom controls are taken from inside such a panel.
	/// </summary>
	public interface IPanelEx
	{
	}
}
