/*
 * Gives access to a component's ComponentUpdate object.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate
{
	internal interface IComponentUpdateProvider
	{
		ComponentUpdate ComponentUpdate { get; }
	}
}
