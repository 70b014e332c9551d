/*
 * Page view layouts; EditorBrowsable Never hides this enum from IDE completion lists.
 */
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ViewType
	{
		SinglePage,
		MultiPage,
		Continuous
	}
}
