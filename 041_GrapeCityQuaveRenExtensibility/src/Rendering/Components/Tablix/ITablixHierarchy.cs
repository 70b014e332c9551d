/*
 * A row or column hierarchy: its members, each with its own Children collection.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixHierarchy
	{
		IItemCollection<ITablixMember> MemberCollection
		{
			get;
		}
	}
}
