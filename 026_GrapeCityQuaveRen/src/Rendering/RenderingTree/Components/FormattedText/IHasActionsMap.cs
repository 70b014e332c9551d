using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText
{
	/// <summary>
	/// An item whose laid-out boxes register their hyperlink actions by interactive area id
	/// (FillInteractivityMap fills the map, the item's OnClick reads it).
	/// </summary>
	internal interface IHasActionsMap
	{
		Dictionary<string, IAction> Actions { get; }
	}
}
