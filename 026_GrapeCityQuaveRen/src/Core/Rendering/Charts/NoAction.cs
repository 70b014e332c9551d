/*
 * An IAction that does nothing, shared through Instance: type None, empty bookmark and hyperlink
 * strings, and a null drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class NoAction : IAction
	{
		public static readonly IAction Instance = new NoAction();

		public string BookmarkLink => string.Empty;

		public string HyperLink => string.Empty;

		public IDrillthrough Drillthrough => null;

		public ActionType ActionType => ActionType.None;
	}
}
