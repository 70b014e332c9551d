/*
 * Supplies a shared placeholder action for items that do nothing, with empty links, no
 * drillthrough, type None and IsEmpty true.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Represents a (null) value-holder for a non-actionable report item.
	/// </summary>
	internal sealed class NoAction : ActionBase, IAction
	{
		/// <summary>
		/// A single shared instance is enough because the object holds no state.
		/// </summary>
		public static readonly IAction Instance = new NoAction();

		public string BookmarkLink
		{
			get
			{
				return string.Empty;
			}
		}

		public string HyperLink
		{
			get
			{
				return string.Empty;
			}
		}

		public IDrillthrough Drillthrough
		{
			get
			{
				return null;
			}
		}

		public ActionType ActionType
		{
			get
			{
				return ActionType.None;
			}
		}

		internal override bool IsEmpty
		{
			get { return true; }
		}
	}
}
