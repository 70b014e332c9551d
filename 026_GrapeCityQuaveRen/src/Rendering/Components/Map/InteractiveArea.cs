using System.ComponentModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Represents interactive area.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class InteractiveArea
	{
		public InteractiveArea(string id, IAction action, PathEx region)
		{
			Id = id;
			Action = action;
			Path = region;
		}

		/// <summary>
		/// The ID of a DataElement.
		/// </summary>
		public string Id { get; private set; }
		/// <summary>
		/// The hyperlink or a bookmark or report and bookmark.
		/// </summary>
		public IAction Action { get; private set; }
		/// <summary>
		/// Gets the <see cref="PathEx"/> path for image map.
		/// </summary>
		public PathEx Path { get; private set; }
	}
}
