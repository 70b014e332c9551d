/*
 * Declares providers that turn a report action into a link string: IActionLinkProvider takes an
 * ActionBase, and the obsolete ISlicerLinkProvider takes an IAction.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	public interface IActionLinkProvider
	{
		string GetActionLink(Extensibility.Rendering.Components.ActionBase action);
	}

	[System.Obsolete("Implement IActionLinkProvider instead")]
	public interface ISlicerLinkProvider
	{
		string GetSlicerLink(Extensibility.Rendering.Components.IAction action);
	}
}
