using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText
{
	/// <summary>
	/// An item that keeps the hyperlink actions of its formatted text by area key (written from its
	/// callers: the boxes' FillInteractivityMap store each link's action under the key of its
	/// interactive area, and the formatted text item holds the map).
	/// </summary>
	internal interface IHasActionsMap
	{
		Dictionary<string, IAction> Actions { get; }
	}
}
